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
            var table = new DataTable();
            table.Columns.Add("groupName", typeof(string));
            table.Columns.Add("group", typeof(ForgeTypeId));
            foreach (var group in groups)
            {
                table.Rows.Add(LabelUtils.GetLabelForGroup(group), group);
            }

            return table;
        }

        /// <summary>
        /// The parameter groups that architectural elements (rooms, areas and their lines) show.
        /// </summary>
        public static List<ForgeTypeId> GetArchitecturalParametersGroup()
        {
            return new List<ForgeTypeId>
            {
                GroupTypeId.IdentityData, GroupTypeId.Constraints, GroupTypeId.Dimensions, GroupTypeId.Phasing,
                GroupTypeId.Data, GroupTypeId.Text, GroupTypeId.General,
            };
        }
    }
}
