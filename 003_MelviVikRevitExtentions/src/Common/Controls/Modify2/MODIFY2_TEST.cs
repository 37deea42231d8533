using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelviVik.ElementExtentions;
using MelviVik.Global;
using MelviVik.Revit.Extentions.Common.Controls.Modify2.Controllers;

namespace MelviVik.Revit.Extentions.Common.Controls.Modify2
{
    /// <summary>
    /// The element browser: the elements of the categories with their parameters, edited in place.
    /// </summary>
    public class MODIFY2_TEST : Form
    {
        public ElementBrowser elementBrowser;
        public TableLayoutPanel tableLayoutPanel1;
        public FormExitCodes ExitCode;
        public Modify2CommonCommandsForAreas FormController;
        public HashSet<int> CategoryIds;
        public string BidLibraryLocation;

        public MODIFY2_TEST()
        {
            throw new NotImplementedException("ModifyElements: MODIFY2_TEST");
        }

        public MODIFY2_TEST(List<ParameterInfo> columns)
        {
            throw new NotImplementedException("ModifyElements: MODIFY2_TEST");
        }

        public MODIFY2_TEST(bool a, bool b)
        {
            throw new NotImplementedException("ModifyElements: MODIFY2_TEST");
        }

        public void DissablePickCategoriesButton(bool disable)
        {
            throw new NotImplementedException("ModifyElements: MODIFY2_TEST");
        }

        public DialogResult ShowDialog(UIApplication uiApp, string selectedParametersFile)
        {
            throw new NotImplementedException("ModifyElements: MODIFY2_TEST");
        }
    }

    /// <summary>
    /// The grid of elements and parameters inside the browser.
    /// </summary>
    public class ElementBrowser : UserControl
    {
        public Label labelNumberOfRows;
        public bool IncludeSharedParametersCreationMenuItem;

        public void RefreshAllData(bool keepSelection)
        {
            throw new NotImplementedException("ModifyElements: ElementBrowser");
        }

        public List<Element> GetSelectedElements()
        {
            throw new NotImplementedException("ModifyElements: ElementBrowser");
        }
    }
}
