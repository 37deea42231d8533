using System.Linq;
using System.Windows.Forms;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelviVik.Utilities.AppDomainUtils;

namespace MelviVik.Revit.Extentions.BID.AnalyzeQuantities
{
    public class AnalyseQuantities1
    {
        /// <summary>
        /// Shows how many elements of each category the active document holds.
        /// </summary>
        public void Proceed(UIApplication uiApp)
        {
            var lines = new FilteredElementCollector(uiApp.ActiveUIDocument.Document).WhereElementIsNotElementType().ToElements()
                .Where(e => e.Category != null)
                .GroupBy(e => e.Category.Name)
                .OrderBy(g => g.Key)
                .Select(g => g.Key + ": " + g.Count());
            MessageBox.Show(Localization.GetString("messageQuantities") + "\n" + string.Join("\n", lines), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
