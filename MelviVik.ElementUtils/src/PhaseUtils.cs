using Autodesk.Revit.DB;

namespace MelviVik.ElementUtils
{
    public static class PhaseUtils
    {
        /// <summary>
        /// The phase the view shows.
        /// </summary>
        public static Phase GetPhase(View view)
        {
            return GetPhase(view, BuiltInParameter.VIEW_PHASE);
        }

        /// <summary>
        /// The phase of a room or space, else the phase the element was created in.
        /// </summary>
        public static Phase GetPhase(Element element)
        {
            return GetPhase(element, BuiltInParameter.ROOM_PHASE) ?? element.Document.GetElement(element.CreatedPhaseId) as Phase;
        }

        static Phase GetPhase(Element element, BuiltInParameter parameter)
        {
            var phaseParameter = element?.get_Parameter(parameter);
            return phaseParameter == null ? null : element.Document.GetElement(phaseParameter.AsElementId()) as Phase;
        }
    }
}
