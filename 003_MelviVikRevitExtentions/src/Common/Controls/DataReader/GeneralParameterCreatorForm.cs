using Autodesk.Revit.UI;

namespace MelviVik.Revit.Extentions.Common.Controls.DataReader
{
    /// <summary>
    /// Lists the library's parameter definitions; the chosen ones become shared parameters.
    /// </summary>
    public class GeneralParameterCreatorForm : DataReaderForm
    {
        public bool InsertOnlyYellowFieldsToConfigure;

        public GeneralParameterCreatorForm(UIApplication uiApp, string title, string initialDirectory, string file, bool a, bool b)
            : base(uiApp, title, initialDirectory, file, string.Empty, string.Empty, a, b)
        {
        }
    }
}
