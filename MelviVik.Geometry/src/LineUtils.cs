using Autodesk.Revit.DB;

namespace MelviVik.Geometry
{
    public static class LineUtils
    {
        /// <summary>
        /// True when both lines have the same start and the same end point.
        /// </summary>
        public static bool AreLinesEqual(Line first, Line second)
        {
            return CurveUtils.GetEndPoint(first, 0).IsAlmostEqualTo(CurveUtils.GetEndPoint(second, 0))
                && CurveUtils.GetEndPoint(first, 1).IsAlmostEqualTo(CurveUtils.GetEndPoint(second, 1));
        }
    }
}
