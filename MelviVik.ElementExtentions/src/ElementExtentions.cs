using Autodesk.Revit.DB;

namespace MelviVik.ElementExtentions
{
    public static class ElementExtentions
    {
        /// <summary>
        /// The parameters of the element.
        /// </summary>
        public static ParameterSet ParametersSet(this Element element)
        {
            return element.Parameters;
        }
    }
}
