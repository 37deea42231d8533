using System;
using Autodesk.Revit.UI;

namespace MelviVik.Revit.Extentions.Calculate.Areas
{
    /// <summary>
    /// Writes window, door and floor figures and floor elevations to room parameters.
    /// </summary>
    public class AreasCalculator
    {
        public AreasCalculator(UIApplication uiApp, string title)
        {
            throw new NotImplementedException("CommandUpdateArea: AreasCalculator");
        }

        public Result Configuration()
        {
            throw new NotImplementedException("CommandConfigForWindowsFloorsDoors: AreasCalculator.Configuration");
        }

        public Result CommandUpdateArea()
        {
            throw new NotImplementedException("CommandUpdateArea: AreasCalculator.CommandUpdateArea");
        }

        public Result CommandUpdateFloorElevations()
        {
            throw new NotImplementedException("CommandUpdateFloorElevations: AreasCalculator.CommandUpdateFloorElevations");
        }
    }
}
