namespace MelviVik.GeometryAnalyzer.ValueObjects
{
    /// <summary> The cut data that a cut parser reads. </summary>
    public class CutInfo
    {
    }
}
