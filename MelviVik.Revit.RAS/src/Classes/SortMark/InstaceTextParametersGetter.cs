/*
 * Lets the user pick or create a writable, visible text parameter for instances of one category.
 * GetTextParameter gathers parameters from every non-type element of the category, lists their
 * names plus a final creation row in a grid dialog, and returns the chosen name. Picking the
 * creation row opens a second dialog for a name and a parameter group. It then creates a shared
 * text parameter bound to every category that allows bound parameters.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using MelviVik.Revit.Extentions;
using System.Data;
using System.Windows.Forms;
using MelviVik.ElementExtentions;
using MelviVik.ElementUtils;
using MelviVik.Revit.Extentions.Common.Controls;
using MelviVik.Revit.Extentions.Common.Controls.SortMarkClasses;
using MelviVik.Revit.Extentions.Common.Forms;
using MelviVik.Revit.Extentions.Utilities;
using Autodesk.Revit.UI;
using Ac.Mui;
using Definition = MelviVik.Revit.Extentions.Utilities.SharedParameters.Definition;

namespace MelviVik.Revit.RAS.Classes.SortMark
{
	public class InstaceTextParametersGetter
	{
		/// <summary>
		/// Name of the shared parameter file passed to CreateSharedParametersNew when a new
		/// parameter is created.
		/// </summary>
		public static string tools4RevitSharedFile = "T4R_SharedParameters.txt";

		/// <summary>
		/// Returns the chosen parameter name, or an empty string when the dialog is cancelled, the
		/// new name is empty or reading the row or creating the parameter fails (the error is shown).
		/// </summary>
		public static string GetTextParameter(Document doc, Category category)
		{
			// Rows hold the collected names in dictionary order, followed by the localized
			// creation row, which is always last.
			var dataTable4Form = PrepareDataTable(GetAllVisibleInstanceTextParameters(doc, category));
			var messageBoxCaptionSelectSortmarkParameter = Localization.GetString("globalCaptionSelectSortMarkParameter");
			var globalCaptionParameter = Localization.GetString("globalCaptionParameter");

			var form = new FormShowData(
				dataTable4Form.DefaultView,
				messageBoxCaptionSelectSortmarkParameter,
				DataGridViewSelectionMode.FullRowSelect,
				new bool[] { true, false },
				new int[] { 300 },
				new string[] { "ParameterName", globalCaptionParameter },
				0d
				);
			// A double-click sets OK and closes the form, so it confirms the row just as an OK
			// result would.
			form.ShowDataCellDoubleClick += FormShowData_CellDoubleClick;
			form.dataGrid.MultiSelect = false;

			if (form.ShowDialog() == DialogResult.OK)
			{
				// With MultiSelect off, at most one row is visited. Each path inside the try
				// returns. If reading the row or creating the parameter throws, the error is shown
				// and the method falls through to the final empty string.
				foreach (DataGridViewRow selectedRow in form.dataGrid.SelectedRows)
				{
					try
					{
						string parameterName = selectedRow.Cells["ParameterName"].Value.ToString();


						// The creation row is recognised by the same localized text that
						// PrepareDataTable appends.
						if (parameterName == Localization.GetString("messageCreateNewSharedParameterSM"))
						{
							var groups = MelviVik.Revit.Extentions.Common.Controls.SortMarkClasses.InstaceTextParametersGetter.GetParameterGroupNames(MelviVik.Revit.Extentions.Common.Controls.SortMarkClasses.InstaceTextParametersGetter.GetArchitecturalParametersGroup());

							//Show inputBox form
							FormGetValueComboBox formInput = new FormGetValueComboBox(Localization.GetString("globalCaptionCreateSharedParameter"), typeof(string));

							groups.DefaultView.Sort = "groupName";
							formInput.comboBoxValues.DataSource = groups.DefaultView;

							formInput.comboBoxValues.DisplayMember = "groupName";
							formInput.comboBoxValues.ValueMember = "group";
							// Preselects the Identity Data group. The combo values are
							// ForgeTypeIds, which is why SelectedValue is cast back when the
							// parameter is created.
							formInput.comboBoxValues.SelectedValue = GroupTypeId.IdentityData;

							formInput.Width = 250;
							formInput.FormBorderStyle = FormBorderStyle.FixedSingle;
							formInput.labelValue.Text = Localization.GetString("globalCaptionSharedParameterName") + ":";

							if (formInput.ShowDialog() == DialogResult.OK)
							{
								parameterName = formInput.ReturnValue;

								if (!string.IsNullOrEmpty(parameterName))
								{
									// The SortMark shared-parameter group from
									// SortMarkGlobalParameters replaces the "SortMark" default of
									// the last argument.
									CreateNewSharedParamter(doc, parameterName, (ForgeTypeId) formInput.comboBoxValues.SelectedValue, SortMarkGlobalParameters.SortMarkSharedParameterGroup);
									return parameterName;
								}
								else return "";
							}
							else return "";
						}
						else
						{
							return parameterName;
						}
					}

					catch (Exception ex)
					{
						MessageBox.Show(ex.Message, Localization.GetString("messageBoxCaptionError"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}
			}
			else return "";

			return "";
		}

		/// <summary>
		/// Only ParameterName is filled, and NewParameterName stays DBNull. For example, parameters
		/// Comments and Mark give three rows: Comments, Mark and the creation row.
		/// </summary>
		private static DataTable PrepareDataTable(Dictionary<string, ParameterInfo> allParameters)
		{
			DataTable dataTable = new DataTable();
			dataTable.Columns.Add("ParameterName", typeof(string));
			dataTable.Columns.Add("NewParameterName", typeof(string));

			foreach (KeyValuePair<string, ParameterInfo> kvpParameter in allParameters)
			{
				dataTable.Rows.Add(new object[] { kvpParameter.Value.Name });
			}

			dataTable.Rows.Add(new object[] { Localization.GetString("messageCreateNewSharedParameterSM") });

			return dataTable;
		}

		/// <summary>
		/// Keys are definition names, so the first element carrying a name decides its entry. If
		/// two walls both have Mark, one entry from the first wall is kept. A parameter is kept
		/// when it is writable and of text type. It must also be visible if its definition is
		/// internal or external, while other definitions pass without a visibility check. Any
		/// parameter that throws is skipped silently.
		/// </summary>
		private static Dictionary<string, ParameterInfo> GetAllVisibleInstanceTextParameters(Document doc, Category category)
		{
			Dictionary<string, ParameterInfo> instanceTextParameters = new Dictionary<string, ParameterInfo>();

			foreach (Element element in GetElementsByCategory(doc, category))
			{
				if (element != null)
				{
					foreach (Parameter parameter in element.ParametersSet())
					{
						try
						{
							if (!instanceTextParameters.ContainsKey(parameter.Definition.Name))
							{
								if (!parameter.IsReadOnly)
								{
									if (parameter.Definition.GetDataType() == SpecTypeId.String.Text)
									{
										if (parameter.Definition is InternalDefinition internalDef)
										{
											if (internalDef.Visible)
											{
												instanceTextParameters.Add(parameter.Definition.Name, new ParameterInfo(parameter, true));
											}
										}

										else if (parameter.Definition is ExternalDefinition externalDef)
										{
											if (externalDef.Visible)
											{
												instanceTextParameters.Add(parameter.Definition.Name, new ParameterInfo(parameter, true));
											}
										}
										else
										{
											instanceTextParameters.Add(parameter.Definition.Name, new ParameterInfo(parameter, true));
										}
									}
								}
							}
						}
						catch (Exception)
						{
						}
					}
				}
			}

			return instanceTextParameters;
		}
		private static void FormShowData_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			DataGridView dataGridView = sender as DataGridView;
			// Setting DialogResult before Close makes ShowDialog return OK for the double-clicked
			// row.
			dataGridView.FindForm().DialogResult = DialogResult.OK;
			dataGridView.FindForm().Close();
		}

		private static void CreateNewSharedParamter(Document doc, string parameterName, ForgeTypeId parameterGroup, string sharedParameterGroup = "SortMark")
		{
			Categories categories = doc.Settings.Categories;

			Autodesk.Revit.DB.CategorySet categorySet = new Autodesk.Revit.DB.CategorySet();
			// Walks every BuiltInCategory value. Values the indexer rejects are caught and
			// skipped, and only categories that allow bound parameters join the binding set.
			foreach (BuiltInCategory builtInCategory in Enum.GetValues(typeof(BuiltInCategory)))
			{
				try
				{
					Category category = categories[builtInCategory];

					if (category != null && category.AllowsBoundParameters)
					{
						categorySet.Insert(category);
					}
				}
				catch
				{
				}
			}

			// A single-entry map keyed by the new name, describing a text parameter bound to the
			// collected categories and placed in the chosen group.
			var sharedParameterDefinitions = new Dictionary<string, Definition> { [parameterName] = new Definition(parameterName, SpecTypeId.String.Text, categorySet, parameterGroup, true, false) };

			SharedParameters.CreateSharedParametersNew(doc, tools4RevitSharedFile, sharedParameterGroup, sharedParameterDefinitions, false, true, false, false, false, false);

		}

		#region Get elements
		#region Get Elements by Category

		/// <summary>Get all non-type elements of a category</summary>
		public static List<Element> GetElementsByCategory(Document doc, Category category)
		{
			// WhereElementIsNotElementType drops type elements, so only instances of the category
			// are returned.
			return new FilteredElementCollector(doc).OfCategoryId(category.Id).WhereElementIsNotElementType().ToElements() as List<Element>;
		}
		#endregion
		#endregion

	} // class
}
