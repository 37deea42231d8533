namespace MelviVik.Revit.ExcelReader.Utils
{
    /// <summary> A value handed to a reader. </summary>
    public interface IArgument<T>
    {
        T Value { get; }
    }
}
