namespace MelviVik.Utilities.Properties
{
    /// <summary> Names of the product's data folders in AppData, used when the AppDomain holds none. </summary>
    internal static class Resources
    {
        internal static string ApplicationData_ProductD43 => "MelviVik";

        internal static string ApplicationData_SubProductD43 => "RoomsAreasSpaces";
    }
}
