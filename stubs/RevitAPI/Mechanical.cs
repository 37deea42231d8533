// Stand-in for the CAD host's MEP spaces (Autodesk.Revit.DB.Mechanical): Space and SpaceFilter.
namespace Autodesk.Revit.DB.Mechanical
{
    /// <summary>An MEP space: enclosed like a room, with the specified airflows (cubic feet per second).</summary>
    public partial class Space : SpatialElement
    {
        internal Space(Level level) : base("Space", level, true)
        {
            Add(BuiltInParameter.ROOM_DESIGN_SUPPLY_AIRFLOW_PARAM, 0.0);
            Add(BuiltInParameter.ROOM_DESIGN_EXHAUST_AIRFLOW_PARAM, 0.0);
            Add(BuiltInParameter.ROOM_DESIGN_RETURN_AIRFLOW_PARAM, 0.0);
        }

        internal override BuiltInCategory Bic => BuiltInCategory.OST_MEPSpaces;

        public Level UpperLimit
        {
            get => Document.GetElement(get_Parameter(BuiltInParameter.ROOM_UPPER_LEVEL).AsElementId()) as Level;
            set => get_Parameter(BuiltInParameter.ROOM_UPPER_LEVEL).Set(value.Id);
        }

        public double LimitOffset { get => Double(BuiltInParameter.ROOM_UPPER_OFFSET); set => get_Parameter(BuiltInParameter.ROOM_UPPER_OFFSET).Set(value); }
        public double BaseOffset { get => Double(BuiltInParameter.ROOM_LOWER_OFFSET); set => get_Parameter(BuiltInParameter.ROOM_LOWER_OFFSET).Set(value); }
        public new double UnboundedHeight => Location == null ? 0 : base.UnboundedHeight;
        /// <summary>
        /// Volume here is the area times the height cut at the lowest bounding wall, whatever the
        /// document's volume computation setting. The host gives 0 when volume computation is off.
        /// </summary>
        public new double Volume => base.Volume;

        public bool IsPointInSpace(XYZ point) => IsPointInside(point);
    }

    /// <summary>Passes spaces.</summary>
    public partial class SpaceFilter : ElementFilter
    {
        internal override bool Passes(Element element) => element is Space;
    }
}
