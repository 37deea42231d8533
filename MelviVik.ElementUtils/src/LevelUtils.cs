using Autodesk.Revit.DB;

namespace MelviVik.ElementUtils
{
    public static class LevelUtils
    {
        /// <summary>
        /// The level the element stands on, or null.
        /// </summary>
        public static Level Level(Element element)
        {
            return element.Document.GetElement(element.LevelId) as Level;
        }
    }
}
