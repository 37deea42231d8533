using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace MelviVik.ElementUtils
{
    public static class ViewUtils
    {
        /// <summary>
        /// Shows the room and space categories in the active view, so placed ones can be seen.
        /// </summary>
        public static void SetFullVisibilityForRoomsAndSpacesCategory(UIApplication uiApp)
        {
            var view = uiApp.ActiveUIDocument.ActiveView;
            view.SetCategoryHidden(new ElementId(BuiltInCategory.OST_Rooms), false);
            view.SetCategoryHidden(new ElementId(BuiltInCategory.OST_MEPSpaces), false);
        }
    }
}
