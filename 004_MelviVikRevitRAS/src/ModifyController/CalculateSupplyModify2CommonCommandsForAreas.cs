using MelviVik.Revit.Extentions.Common.Controls.Modify2.Controllers;
using MelviVik.Revit.RAS.GlobalParameters;

namespace MelviVik.Revit.RAS.ModifyController
{
    /// <summary>
    /// The element browser's controller that computes each space's specified supply (or
    /// exhaust) airflow.
    /// </summary>
    public class CalculateSupplyModify2CommonCommandsForAreas : Modify2CommonCommandsForAreas
    {
        public ParameterMappingData parameterMappingData;
        readonly bool supply;

        public CalculateSupplyModify2CommonCommandsForAreas(bool supply) : base(string.Empty)
        {
            this.supply = supply;
        }
    }
}
