using System.Windows.Forms;
using Autodesk.Revit.UI;
using MelviVik.Utilities.AppDomainUtils;

namespace MelviVik.Revit.RAS.Forms
{
    /// <summary>
    /// Chooses whether new spaces and rooms come from the project when some already exist.
    /// </summary>
    public class LoadSettingsForm : Form
    {
        public UIApplication uiApp;
        public CheckBox checkBoxSpaceFromProject = new CheckBox { Name = "checkBoxSpaceFromProject", Text = Ac.Mui.Localization.GetString("checkBoxSpaceFromProject"), Dock = DockStyle.Top, AutoSize = true };
        public CheckBox checkBoxRoomFromProject = new CheckBox { Name = "checkBoxRoomFromProject", Text = Ac.Mui.Localization.GetString("checkBoxRoomFromProject"), Dock = DockStyle.Top, AutoSize = true };

        public LoadSettingsForm()
        {
            Text = Ac.Mui.Localization.GetString("commandDataLoadConfiguration");
            Width = 300;
            Height = 150;
            var settings = Functions.CommonFunctions.GetDataLoadConfigurationSettings() ?? new DataLoadSettings();
            checkBoxSpaceFromProject.Checked = settings.SpaceFromProject;
            checkBoxRoomFromProject.Checked = settings.RoomFromProject;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 35, FlowDirection = FlowDirection.RightToLeft };
            var buttonOK = new Button { Name = "buttonOK", Text = Ac.Mui.Localization.GetString("buttonOK"), DialogResult = DialogResult.OK };
            buttonOK.Click += (s, e) =>
            {
                settings.SpaceFromProject = checkBoxSpaceFromProject.Checked;
                settings.RoomFromProject = checkBoxRoomFromProject.Checked;
                ApplicationData.SerializeXml(settings, Functions.CommonFunctions.DataLoadSettingsFile);
            };
            buttons.Controls.AddRange(new Control[] { new Button { Text = Ac.Mui.Localization.GetString("buttonCancel"), DialogResult = DialogResult.Cancel }, buttonOK });
            Controls.AddRange(new Control[] { checkBoxRoomFromProject, checkBoxSpaceFromProject, buttons });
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
