namespace MelviVik.GeometryAnalyzer.ValueObjects
{
    /// <summary> An outline described by vectors. </summary>
    public class ProfileByVectors
    {
    }
}
