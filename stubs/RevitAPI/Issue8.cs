// Part of the host stand-in (Autodesk.Revit.DB): Curve.Distance, which the room figures use to find the
// doors and windows along a room's boundary segment.
namespace Autodesk.Revit.DB
{
    public abstract partial class Curve
    {
        /// <summary>The shortest distance from the point to the curve (the stand-in's curves are straight).</summary>
        public double Distance(XYZ point)
        {
            XYZ a = GetEndPoint(0), b = GetEndPoint(1), ab = b - a;
            var t = System.Math.Max(0, System.Math.Min(1, (point - a).DotProduct(ab) / ab.DotProduct(ab)));
            return point.DistanceTo(a + ab * t);
        }
    }
}
