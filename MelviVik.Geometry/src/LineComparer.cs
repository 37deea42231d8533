using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace MelviVik.Geometry
{
    public class LineComparer
       : IEqualityComparer<Line>
    {
        public bool Equals(Line x, Line y)
        {
            return LineUtils.AreLinesEqual(x, y);
           
        }

        public int GetHashCode(Line obj)
        {
            try
            {
                // Hashes the text of endpoint 0 followed by endpoint 1, so the hash depends on the
                // endpoints' order.
                return (CurveUtils.GetEndPoint(obj, 0).ToString() + CurveUtils.GetEndPoint(obj, 1).ToString()).GetHashCode();

            }
            catch { }
            // If reading either endpoint throws, the line object's own hash code is used.
            return obj.GetHashCode();
        }
    }
}
