using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.UI;

namespace MelviVik.Revit.RAS.Forms
{
    /// <summary>
    /// The placement settings for new spaces or rooms, saved to the named XML file.
    /// </summary>
    public class ConfigurationPlaceRoomSpaceForm : Form
    {
        public CheckBox checkBoxGotoViewbyLevel;
        public Button buttonSelectInsertionLimitByElement;
        public bool HideRows;
        public List<int> RowIndexesForHide;

        public ConfigurationPlaceRoomSpaceForm(UIApplication uiApp, string title, string configurationFile, bool a)
        {
            throw new NotImplementedException("SpacePlacementConfiguration: ConfigurationPlaceRoomSpaceForm");
        }
    }
}
