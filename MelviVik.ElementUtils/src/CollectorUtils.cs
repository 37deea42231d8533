using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace MelviVik.ElementUtils
{
    /// <summary>
    /// Element queries over a document.
    /// </summary>
    public static class CollectorUtils
    {
        /// <summary>
        /// The elements of the class that are of type T; with onlyPlaced, those that have a
        /// location.
        /// </summary>
        public static List<T> GetElementsFromDocument<T>(Document doc, Type type, bool onlyPlaced = false) where T : Element
        {
            return new FilteredElementCollector(doc).OfClass(type).ToElements().OfType<T>()
                .Where(e => !onlyPlaced || e.Location != null).ToList();
        }

        /// <summary>
        /// The instances (not types) of the class.
        /// </summary>
        public static List<Element> GetElementsOfCategoryClass(Document doc, Type type)
        {
            return new FilteredElementCollector(doc).OfClass(type).WhereElementIsNotElementType().ToElements().ToList();
        }
    }
}
