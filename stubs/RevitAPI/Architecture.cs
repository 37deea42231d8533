// Stand-in for the CAD host's rooms (Autodesk.Revit.DB.Architecture): Room and RoomFilter.
namespace Autodesk.Revit.DB.Architecture
{
    /// <summary>A room: enclosed by the room-bounding walls around its point, from its base up to its limit.</summary>
    public partial class Room : SpatialElement
    {
        internal Room(Level level) : base("Room", level, true)
        {
        }

        internal override BuiltInCategory Bic => BuiltInCategory.OST_Rooms;

        public Level UpperLimit
        {
            get => Document.GetElement(get_Parameter(BuiltInParameter.ROOM_UPPER_LEVEL).AsElementId()) as Level;
            set => get_Parameter(BuiltInParameter.ROOM_UPPER_LEVEL).Set(value.Id);
        }

        public double LimitOffset { get => Double(BuiltInParameter.ROOM_UPPER_OFFSET); set => get_Parameter(BuiltInParameter.ROOM_UPPER_OFFSET).Set(value); }
        public double BaseOffset { get => Double(BuiltInParameter.ROOM_LOWER_OFFSET); set => get_Parameter(BuiltInParameter.ROOM_LOWER_OFFSET).Set(value); }
        public new double UnboundedHeight => Location == null ? 0 : base.UnboundedHeight;
        public new double Volume => base.Volume;

        public bool IsPointInRoom(XYZ point) => IsPointInside(point);
    }

    /// <summary>Passes rooms.</summary>
    public partial class RoomFilter : ElementFilter
    {
        internal override bool Passes(Element element) => element is Room;
    }
}
