/*
 * Holds one value set at construction, readable only through IArgument<T>.Value.
 */
namespace MelviVik.Revit.ExcelReader.Utils
{
    class Argument<T> : IArgument<T>
    {
        private T _value;
        public Argument(T value)
        {
            _value = value;
        }
        T IArgument<T>.Value { get { return _value; } }
    }
}
