using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace MelviVik.ElementUtils
{
    /// <summary>
    /// Reads and sets the host's selection of a document.
    /// </summary>
    public static class SelectionUtils
    {
        /// <summary>
        /// The selected elements, in the order the host gives their ids.
        /// </summary>
        public static List<Element> GetSelectionElements(UIDocument uidoc)
        {
            return uidoc.Selection.GetElementIds().Select(id => uidoc.Document.GetElement(id)).Where(e => e != null).ToList();
        }

        public static void ClearSelection(UIDocument uidoc)
        {
            uidoc.Selection.SetElementIds(new List<ElementId>());
        }

        /// <summary>
        /// Selects the elements; with add the current selection is kept as well.
        /// </summary>
        public static void SelectElements(UIDocument uidoc, List<Element> elements, bool add = false)
        {
            var ids = add ? uidoc.Selection.GetElementIds().ToList() : new List<ElementId>();
            foreach (var element in elements)
            {
                if (element != null && !ids.Contains(element.Id))
                {
                    ids.Add(element.Id);
                }
            }

            uidoc.Selection.SetElementIds(ids);
        }

        public static void SelectElement(UIDocument uidoc, Element element, bool add)
        {
            SelectElements(uidoc, new List<Element> { element }, add);
        }

        /// <summary>
        /// Lets the user pick one element and makes it the selection; Esc leaves the selection
        /// as it was and gives an empty list.
        /// </summary>
        public static List<Element> PickOne(UIDocument uidoc)
        {
            try
            {
                var element = uidoc.Document.GetElement(uidoc.Selection.PickObject(ObjectType.Element));
                SelectElement(uidoc, element, false);
                return new List<Element> { element };
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                return new List<Element>();
            }
        }
    }
}
