using System;
using System.Collections.Generic;
using System.Data;
using Autodesk.Revit.DB;

namespace MelviVik.Revit.Extentions.Common.Controls.SortMarkClasses
{
    public class InstaceTextParametersGetter
    {
        /// <summary>
        /// A table of the groups, with their names (groupName) and ids (group).
        /// </summary>
        public static DataTable GetParameterGroupNames(List<ForgeTypeId> groups)
        {
            throw new NotImplementedException("SortMark: InstaceTextParametersGetter.GetParameterGroupNames");
        }

        public static List<ForgeTypeId> GetArchitecturalParametersGroup()
        {
            throw new NotImplementedException("SortMark: InstaceTextParametersGetter.GetArchitecturalParametersGroup");
        }
    }
}
