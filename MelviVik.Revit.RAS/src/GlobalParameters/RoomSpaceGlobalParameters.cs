namespace MelviVik.Revit.RAS.GlobalParameters
{
    public static class RoomSpaceGlobalParameters
    {
        /// <summary>
        /// The parameter that ties a room to a space type of the type file.
        /// </summary>
        public static string parameterName_HVACId = "HVAC Id";

        /// <summary>
        /// The files that keep the browser's columns of the two airflow commands.
        /// </summary>
        public static string SpecifiedSupplyAirflowSelectedParametersFile = "SpecifiedSupplyAirflowSelectedParameters.xml";
        public static string SpecifiedExaustAirflowSelectedParametersFile = "SpecifiedExhaustAirflowSelectedParameters.xml";
    }
}
