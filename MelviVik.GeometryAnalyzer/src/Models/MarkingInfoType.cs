/*
 * Marking kinds; Beam is 0, so an unset value reads as Beam.
 */
namespace MelviVik.GeometryAnalyzer.Models
{
    public enum MarkingInfoType
    {
        Beam=0,
        Dummy=1
    }
}
