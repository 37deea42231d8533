using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace MelviVik.ElementUtils
{
    public static class CategoryUtils
    {
        /// <summary>
        /// The categories that the active document's elements belong to, by name.
        /// </summary>
        public static Dictionary<string, Category> ChooseCategory(UIApplication uiApp)
        {
            var categories = new Dictionary<string, Category>();
            foreach (var element in new FilteredElementCollector(uiApp.ActiveUIDocument.Document).WhereElementIsNotElementType().ToElements())
            {
                if (element.Category != null && !categories.ContainsKey(element.Category.Name))
                {
                    categories.Add(element.Category.Name, element.Category);
                }
            }

            return categories;
        }
    }
}
