// Stand-in for the CAD host's spatial elements (Autodesk.Revit.DB.SpatialElement and Area): a room, space or
// area placed at a point takes the closed region around it (walls, or the area scheme's boundary lines).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>A room, space or area. It is enclosed when its point lies in a closed region of its level;
    /// otherwise (or unplaced) it has no boundary and area 0.</summary>
    public partial class SpatialElement : Element
    {
        /// <summary>The upper limit offset that a new room or space gets, in feet.</summary>
        internal const double DefaultLimitOffset = 8.0;

        internal SpatialElement(string defaultName, Level level, bool hasVolume)
        {
            levelId = level?.Id ?? ElementId.InvalidElementId;
            Add(BuiltInParameter.ROOM_NAME, defaultName);
            Add(BuiltInParameter.ROOM_NUMBER);
            Add(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS);
            AddComputed(BuiltInParameter.ROOM_AREA, () => Area);
            AddComputed(BuiltInParameter.ROOM_PERIMETER, () => Perimeter);
            AddComputed(BuiltInParameter.ROOM_LEVEL_ID, () => levelId);
            AddComputed(BuiltInParameter.ROOM_PHASE, () => createdPhaseId);
            if (!hasVolume) return;
            Add(BuiltInParameter.ROOM_UPPER_LEVEL, levelId);
            Add(BuiltInParameter.ROOM_UPPER_OFFSET, DefaultLimitOffset);
            Add(BuiltInParameter.ROOM_LOWER_OFFSET, 0.0);
            AddComputed(BuiltInParameter.ROOM_HEIGHT, () => Point == null ? 0 : UnboundedHeight);
            AddComputed(BuiltInParameter.ROOM_VOLUME, () => Volume);
        }

        /// <summary>"Name Number", as the host names rooms; setting it sets the Name parameter.</summary>
        public override string Name
        {
            get
            {
                var number = Number;
                var roomName = get_Parameter(BuiltInParameter.ROOM_NAME).AsString();
                return string.IsNullOrEmpty(number) ? roomName : roomName + " " + number;
            }
            set => get_Parameter(BuiltInParameter.ROOM_NAME).Set(value);
        }

        public string Number { get => get_Parameter(BuiltInParameter.ROOM_NUMBER).AsString(); set => get_Parameter(BuiltInParameter.ROOM_NUMBER).Set(value); }
        public Level Level => doc.GetElement(levelId) as Level;
        public double Area => Face() is List<PlanTopology.Seg> face ? PlanTopology.SignedArea(face) : 0;
        public double Perimeter => Face()?.Sum(s => s.A.DistanceTo(s.B)) ?? 0;

        /// <summary>One counterclockwise loop of segments naming their bounding elements; empty when not enclosed.</summary>
        public IList<IList<BoundarySegment>> GetBoundarySegments(SpatialElementBoundaryOptions options)
        {
            var result = new List<IList<BoundarySegment>>();
            var face = Face();
            if (face == null) return result;
            var z = Bottom;
            result.Add(face.Select(s => new BoundarySegment(Line.CreateBound(new XYZ(s.A.X, s.A.Y, z), new XYZ(s.B.X, s.B.Y, z)), s.Id, s.LinkId)).ToList<BoundarySegment>());
            return result;
        }

        internal XYZ Point => (location as LocationPoint)?.Point;
        internal double Bottom => Level.Elevation + (get_Parameter(BuiltInParameter.ROOM_LOWER_OFFSET)?.AsDouble() ?? 0);

        internal double UnboundedHeight
        {
            get
            {
                var upper = doc.GetElement(get_Parameter(BuiltInParameter.ROOM_UPPER_LEVEL).AsElementId()) as Level ?? Level;
                return upper.Elevation + Double(BuiltInParameter.ROOM_UPPER_OFFSET) - Bottom;
            }
        }

        /// <summary>The unbounded height, cut at the top of the lowest bounding wall.</summary>
        internal double Height => Face() is List<PlanTopology.Seg> face ? Math.Min(UnboundedHeight, face.Min(s => s.Top) - Bottom) : 0;
        internal double Volume => Area * Height;

        internal List<PlanTopology.Seg> Face() => Point == null || Level == null ? null : PlanTopology.FindFace(BoundingSegments(), Point.X, Point.Y);

        internal bool IsPointInside(XYZ point)
        {
            var face = Face();
            if (face == null || !PlanTopology.Contains(face, point.X, point.Y)) return false;
            var bottom = Bottom;
            return point.Z >= bottom - 1e-9 && point.Z <= bottom + (this is Autodesk.Revit.DB.Area ? double.MaxValue : Height) + 1e-9;
        }

        /// <summary>The room-bounding walls that stand at this element's base, in the document and in room-bounding links.</summary>
        internal virtual List<PlanTopology.Seg> BoundingSegments()
        {
            var bottom = Bottom;
            var segs = new List<PlanTopology.Seg>();
            void AddWalls(Document source, RevitLinkInstance link)
            {
                foreach (var wall in source.Elements.OfType<Wall>())
                {
                    if (wall.get_Parameter(BuiltInParameter.WALL_ATTR_ROOM_BOUNDING).AsInteger() != 1 || wall.Bottom > bottom + 1e-6 || wall.Top <= bottom + 1e-6) continue;
                    segs.Add(new PlanTopology.Seg
                    {
                        A = wall.Line.GetEndPoint(0), B = wall.Line.GetEndPoint(1), Top = wall.Top,
                        Id = link?.Id ?? wall.Id, LinkId = link == null ? ElementId.InvalidElementId : wall.Id,
                    });
                }
            }
            AddWalls(doc, null);
            foreach (var link in doc.Elements.OfType<RevitLinkInstance>().Where(l => l.RoomBounding)) AddWalls(link.GetLinkDocument(), link);
            return segs;
        }
    }

    /// <summary>An area of an area scheme, bounded by that scheme's boundary lines on its level.</summary>
    public partial class Area : SpatialElement
    {
        internal ElementId areaSchemeId;

        internal Area(ViewPlan areaView) : base("Area", areaView.GenLevel, false)
        {
            areaSchemeId = areaView.areaSchemeId;
        }

        internal override BuiltInCategory Bic => BuiltInCategory.OST_Areas;
        public AreaScheme AreaScheme => doc.GetElement(areaSchemeId) as AreaScheme;

        internal override List<PlanTopology.Seg> BoundingSegments() =>
            doc.Elements.OfType<ModelCurve>()
                .Where(c => c.areaSchemeId == areaSchemeId && c.levelId == levelId)
                .Select(c => new PlanTopology.Seg { A = c.GeometryCurve.GetEndPoint(0), B = c.GeometryCurve.GetEndPoint(1), Id = c.Id, LinkId = ElementId.InvalidElementId })
                .ToList();
    }
}
