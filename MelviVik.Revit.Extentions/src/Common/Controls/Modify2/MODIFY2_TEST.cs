using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelviVik.ElementExtentions;
using MelviVik.Global;
using MelviVik.Revit.Extentions.Common.Controls.Modify2.Controllers;
using MelviVik.Utilities.AppDomainUtils;

namespace MelviVik.Revit.Extentions.Common.Controls.Modify2
{
    /// <summary>
    /// The element browser: the elements of the categories with their parameters, edited in place.
    /// OK writes the edited values through FormController; Pick closes it with ExitCode PickElement
    /// for the caller to take a pick and reopen it with ShowDialog().
    /// </summary>
    public class MODIFY2_TEST : Form
    {
        public ElementBrowser elementBrowser;
        public TableLayoutPanel tableLayoutPanel1;
        public FormExitCodes ExitCode;
        public Modify2CommonCommandsForAreas FormController;
        public HashSet<int> CategoryIds;
        public string BidLibraryLocation;

        readonly Button buttonPickCategories;
        readonly List<string> columns;
        UIApplication uiApp;
        string selectedParametersFile;

        /// <summary>
        /// An editable browser with a column for every parameter of its elements.
        /// </summary>
        public MODIFY2_TEST() : this(false, true)
        {
        }

        /// <summary>
        /// An editable browser with the given columns (all parameters when null).
        /// </summary>
        public MODIFY2_TEST(List<ParameterInfo> columns) : this(false, columns == null)
        {
            this.columns = columns?.Select(c => c.Name).ToList();
        }

        /// <summary>
        /// A browser whose cells are read-only or editable, with a column for every parameter of its
        /// elements when allParameters is true.
        /// </summary>
        public MODIFY2_TEST(bool readOnly, bool allParameters)
        {
            columns = allParameters ? null : new List<string>();
            Width = 800;
            Height = 500;
            StartPosition = FormStartPosition.CenterScreen;
            elementBrowser = new ElementBrowser(readOnly) { Dock = DockStyle.Fill };
            tableLayoutPanel1 = new TableLayoutPanel { Name = "tableLayoutPanel1", Dock = DockStyle.Bottom, AutoSize = true, ColumnCount = 6, RowCount = 1 };
            for (var i = 0; i < 6; i++)
            {
                tableLayoutPanel1.ColumnStyles.Add(i == 2 ? new ColumnStyle(SizeType.Percent, 100) : new ColumnStyle(SizeType.AutoSize));
            }

            tableLayoutPanel1.Controls.Add(NewButton("buttonPick", "buttonPick", (s, e) => CloseWith(FormExitCodes.PickElement, DialogResult.Cancel)), 0, 0);
            buttonPickCategories = NewButton("buttonPickCategories", "buttonPickCategories", (s, e) => ShowCategoriesMenu());
            tableLayoutPanel1.Controls.Add(buttonPickCategories, 1, 0);
            tableLayoutPanel1.Controls.Add(NewButton("buttonOK", "buttonOK", (s, e) => Ok()), 4, 0);
            tableLayoutPanel1.Controls.Add(NewButton("buttonCancel", "buttonCancel", (s, e) => CloseWith(FormExitCodes.OK, DialogResult.Cancel)), 5, 0);
            Controls.Add(elementBrowser);
            Controls.Add(tableLayoutPanel1);
        }

        public void DissablePickCategoriesButton(bool disable)
        {
            buttonPickCategories.Enabled = !disable;
        }

        /// <summary>
        /// Shows the browser on the document of uiApp; the columns kept in selectedParametersFile
        /// (a file in the product's data folder), when it names any, replace the given ones.
        /// </summary>
        public DialogResult ShowDialog(UIApplication uiApp, string selectedParametersFile)
        {
            this.uiApp = uiApp;
            this.selectedParametersFile = selectedParametersFile;
            var saved = string.IsNullOrEmpty(selectedParametersFile) ? null : ApplicationData.DeserializeXml(typeof(List<string>), selectedParametersFile, true) as List<string>;
            elementBrowser.Columns = saved != null && saved.Count > 0 ? saved : columns;
            return ShowDialog();
        }

        /// <summary>
        /// Shows the browser again, with its rows read anew.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            elementBrowser.UiDocument = uiApp.ActiveUIDocument;
            elementBrowser.Controller = FormController ?? new Modify2CommonCommandsForAreas(string.Empty);
            elementBrowser.CategoryIds = elementBrowser.CategoryIds ?? CategoryIds;
            elementBrowser.RefreshAllData(true);
            return base.ShowDialog();
        }

        Button NewButton(string name, string textKey, EventHandler click)
        {
            var button = new Button { Name = name, Text = Localization.GetString(textKey), AutoSize = true, MinimumSize = new System.Drawing.Size(75, 23) };
            button.Click += click;
            return button;
        }

        void CloseWith(FormExitCodes exitCode, DialogResult result)
        {
            ExitCode = exitCode;
            DialogResult = result;
            Close();
        }

        void Ok()
        {
            elementBrowser.WriteEditedValues();
            if (!string.IsNullOrEmpty(selectedParametersFile) && elementBrowser.Columns != null)
            {
                ApplicationData.SerializeXml(elementBrowser.Columns, selectedParametersFile);
            }

            CloseWith(FormExitCodes.OK, DialogResult.OK);
        }

        /// <summary>
        /// A menu of the form's categories: the checked ones are listed.
        /// </summary>
        void ShowCategoriesMenu()
        {
            var menu = new ContextMenuStrip();
            foreach (var id in CategoryIds)
            {
                var item = new ToolStripMenuItem(Category.GetCategory(uiApp.ActiveUIDocument.Document, (BuiltInCategory)id).Name) { CheckOnClick = true, Checked = elementBrowser.CategoryIds.Contains(id) };
                item.CheckedChanged += (s, e) =>
                {
                    elementBrowser.CategoryIds = new HashSet<int>(CategoryIds.Where(c => c != id ? elementBrowser.CategoryIds.Contains(c) : item.Checked));
                    elementBrowser.RefreshAllData(true);
                };
                menu.Items.Add(item);
            }

            menu.Show(buttonPickCategories, 0, buttonPickCategories.Height);
        }
    }
}
