using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace MelviVik.Revit.Extentions.Common.Controls.SortMarkClasses
{
    public static class SortMarkFunctions
    {
        /// <summary>
        /// Numbers the elements (all of the category when null) into the text parameter.
        /// </summary>
        public static void Sort(UIApplication uiApp, Category category, string parameterName, ref List<Element> elements)
        {
            throw new NotImplementedException("SortMark: SortMarkFunctions.Sort");
        }
    }
}
