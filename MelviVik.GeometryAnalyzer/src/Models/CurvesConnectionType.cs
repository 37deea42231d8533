/*
 * Lists the ways two curves connect; None is 0, the enum's default value.
 */
namespace MelviVik.GeometryAnalyzer.Models
{
    public enum CurvesConnectionType
    {
        None = 0,
        AreEqual = 1,
        Common = 2,
    }
}
