using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

namespace MelviVik.Revit.RAS.Classes
{
    /// <summary>
    /// Lets only rooms and spaces be picked.
    /// </summary>
    public class RoomSpaceSelectionFilter : ISelectionFilter
    {
        protected BuiltInCategory[] categories = { BuiltInCategory.OST_Rooms, BuiltInCategory.OST_MEPSpaces };

        public bool AllowElement(Element elem)
        {
            return elem.Category != null && categories.Any(c => elem.Category.Id.IntegerValue == (int)c);
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            return false;
        }
    }

    /// <summary>
    /// Lets only rooms be picked.
    /// </summary>
    public class RoomSelectionFilter : RoomSpaceSelectionFilter
    {
        public RoomSelectionFilter()
        {
            categories = new[] { BuiltInCategory.OST_Rooms };
        }
    }

    /// <summary>
    /// Lets only spaces be picked.
    /// </summary>
    public class SpaceSelectionFilter : RoomSpaceSelectionFilter
    {
        public SpaceSelectionFilter()
        {
            categories = new[] { BuiltInCategory.OST_MEPSpaces };
        }
    }
}
