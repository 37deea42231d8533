namespace MelviVik.Revit.Extentions.Common.Controls.SortMarkClasses
{
    public static class SortMarkGlobalParameters
    {
        /// <summary>
        /// The group of the shared parameter file that sort mark parameters are created in.
        /// </summary>
        public static string SortMarkSharedParameterGroup = "SortMark";
    }
}
