using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using MelviVik.Revit.RAS.Classes.Area;

namespace MelviVik.Revit.RAS.Classes
{
    /// <summary>
    /// Area boundary lines along the rooms' boundaries, placed by the rules, and areas at the rooms,
    /// in the active area plan.
    /// </summary>
    public class AreaCreationManager
    {
        public static UIApplication uiApp;

        private const double Tolerance = 1e-6;

        /// <summary>
        /// With createBoundaries, draws the boundary lines of each room where the rules of its walls
        /// put them (a line shared by two rooms once); then places an area at each placed room and
        /// adds it to createdAreas.
        /// </summary>
        public void CreateAreas(List<Room> rooms, List<RulesParameter> rulesParameters, ElementSet createdAreas, bool createBoundaries)
        {
            var doc = uiApp.ActiveUIDocument.Document;
            var view = (ViewPlan)uiApp.ActiveUIDocument.ActiveView;
            var checkPoints = rooms.Where(r => r.Location is LocationPoint).Select(r => new AgaCheckPointRoom(((LocationPoint)r.Location).Point, r)).ToList();

            if (createBoundaries)
            {
                var sketchPlane = SketchPlane.Create(doc, view.GenLevel.Id);
                var options = new SpatialElementBoundaryOptions { SpatialElementBoundaryLocation = SpatialElementBoundaryLocation.Center };
                var drawn = new List<Line>();
                foreach (var checkPoint in checkPoints)
                {
                    foreach (var loop in checkPoint.Room.GetBoundarySegments(options))
                    {
                        var roomLines = loop.Select((s, i) => new AgaRoomLine(checkPoint.Room, s.GetCurve(), doc.GetElement(s.ElementId) as Wall, i)).ToList();
                        foreach (var line in PlaceLines(roomLines, rulesParameters, view.GenLevel.Elevation))
                        {
                            if (!drawn.Any(d => SameEnds(d, line)))
                            {
                                drawn.Add(line);
                                doc.Create.NewAreaBoundaryLine(sketchPlane, line, view);
                            }
                        }
                    }
                }
            }

            foreach (var checkPoint in checkPoints)
            {
                createdAreas.Insert(doc.Create.NewArea(view, new UV(checkPoint.CheckPoint.X, checkPoint.CheckPoint.Y)));
            }
        }

        /// <summary>
        /// Places an area at each placed room.
        /// </summary>
        public void InsertAreas(List<Room> rooms, ElementSet createdAreas)
        {
            CreateAreas(rooms, null, createdAreas, false);
        }

        /// <summary>
        /// The closed loop of lines at elevation z that follows the room's loop (its wall centres,
        /// counterclockwise around the room) with each line moved across its wall as the rule of the
        /// wall's function says; neighbouring lines are cut or extended to meet.
        /// </summary>
        private static List<Line> PlaceLines(List<AgaRoomLine> roomLines, List<RulesParameter> rules, double z)
        {
            var moved = roomLines.Select(l => Move(l, rules, z)).ToList();
            var starts = new XYZ[moved.Count];
            var ends = new XYZ[moved.Count];
            var lines = new List<Line>();
            for (var i = 0; i < moved.Count; i++)
            {
                var previous = moved[(i + moved.Count - 1) % moved.Count];
                var corner = Meet(previous, moved[i]);
                ends[(i + moved.Count - 1) % moved.Count] = corner ?? previous[1];
                starts[i] = corner ?? moved[i][0];
                if (corner == null)
                {
                    AddLine(lines, previous[1], moved[i][0]);
                }
            }

            for (var i = 0; i < moved.Count; i++)
            {
                AddLine(lines, starts[i], ends[i]);
            }

            return lines;
        }

        /// <summary>
        /// The room line's end points at elevation z, moved toward the room (on its left) by half the
        /// wall's width for the inner face, away for the outer face; a line on no wall stays.
        /// </summary>
        private static XYZ[] Move(AgaRoomLine roomLine, List<RulesParameter> rules, double z)
        {
            XYZ a = Flat(roomLine.Curve.GetEndPoint(0), z), b = Flat(roomLine.Curve.GetEndPoint(1), z);
            var offset = 0.0;
            if (roomLine.Wall != null)
            {
                var location = rules.FirstOrDefault(r => r.WallFunction == roomLine.Wall.WallType.Function)?.BoundaryLocation ?? BoundaryLocation.WallCenter;
                offset = location == BoundaryLocation.InnerFace ? roomLine.Wall.Width / 2 : location == BoundaryLocation.OuterFace ? -roomLine.Wall.Width / 2 : 0;
            }

            var shift = XYZ.BasisZ.CrossProduct((b - a).Normalize()) * offset;
            return new[] { a + shift, b + shift };
        }

        /// <summary>
        /// Where the two lines, taken as endless, cross; null for parallel lines.
        /// </summary>
        private static XYZ Meet(XYZ[] first, XYZ[] second)
        {
            XYZ d1 = first[1] - first[0], d2 = second[1] - second[0], between = second[0] - first[0];
            var cross = d1.X * d2.Y - d1.Y * d2.X;
            if (System.Math.Abs(cross) < Tolerance * d1.GetLength() * d2.GetLength())
            {
                return null;
            }

            return first[0] + d1 * ((between.X * d2.Y - between.Y * d2.X) / cross);
        }

        private static void AddLine(List<Line> lines, XYZ a, XYZ b)
        {
            if (a.DistanceTo(b) > Tolerance)
            {
                lines.Add(Line.CreateBound(a, b));
            }
        }

        private static XYZ Flat(XYZ point, double z) => new XYZ(point.X, point.Y, z);

        private static bool SameEnds(Line first, Line second)
        {
            XYZ a = first.GetEndPoint(0), b = first.GetEndPoint(1), c = second.GetEndPoint(0), d = second.GetEndPoint(1);
            return (a.IsAlmostEqualTo(c, Tolerance) && b.IsAlmostEqualTo(d, Tolerance)) || (a.IsAlmostEqualTo(d, Tolerance) && b.IsAlmostEqualTo(c, Tolerance));
        }
    }
}
