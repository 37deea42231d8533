using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using MelviVik.ElementExtentions;

namespace MelviVik.Revit.RAS.GlobalParameters
{
    /// <summary>
    /// The parameters that the commands read and write, as the type files and the document name
    /// them.
    /// </summary>
    public static class GlobalParameters
    {
        /// <summary>
        /// How the parameters that the commands know by tool-tip name are named for the unit
        /// system: the library's type files and the documents of both systems use the same names,
        /// so none is renamed.
        /// </summary>
        public static ParameterMappingData GetParameterMappingData(DisplayUnit displayUnit)
        {
            return new ParameterMappingData();
        }

        /// <summary>
        /// Whether the library has type files for the current region: it ships both unit
        /// systems' files, so every region is served.
        /// </summary>
        public static bool CheckIfCurrentRegionIsSupported()
        {
            return true;
        }

        /// <summary>
        /// Adds the browser's default columns for the supply or exhaust airflow to columns: the
        /// space's name, number, area and volume, the two airflows that the computed one comes from,
        /// and last the computed one.
        /// </summary>
        public static void FillDefaultParameters(List<ParameterInfo> columns, Space space, bool supply)
        {
            var parameters = new List<BuiltInParameter>
            {
                BuiltInParameter.ROOM_NAME, BuiltInParameter.ROOM_NUMBER, BuiltInParameter.ROOM_AREA, BuiltInParameter.ROOM_VOLUME,
                supply ? BuiltInParameter.ROOM_DESIGN_EXHAUST_AIRFLOW_PARAM : BuiltInParameter.ROOM_DESIGN_SUPPLY_AIRFLOW_PARAM,
                BuiltInParameter.ROOM_DESIGN_RETURN_AIRFLOW_PARAM,
                supply ? BuiltInParameter.ROOM_DESIGN_SUPPLY_AIRFLOW_PARAM : BuiltInParameter.ROOM_DESIGN_EXHAUST_AIRFLOW_PARAM,
            };
            columns.AddRange(parameters.Select(p => new ParameterInfo(space.get_Parameter(p), true)));
        }
    }

    /// <summary>
    /// Parameter names by their tool-tip names.
    /// </summary>
    public class ParameterMappingData
    {
        public List<ParameterMapedData> Parameters = new List<ParameterMapedData>();

        public bool ContainsByToolTipName(string toolTipName)
        {
            return GetParameterMapedDataByToolTipName(toolTipName) != null;
        }

        public ParameterMapedData GetParameterMapedDataByToolTipName(string toolTipName)
        {
            return Parameters.FirstOrDefault(p => p.ToolTipName == toolTipName);
        }
    }

    public class ParameterMapedData
    {
        public string Name;
        public string ToolTipName;
    }
}
