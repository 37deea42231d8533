using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace MelviVik.Revit.Extentions.Common.Controls.SortMarkClasses
{
    public static class SortMarkFunctions
    {
        /// <summary>
        /// Numbers the elements (all of the category when null) into the text parameter: 1, 2, ...
        /// in the order of their location as a plan is read, the lowest level first, then top to
        /// bottom (larger Y first), then left to right (smaller X first). A room's or space's point
        /// is its location point, a line's is its midpoint. Elements with no location (unplaced) and
        /// elements without the parameter are passed over. The list is left holding the numbered
        /// elements in their order.
        /// </summary>
        public static void Sort(UIApplication uiApp, Category category, string parameterName, ref List<Element> elements)
        {
            if (elements == null)
            {
                elements = new FilteredElementCollector(uiApp.ActiveUIDocument.Document).OfCategoryId(category.Id).WhereElementIsNotElementType().ToElements().ToList();
            }

            elements = elements
                .Where(e => GetPoint(e) != null && e.LookupParameter(parameterName) != null)
                .OrderBy(e => GetPoint(e).Z).ThenByDescending(e => GetPoint(e).Y).ThenBy(e => GetPoint(e).X)
                .ToList();

            for (var i = 0; i < elements.Count; i++)
            {
                elements[i].LookupParameter(parameterName).Set((i + 1).ToString());
            }
        }

        static XYZ GetPoint(Element element)
        {
            if (element.Location is LocationPoint locationPoint)
            {
                return locationPoint.Point;
            }

            var curve = (element.Location as LocationCurve)?.Curve ?? (element as ModelCurve)?.GeometryCurve;
            return curve?.Evaluate(0.5, true);
        }
    }
}
