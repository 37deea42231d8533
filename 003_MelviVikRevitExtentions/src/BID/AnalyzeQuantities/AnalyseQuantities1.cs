using System;
using Autodesk.Revit.UI;

namespace MelviVik.Revit.Extentions.BID.AnalyzeQuantities
{
    public class AnalyseQuantities1
    {
        public void Proceed(UIApplication uiApp)
        {
            throw new NotImplementedException("AnalyzeParameters: AnalyseQuantities1.Proceed");
        }
    }
}
