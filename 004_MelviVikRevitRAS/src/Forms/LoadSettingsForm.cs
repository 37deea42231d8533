using System;
using System.Windows.Forms;
using Autodesk.Revit.UI;

namespace MelviVik.Revit.RAS.Forms
{
    /// <summary>
    /// Chooses whether new spaces and rooms come from the project when some already exist.
    /// </summary>
    public class LoadSettingsForm : Form
    {
        public UIApplication uiApp;

        public LoadSettingsForm()
        {
            throw new NotImplementedException("CommandDataLoadConfigurationn: LoadSettingsForm");
        }
    }

    /// <summary>
    /// The data-load settings that LoadSettingsForm saves.
    /// </summary>
    public class DataLoadSettings
    {
        public bool SpaceFromProject;
        public bool RoomFromProject;
    }
}
