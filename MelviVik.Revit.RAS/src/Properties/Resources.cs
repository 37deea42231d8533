namespace MelviVik.Revit.RAS.Properties
{
    /// <summary>
    /// The add-in's fixed names: its data folders and its help address.
    /// </summary>
    internal static class Resources
    {
        public static string ApplicationData_ProductD43 = "MelviVik";
        public static string ApplicationData_SubProductD43 = "RoomsAreasSpaces";
        public static string HelpURL = "Help.html";
    }
}
