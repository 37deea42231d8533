namespace MelviVik.GeometryAnalyzer.GeometryParsers.CutParsing.CutTypes
{
    /// <summary> A cut found on a parsed element. </summary>
    public interface ICut
    {
    }
}
