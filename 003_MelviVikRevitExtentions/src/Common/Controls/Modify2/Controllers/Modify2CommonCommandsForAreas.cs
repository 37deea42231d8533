using System;

namespace MelviVik.Revit.Extentions.Common.Controls.Modify2.Controllers
{
    /// <summary>
    /// What the element browser does with its elements: reads them into rows and writes the
    /// edited values back.
    /// </summary>
    public class Modify2CommonCommandsForAreas
    {
        public Modify2CommonCommandsForAreas(string name)
        {
            throw new NotImplementedException("ModifyElements: Modify2CommonCommandsForAreas");
        }
    }
}
