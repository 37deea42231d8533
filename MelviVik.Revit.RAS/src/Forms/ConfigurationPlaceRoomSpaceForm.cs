using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using MelviVik.Utilities.AppDomainUtils;

namespace MelviVik.Revit.RAS.Forms
{
    /// <summary>
    /// The placement settings for new spaces or rooms, saved to the named XML file.
    /// </summary>
    public class ConfigurationPlaceRoomSpaceForm : Form
    {
        public CheckBox checkBoxGotoViewbyLevel = new CheckBox { Name = "checkBoxGotoViewbyLevel", Text = Ac.Mui.Localization.GetString("checkBoxGotoViewbyLevel"), Dock = DockStyle.Top };
        // Kept hidden by both configuration commands; it has no action of its own.
        public Button buttonSelectInsertionLimitByElement = new Button { Name = "buttonSelectInsertionLimitByElement", Text = Ac.Mui.Localization.GetString("buttonSelectInsertionLimitByElement") };
        public DataGridView dataGridView = new DataGridView { Name = "dataGridView", Dock = DockStyle.Fill, AllowUserToAddRows = false, RowHeadersVisible = false };
        public bool HideRows;
        public List<int> RowIndexesForHide;

        public ConfigurationPlaceRoomSpaceForm(UIApplication uiApp, string title, string configurationFile, bool a)
        {
            Text = title;
            Width = 450;
            Height = 300;
            var settings = PlacementSettings.Load(configurationFile);
            checkBoxGotoViewbyLevel.Checked = settings.GoToViewByLevel;
            dataGridView.Columns.Add("Parameter", Ac.Mui.Localization.GetString("columnParameter"));
            dataGridView.Columns.Add("Value", Ac.Mui.Localization.GetString("columnValue"));
            dataGridView.Columns[0].ReadOnly = true;
            foreach (var row in settings.Rows)
            {
                dataGridView.Rows.Add(row.Name, row.Value);
            }

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 35, FlowDirection = FlowDirection.RightToLeft };
            var buttonOK = new Button { Name = "buttonOK", Text = Ac.Mui.Localization.GetString("buttonOK"), DialogResult = DialogResult.OK };
            buttonOK.Click += (s, e) =>
            {
                dataGridView.EndEdit();
                settings.GoToViewByLevel = checkBoxGotoViewbyLevel.Checked;
                for (var i = 0; i < settings.Rows.Count; i++)
                {
                    settings.Rows[i].Value = dataGridView.Rows[i].Cells[1].Value as string ?? string.Empty;
                }
                ApplicationData.SerializeXml(settings, configurationFile);
            };
            buttons.Controls.AddRange(new Control[] { new Button { Text = Ac.Mui.Localization.GetString("buttonCancel"), DialogResult = DialogResult.Cancel }, buttonOK, buttonSelectInsertionLimitByElement });
            Controls.AddRange(new Control[] { dataGridView, checkBoxGotoViewbyLevel, buttons });
            Load += (s, e) =>
            {
                if (HideRows && RowIndexesForHide != null)
                {
                    RowIndexesForHide.ForEach(i => dataGridView.Rows[i].Visible = false);
                }
            };
        }
    }

    /// <summary>
    /// The values that each new space or room gets, by parameter name (an empty value leaves the
    /// parameter as the host makes it), and whether the view follows the level of a new one.
    /// </summary>
    public class PlacementSettings
    {
        public bool GoToViewByLevel;
        public List<PlacementSetting> Rows = new List<PlacementSetting>();

        /// <summary>
        /// The settings saved to the file, else the defaults.
        /// </summary>
        public static PlacementSettings Load(string configurationFile)
        {
            var settings = ApplicationData.DeserializeXml(typeof(PlacementSettings), configurationFile, true) as PlacementSettings;
            if (settings != null && settings.Rows.Count > 0)
            {
                return settings;
            }
            settings = new PlacementSettings();
            foreach (var name in new[] { "Name", "Number", "Comments", "Base Offset", "Limit Offset", "Specified Supply Airflow" })
            {
                settings.Rows.Add(new PlacementSetting { Name = name, Value = string.Empty });
            }
            return settings;
        }
    }

    public class PlacementSetting
    {
        public string Name;
        public string Value;
    }
}
