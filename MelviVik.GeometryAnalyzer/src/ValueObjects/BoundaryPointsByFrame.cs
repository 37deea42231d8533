namespace MelviVik.GeometryAnalyzer.ValueObjects
{
    /// <summary> Corner points taken relative to a frame. </summary>
    public class BoundaryPointsByFrame
    {
    }
}
