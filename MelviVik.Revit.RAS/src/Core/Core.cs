/*
 * Runs one Revit command, chosen by the action string, for rooms, spaces and areas: placing,
 * copying and matching them, dividing spaces, airflow and sort-mark dialogs, parameter creation,
 * area creation and a solid cut. Callers set uiApp and action and call Start, which passes
 * StartWithProtection to LicencingManager.LaunchProtectedTool; StartWithProtection calls
 * StartProtected. StartProtected prepares culture and configuration, opens one transaction on the
 * active document, runs the handler, and commits only when Result is Succeeded, otherwise rolling
 * back. Most handlers loop on picks until Escape throws. PlaceSpace and PlaceRooms commit and
 * restart the transaction to change views, and share modifyForm and baseElementForInsert with the
 * insert-button handler.
 */
#region

using Ac.Mui;
using MelviVik.Common.UI;
using MelviVik.ElementUtils;
using MelviVik.Revit.Extentions.BID.AnalyzeQuantities;
using MelviVik.Revit.Extentions.Calculate.Areas;
using MelviVik.Revit.Extentions.Common;
using MelviVik.Revit.Extentions.Common.Controls;
using MelviVik.Revit.Extentions.Common.Controls.DataReader;
using MelviVik.Revit.Extentions.Common.Controls.Modify2;
using MelviVik.Revit.Extentions.Common.Controls.Modify2.Controllers;
using MelviVik.Revit.Extentions.Common.Controls.SortMarkClasses;
using MelviVik.Revit.Extentions.Common.Forms;
using MelviVik.Revit.Extentions.Licencing;
using MelviVik.Revit.Extentions.Nlm;
using MelviVik.Revit.Extentions.Utilities;
using MelviVik.Revit.RAS.Classes;
using MelviVik.Revit.RAS.Classes.ShowSignals;
using MelviVik.Revit.RAS.Classes.SortMark;
using MelviVik.Revit.RAS.Commands;
using MelviVik.Revit.RAS.Forms;
using MelviVik.Revit.RAS.Functions;
using MelviVik.Revit.RAS.GlobalParameters;
using MelviVik.Revit.RAS.ModifyController;
using MelviVik.Revit.RAS.Properties;
using MelviVik.Utilities;
using MelviVik.Utilities.AppDomainUtils;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Sp.Agent;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using CommonFunctions = MelviVik.Revit.RAS.Functions.CommonFunctions;
using InstaceTextParametersGetter = MelviVik.Revit.RAS.Classes.SortMark.InstaceTextParametersGetter;
using SpaceFilter = MelviVik.Revit.RAS.Classes.ShowSignals.SpaceFilter;
using View = Autodesk.Revit.DB.View;

#endregion

namespace MelviVik.Revit.RAS.Core
{
    /// <summary>
    /// Holds the state of a command run. uiApp and action come from the caller; the document and
    /// the outer transaction are set by StartProtected; the placement dialogs keep their form and
    /// template element in fields so the button handler can reach them. StartProtected does not
    /// reset modifyForm or baseElementForInsert, so on a reused instance they keep values from an
    /// earlier run.
    /// </summary>
    internal class Core
    {
        /// <summary>
        /// Category ids that SortMark allows. SortMark fills the set before calling
        /// ToolStripMenuItemSortMarkGetData, which skips selected elements whose category is not in
        /// it. While the set is null or empty, that filter lets every category through.
        /// </summary>
        private HashSet<int> _categoryIds;
        /// <summary>
        /// Form opened by PlaceSpace and PlaceRooms in their modify mode. It is a field so
        /// buttonInsertRoom_Click can read the form's selected rows, set its exit code and close
        /// it. ModifyElements declares a local variable with the same name, which hides this field
        /// inside that method.
        /// </summary>
        MODIFY2_TEST modifyForm;
        /// <summary>
        /// Template element for placement in modify mode. buttonInsertRoom_Click clears it on every
        /// click and sets it from the single selected row. Each new space or room copies its
        /// parameters. When the template itself lies at the picked point it is deleted after the
        /// copy exists, and the new element takes its place here.
        /// </summary>
        Element baseElementForInsert = null;

        /// <summary>
        /// Outcome of the dispatched command; StartProtected commits the outer transaction only
        /// when this is Succeeded. The field has the same name and type as the Revit Result enum,
        /// and C# still resolves Result.Succeeded, Result.Cancelled and Result.Failed to the enum
        /// members.
        /// </summary>
        public Result Result;
        /// <summary>
        /// Must be set before Start: every handler reads the active document, view and selection
        /// through it, and StartProtected dereferences it before any null check.
        /// </summary>
        public UIApplication uiApp;

        #region Fields

        /// <summary>
        /// Active document, captured by StartProtected before dispatch. The airflow, placement,
        /// library-location and area-calculator paths read it instead of asking uiApp again.
        /// </summary>
        Document _doc;
        UIDocument _uidoc;

        /// <summary>
        /// Command key matched by the switch in StartProtected. Matching is exact and
        /// case-sensitive; a key with no case runs no handler, so Result stays Failed and the
        /// transaction rolls back.
        /// </summary>
        public string action;
        public string actionParam;
        /// <summary>
        /// Outer transaction opened by StartProtected and committed or rolled back there after the
        /// handler returns. PlaceSpace and PlaceRooms commit it and start it again under the same
        /// name whenever they switch the active view. Work done before such a switch is therefore
        /// already committed, and a later rollback does not undo it.
        /// </summary>
        Transaction _transaction;

        /// <summary>
        /// Static, so one value serves every instance. While false, the airflow and modify commands
        /// stop on a mixed-category selection, and their forms get the pick-categories button
        /// disabled.
        /// </summary>
        public static bool enableMultipleCategories;

        #endregion Fields

        #region Methods

        #region Protected

        /// <summary>
        /// Copies a room or space to points the user picks in a floor or area plan; bic limits the
        /// source to rooms or spaces, and null allows either. The source is the one preselected
        /// element when it passes CheckForValidElement; otherwise the user is prompted and picks
        /// one. Placement then repeats until Escape, which Revit reports as
        /// OperationCanceledException. If any copy was placed, the user decides whether to keep the
        /// copies, and that answer decides commit or rollback in StartProtected.
        /// </summary>
        Result CopyElement(BuiltInCategory? bic)
        {
            // Declared outside the try so the cancel handler can tell whether any copy was placed.
            var modified = false;
            try
            {
                var activeView = uiApp.ActiveUIDocument.ActiveView;
                if (activeView != null)
                {
                    // Only floor and area plans are accepted; a null view or any other type drops
                    // to the message at the end of the try.
                    if (activeView.ViewType == ViewType.FloorPlan || activeView.ViewType == ViewType.AreaPlan)
                    {
                        var doc = uiApp.ActiveUIDocument.Document;
                        // A second UIDocument over the same document; its Selection does the
                        // source picking, while point picking below goes through the active
                        // UIDocument.
                        var uidoc = new UIDocument(doc);
                        List<Element> elementsSelected = MelviVik.ElementUtils.SelectionUtils.GetSelectionElements(uiApp.ActiveUIDocument);
                        // Computed once and handed to every PlaceRoomSpaceCopy call in the
                        // placement loop.
                        List<Document> allDocuments = DocumentUtils.GetAllDocuments(doc);
                        Element elementContainer = null;
                        Reference reference = null;
                        // Starts true so that the pick loop runs unless exactly one valid element
                        // is preselected.
                        bool pickElement = true;
                        // Exactly one preselected element can serve as the source. With zero or
                        // several, the selection is cleared and a pick is forced. An invalid
                        // single element also forces a pick, after CheckForValidElement has shown
                        // its message.
                        if (elementsSelected.Count == 1)
                        {
                            foreach (Element e in elementsSelected)
                            {
                                if (e != null)
                                {
                                    if (CheckForValidElement(e, bic) == false)
                                    {
                                        pickElement = true;
                                    }
                                    else
                                    {
                                        pickElement = false;
                                        elementContainer = e;
                                    }
                                }
                                else
                                {
                                    pickElement = true;
                                }
                            }
                        }
                        else
                        {
                            MelviVik.ElementUtils.SelectionUtils.ClearSelection(uiApp.ActiveUIDocument);
                            pickElement = true;
                        }

                        var roomSpaceSelectionFilter = new RoomSpaceSelectionFilter();

                        // Repeats prompt and pick until a valid element is chosen. Example: with
                        // bic set to rooms, RoomSelectionFilter limits what can be picked, and
                        // CheckForValidElement still checks the result; a rejection shows its
                        // message and the loop returns to the prompt.
                        while (pickElement == true)
                        {
                            try
                            {
                                // The prompt text follows bic: the room or space wording when bic
                                // names that category, the general wording for null or any other
                                // category.
                                var inputMess = Localization.GetString("messageSelectReferenceElement");

                                if (bic.HasValue)
                                {
                                    if (bic.Value == BuiltInCategory.OST_Rooms) { inputMess = Localization.GetString("messageSelectReferenceElementRoom"); }
                                    else if (bic.Value == BuiltInCategory.OST_MEPSpaces) { inputMess = Localization.GetString("messageSelectReferenceElementSpace"); }

                                }
                                var result =
                                    System.Windows.Forms.MessageBox.Show(inputMess,
                                       ConfigAppDomain.GetComponentName(), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
                                // Declining the prompt returns Succeeded, so StartProtected
                                // commits; nothing has been placed at this point.
                                if (result != System.Windows.Forms.DialogResult.OK)
                                {
                                    return Result.Succeeded;
                                }
                                // The pick filter follows bic: rooms and spaces get their own
                                // filter, while null or any other category uses the combined
                                // room-and-space filter.
                                if (!bic.HasValue)
                                {
                                    reference = uidoc.Selection.PickObject(ObjectType.Element,
                                        roomSpaceSelectionFilter);
                                }
                                else
                                {
                                    switch (bic.Value)
                                    {
                                        case BuiltInCategory.OST_MEPSpaces:
                                            reference = uidoc.Selection.PickObject(ObjectType.Element,
                                                    new SpaceSelectionFilter()); break;

                                        case BuiltInCategory.OST_Rooms:
                                            reference = uidoc.Selection.PickObject(ObjectType.Element,
                                                    new RoomSelectionFilter()); break;

                                        default:
                                            reference = uidoc.Selection.PickObject(ObjectType.Element,
                                                roomSpaceSelectionFilter); break;
                                    }
                                }

                                // The picked element is checked with CheckForValidElement; only a
                                // passing element ends the loop, a failing one leads back to the
                                // prompt.
                                elementContainer = doc.GetElement(reference);
                                if (CheckForValidElement(elementContainer, bic) == true)
                                {
                                    break;
                                }
                            }
                            catch
                            {
                                // Any failure during the prompt or pick, Escape included, ends the
                                // command as Cancelled; nothing has been placed yet, so the
                                // rollback loses nothing.
                                return Result.Cancelled;
                            }
                        }

                        if (elementContainer != null)
                        {
                            // There is no exit condition: placement continues until PickPoint
                            // throws. Escape lands in the OperationCanceledException handler
                            // below; any other exception lands in the general handler and returns
                            // Cancelled.
                            while (true)
                            {
                                // ObjectSnapTypes.None turns snapping off, so the raw clicked
                                // point is used.
                                var pointRoomLocation = uiApp.ActiveUIDocument.Selection.PickPoint(ObjectSnapTypes.None);

                                if (pointRoomLocation != null)
                                {
                                    // PlaceRoomSpaceCopy receives the point, the source element,
                                    // the active document, uiApp and the gathered documents, and
                                    // reports success; only a true result marks the run as
                                    // modified.
                                    if (
                                        CommonFunctions.PlaceRoomSpaceCopy(
                                            pointRoomLocation, elementContainer, doc,
                                            uiApp, allDocuments))
                                    {
                                        if (modified == false)
                                        {
                                            modified = true;
                                        }
                                    }
                                }
                            }
                        }

                        return Result.Succeeded;
                    }
                }

                // Shown for a null view or any view that is not a floor or area plan.
                System.Windows.Forms.MessageBox.Show(Localization.GetString("messageNotFloorPlanView"),
                    ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return Result.Cancelled;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // Escape after at least one copy asks whether to apply changes: Yes returns
                // Succeeded and the copies are committed, No returns Cancelled and they are rolled
                // back. Escape with no copies simply cancels.
                if (modified == true)
                {
                    if (System.Windows.Forms.MessageBox.Show(Localization.GetString("messageApplyChanges"), ConfigAppDomain.GetComponentName(), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                    {
                        return Result.Succeeded;
                    }

                    return Result.Cancelled;
                }
                return Result.Cancelled;
            }
            catch
            {
                // Any other exception cancels without asking, so StartProtected rolls back copies
                // already placed in this run.
                return Result.Cancelled;
            }
        }
        /// <summary>
        /// Divides spaces through CommonFunctions.SpaceDivisionInvokation. Spaces come from the
        /// current selection, other element types being ignored, or from a prompted pick when
        /// nothing is selected. Spaces with no upper limit, or whose upper limit is their own
        /// level, are dropped; if none remain, the user is told and asked to pick again. The final
        /// confirmation decides commit or rollback.
        /// </summary>
        Result DivideSpace()
        {
            var doc = uiApp.ActiveUIDocument.Document;
            var uidoc = new UIDocument(doc);

            List<Element> selectedElements = SelectionUtils.GetSelectionElements(uiApp.ActiveUIDocument);

            var selectedSpacesCollection = new List<Space>();
            // Set when the selection is empty, which sends the loop below to the pick prompt. A
            // selection holding no spaces leaves it false with an empty list, which the
            // upper-limit check then turns into the no-upper-limit message and a pick.
            var illegalSelectedElement = false;
            if (selectedElements.Count > 0)
            {
                foreach (Element element in selectedElements)
                {
                    if (element is Space)
                    {
                        selectedSpacesCollection.Add(element as Space);
                    }
                }
            }
            else
            {
                illegalSelectedElement = true;
            }
            // Loops until at least one usable space remains; each pass either checks what was
            // gathered or asks the user to pick one more space.
            while (true)
            {
                if (illegalSelectedElement == true)
                {
                    Reference reference = null;

                    var spaceSelectionFilter = new SpaceSelectionFilter();

                    var confirmMessage = Localization.GetString("messageSelectSpace");
                    var result = System.Windows.Forms.MessageBox.Show(confirmMessage, ConfigAppDomain.GetComponentName()
                        , MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);

                    // Declining the pick prompt cancels the command.
                    if (result != System.Windows.Forms.DialogResult.OK)
                    {
                        return Result.Cancelled;
                    }
                    try
                    {
                        // The Revit selection is cleared before picking so the pick starts from an
                        // empty selection.
                        SelectionUtils.ClearSelection(uiApp.ActiveUIDocument);

                        reference = uiApp.ActiveUIDocument.Selection.PickObject(ObjectType.Element, spaceSelectionFilter);

                        Element pickedElement = doc.GetElement(reference);
                        // Only a non-null element leaves the prompt state; otherwise the next pass
                        // prompts again.
                        if (pickedElement != null)
                        {
                            selectedSpacesCollection.Add(pickedElement as Space);
                            illegalSelectedElement = false;
                        }
                    }

                    catch
                    {
                        // Escape or any other pick failure cancels the command.
                        return Result.Cancelled;
                    }
                }
                // Removing an item resets i to -1, so the loop increment restarts the scan at
                // index 0. Example: [A without upper limit, B, C limited by its own level] removes
                // A, rescans [B, C], keeps B, removes C and ends with [B].
                for (int i = 0; i < selectedSpacesCollection.Count; i++)
                {
                    // A space whose upper limit Id equals its own LevelId counts the same as one
                    // with no upper limit.
                    if (selectedSpacesCollection[i].UpperLimit == null || ((selectedSpacesCollection[i].UpperLimit != null)
                        && selectedSpacesCollection[i].UpperLimit.Id.IntegerValue == selectedSpacesCollection[i].LevelId.IntegerValue))
                    {
                        selectedSpacesCollection.RemoveAt(i);
                        i = -1;
                    }
                }
                if (selectedSpacesCollection.Count == 0)
                {
                    var confirmMessage = Localization.GetString("messageSpaceWithoutUpperLimit");
                    var result = System.Windows.Forms.MessageBox.Show(confirmMessage, ConfigAppDomain.GetComponentName()
                        , MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);

                    if (result != System.Windows.Forms.DialogResult.OK)
                    {
                        return Result.Cancelled;
                    }

                    // OK re-enters the pick branch on the next pass; Cancel ends the command.
                    illegalSelectedElement = true;
                }
                else { break; }
            }
            try
            {
                int insertedCount = 0;
                bool linkedFileFoundWithoutBoundaryElements = false;
                // SpaceDivisionInvokation reports success and fills insertedCount through the ref
                // argument. A false result cancels the command, and so does any exception thrown
                // from it.
                if (CommonFunctions.SpaceDivisionInvokation(doc,
                        selectedSpacesCollection, ref insertedCount, ref linkedFileFoundWithoutBoundaryElements))
                {
                    // The localized text gets the inserted count as argument 0 and the number of
                    // source spaces as argument 1. OK commits the division; Cancel rolls it back.
                    if (MessageBox.Show(string.Format(Localization.GetString("messageConfirDivisionOfSpace"), insertedCount.ToString(), selectedSpacesCollection.Count.ToString()), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                    {
                        return Result.Succeeded;
                    }

                    return Result.Cancelled;
                }

                return Result.Cancelled;
            }
            catch
            {
                return Result.Cancelled;
            }
        }
        /// <summary>
        /// Opens the parameter form for calculating specified exhaust airflow on spaces. The
        /// selection is narrowed in passes: keep only MEP spaces, select every existing space when
        /// nothing remains, keep only Space instances, and stop with a message if the selection is
        /// still empty. The last selected space seeds the default columns, and the form's final
        /// DialogResult decides the command result.
        /// </summary>
        Result CalculateSpecifiedExhaustAirflow()
        {
            // Unless multiple categories are enabled, a mixed selection stops here;
            // IsMultipleCategoriesSelected has already shown the message.
            if (enableMultipleCategories == false)
            {
                if (IsMultipleCategoriesSelected())
                {
                    return Result.Cancelled;
                }
            }

            List<Element> elementsSelected = SelectionUtils.GetSelectionElements(uiApp.ActiveUIDocument);

            // Pass one keeps only elements whose category is MEP spaces. Example: two rooms and
            // one space leave just the space selected; two rooms alone leave nothing selected,
            // which triggers pass two.
            if (uiApp != null && uiApp.ActiveUIDocument != null && CollectionUtils.IsNullOrEmptyIList(elementsSelected) == false)
            {
                var elementsFiltered = new List<Element>();

                foreach (var element in elementsSelected)
                {
                    if (element != null && element.Category != null)
                    {
                        if (element.Category.Id != null)
                        {
                            if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_MEPSpaces)
                            {
                                elementsFiltered.Add(element);
                            }
                        }
                    }
                }

                // Clearing and then reselecting the filtered elements makes the Revit selection
                // itself the hand-off to the next pass.
                SelectionUtils.ClearSelection(uiApp.ActiveUIDocument);

                if (elementsFiltered != null && elementsFiltered.Count > 0)
                {
                    SelectionUtils.SelectElements(uiApp.ActiveUIDocument, elementsFiltered);
                }
            }

            elementsSelected = SelectionUtils.GetSelectionElements(uiApp.ActiveUIDocument);

            // Pass two: with nothing selected, every existing space that ExtractExistingSpaces
            // returns from _doc is selected instead.
            if (uiApp != null && uiApp.ActiveUIDocument != null && CollectionUtils.IsNullOrEmptyIList(elementsSelected) == true)
            {
                var spaces = new List<Element>();

                // The returned list replaces the empty one passed in; a null return leaves the
                // selection cleared.
                spaces = SpatialElementUtils.ExtractExistingSpaces(_doc, spaces);

                SelectionUtils.ClearSelection(uiApp.ActiveUIDocument);

                if (spaces != null)
                {
                    SelectionUtils.SelectElements(uiApp.ActiveUIDocument, spaces);
                }
            }

            elementsSelected = SelectionUtils.GetSelectionElements(uiApp.ActiveUIDocument);

            // Pass three keeps only Space instances; if anything in it throws, the selection is
            // cleared and the empty check below stops the command.
            if (uiApp != null && uiApp.ActiveUIDocument != null && elementsSelected != null && elementsSelected.Count > 0)
            {
                try
                {
                    var elementsFiltered = new List<Element>();

                    foreach (var element in elementsSelected)
                    {
                        if (element != null && element is Space)
                        {
                            elementsFiltered.Add(element);
                        }
                    }

                    SelectionUtils.ClearSelection(uiApp.ActiveUIDocument);

                    if (elementsFiltered != null && elementsFiltered.Count > 0)
                    {
                        SelectionUtils.SelectElements(uiApp.ActiveUIDocument, elementsFiltered);
                    }
                }
                catch
                {
                    SelectionUtils.ClearSelection(uiApp.ActiveUIDocument);
                }
            }

            elementsSelected = SelectionUtils.GetSelectionElements(uiApp.ActiveUIDocument);
            // An empty selection after the three passes means there are no spaces to work on, so a
            // message is shown and the command cancels.
            if (uiApp != null&&uiApp.ActiveUIDocument!=null && CollectionUtils.IsNullOrEmptyIList(elementsSelected) == true)
            {
                MessageBox.Show(Localization.GetString("messageNoSpaces"), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return Result.Cancelled;
            }

            // The form is limited to the MEP spaces category.
            var categoryIds = new HashSet<int>();
            categoryIds.Add((int)BuiltInCategory.OST_MEPSpaces);

            var allColumns = new List<ElementExtentions.ParameterInfo>();
            Space space = null;
            // Each iteration overwrites space, so after the loop it holds the last selected
            // element cast to Space.
            foreach (var element in elementsSelected)
            {
                try
                {
                    space = element as Space;
                }
                catch
                {
                    space = null;
                }
            }
            if (space != null)
            {
                try
                {
                    // The false argument selects the exhaust variant of the default columns;
                    // CalculateSpecifiedSupplyAirflow passes true. If filling throws, the form
                    // receives null instead of a partial list.
                    GlobalParameters.GlobalParameters.FillDefaultParameters(allColumns, space, false);
                }
                catch
                {
                    allColumns = null;
                }
            }

            var form = new MODIFY2_TEST(allColumns);
            // The false argument likewise makes this controller the exhaust variant.
            var formController = new CalculateSupplyModify2CommonCommandsForAreas(false);

            // The parameter mapping is chosen by the document's display unit system.
            formController.parameterMappingData = GlobalParameters.GlobalParameters.GetParameterMappingData(uiApp.ActiveUIDocument.Document.DisplayUnitSystem);

            form.FormController = formController;
            form.CategoryIds = categoryIds;
            // The library path is derived from the unit system and the installed library location;
            // the ?. operator passes null when no installed component is known.
            form.BidLibraryLocation =LibraryUtilities.GetLibraryLocation(_doc.DisplayUnitSystem, LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent?.LibraryLocation));

            if (enableMultipleCategories == false)
            {
                form.DissablePickCategoriesButton(true);
            }

            form.Text = Localization.GetString("commandCalculateSpecifiedExhaustAirflow");
            form.elementBrowser.labelNumberOfRows.Text = Localization.GetString("lableNumberofEements", "Number of Elements:");

            // The first showing receives uiApp and the file holding the exhaust parameter
            // selection; the reopenings in the loop call the parameterless ShowDialog.
            form.ShowDialog(uiApp, RoomSpaceGlobalParameters.SpecifiedExaustAirflowSelectedParametersFile);

            // PickElement means the form closed so the user can pick in the model: PickOne runs,
            // the exit code is reset to OK and the form reopens. Any other exit code ends the
            // loop.
            while (true)
            {
                if (form.ExitCode == MelviVik.Global.FormExitCodes.PickElement)
                {
                    SelectionUtils.PickOne(uiApp.ActiveUIDocument);
                    form.ExitCode = MelviVik.Global.FormExitCodes.OK;
                    form.ShowDialog();
                }
                else
                {
                    break;
                }
            }

            // Only the DialogResult of the last showing counts: OK commits, anything else rolls
            // back.
            if (form.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                return Result.Succeeded;
            }
            return Result.Cancelled;
        }
        /// <summary>
        /// Supply-airflow twin of CalculateSpecifiedExhaustAirflow: the same selection passes and
        /// form loop, with true passed to FillDefaultParameters and to the controller, its own
        /// title and its own selected-parameters file.
        /// </summary>
        Result CalculateSpecifiedSupplyAirflow()
        {
            if (enableMultipleCategories == false)
            {
                if (IsMultipleCategoriesSelected())
                {
                    return Result.Cancelled;
                }
            }

            List<Element> elementsSelected = SelectionUtils.GetSelectionElements(uiApp.ActiveUIDocument);

            // Pass one: only MEP spaces stay selected; when none match, the selection is left
            // empty.
            if (uiApp != null && uiApp.ActiveUIDocument != null && CollectionUtils.IsNullOrEmptyIList(elementsSelected) == false)
            {
                var elementsFiltered = new List<Element>();

                foreach (var element in elementsSelected)
                {
                    if (element != null && element.Category != null)
                    {
                        if (element.Category.Id != null)
                        {
                            if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_MEPSpaces)
                            {
                                elementsFiltered.Add(element);
                            }
                        }
                    }
                }

                SelectionUtils.ClearSelection(uiApp.ActiveUIDocument);

                if (elementsFiltered != null && elementsFiltered.Count > 0)
                {
                    SelectionUtils.SelectElements(uiApp.ActiveUIDocument, elementsFiltered);
                }
            }

            elementsSelected = SelectionUtils.GetSelectionElements(uiApp.ActiveUIDocument);

            // Pass two selects every existing space from _doc when the selection is empty.
            if (uiApp != null && uiApp.ActiveUIDocument != null && CollectionUtils.IsNullOrEmptyIList(elementsSelected) == true)
            {
                var spaces = new List<Element>();

                spaces = SpatialElementUtils.ExtractExistingSpaces(_doc, spaces);

                SelectionUtils.ClearSelection(uiApp.ActiveUIDocument);

                if (spaces != null)
                {
                    SelectionUtils.SelectElements(uiApp.ActiveUIDocument, spaces);
                }
            }

            elementsSelected = SelectionUtils.GetSelectionElements(uiApp.ActiveUIDocument);

            // Pass three keeps only Space instances; an exception clears the selection instead.
            if (uiApp != null && uiApp.ActiveUIDocument != null && CollectionUtils.IsNullOrEmptyIList(elementsSelected) == false)
            {
                try
                {
                    var elementsFiltered = new List<Element>();

                    foreach (var element in elementsSelected)
                    {
                        if (element != null && element is Space)
                        {
                            elementsFiltered.Add(element);
                        }
                    }

                    SelectionUtils.ClearSelection(uiApp.ActiveUIDocument);

                    if (elementsFiltered != null && elementsFiltered.Count > 0)
                    {
                        SelectionUtils.SelectElements(uiApp.ActiveUIDocument, elementsFiltered);
                    }
                }
                catch
                {
                    SelectionUtils.ClearSelection(uiApp.ActiveUIDocument);
                }
            }

            elementsSelected = SelectionUtils.GetSelectionElements(uiApp.ActiveUIDocument);
            // No spaces after the three passes ends the command with a message.
            if (uiApp != null && uiApp.ActiveUIDocument != null && CollectionUtils.IsNullOrEmptyIList(elementsSelected) == true)
            {
                MessageBox.Show(Localization.GetString("messageNoSpaces"), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return Result.Cancelled;
            }

            var allColumns = new List<ElementExtentions.ParameterInfo>();
            Space space = null;
            // space ends as the last selected element cast to Space.
            foreach (var element in elementsSelected)
            {
                try
                {
                    space = element as Space;
                }
                catch
                {
                    space = null;
                }
            }
            if (space != null)
            {
                try
                {
                    // true selects the supply variant of the default columns; a failure hands the
                    // form null.
                    GlobalParameters.GlobalParameters.FillDefaultParameters(allColumns, space, true);
                }
                catch
                {
                    allColumns = null;
                }
            }

            var categoryIds = new HashSet<int>();
            categoryIds.Add((int)BuiltInCategory.OST_MEPSpaces);

            var form = new MODIFY2_TEST(allColumns);
            // true makes this controller the supply variant.
            var formController = new CalculateSupplyModify2CommonCommandsForAreas(true);

            formController.parameterMappingData = GlobalParameters.GlobalParameters.GetParameterMappingData(uiApp.ActiveUIDocument.Document.DisplayUnitSystem);

            form.FormController = formController;
            form.CategoryIds = categoryIds;
            form.BidLibraryLocation = LibraryUtilities.GetLibraryLocation(_doc.DisplayUnitSystem, LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent?.LibraryLocation));

            if (enableMultipleCategories == false)
            {
                form.DissablePickCategoriesButton(true);
            }

            form.Text = Localization.GetString("commandCalculateSpecifiedSupplyAirflow");
            form.elementBrowser.labelNumberOfRows.Text = Localization.GetString("lableNumberofEements", "Number of Elements:");

            // Uses the supply selected-parameters file for the first showing.
            form.ShowDialog(uiApp, RoomSpaceGlobalParameters.SpecifiedSupplyAirflowSelectedParametersFile);

            // Reopens the form after each model pick until it closes with another exit code.
            while (true)
            {
                if (form.ExitCode == MelviVik.Global.FormExitCodes.PickElement)
                {
                    SelectionUtils.PickOne(uiApp.ActiveUIDocument);
                    form.ExitCode = MelviVik.Global.FormExitCodes.OK;
                    form.ShowDialog();
                }
                else
                {
                    break;
                }
            }

            if (form.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                return Result.Succeeded;
            }
            return Result.Cancelled;
        }

        /// <summary>
        /// Places spaces for the document's rooms automatically. The data-file route, which reads
        /// space types and places through InsertSpacesDataReaderForm, runs only when the region is
        /// supported, invokeConfigurationAtEnd is true and the rooms dictionary has entries.
        /// Otherwise, and also when the data table has no HVAC id column, placement is delegated to
        /// PlaceSpaceByProject.
        /// </summary>
        Result AutomaticalyPlaceSpace()
        {
            var doc = uiApp.ActiveUIDocument.Document;
            var uidoc = new UIDocument(doc);
            if (uidoc != null)
            {
                // Defaults to true and is overridden only when the document already has spaces and
                // settings load, becoming the inverse of SpaceFromProject. Example: existing
                // spaces with SpaceFromProject true give false and skip the data file; a document
                // without spaces keeps true whatever the settings say.
                var invokeConfigurationAtEnd = true;
                var existingSpaces = ElementUtils.CollectorUtils.GetElementsFromDocument<Space>(uiApp.ActiveUIDocument.Document, typeof(SpatialElement));
                if (existingSpaces != null && existingSpaces.Count > 0)
                {
                    var settingsToLoad = CommonFunctions.GetDataLoadConfigurationSettings();
                    if (settingsToLoad != null)
                    {
                        invokeConfigurationAtEnd = !settingsToLoad.SpaceFromProject;
                    }
                }

                // Document information is collected once and passed to PlaceSpaceByProject on
                // either fallback.
                var allDocumentsInfoCollection = SpatialElementPlacementManager.GetAllDocumentsInformation(uiApp.ActiveUIDocument.Document);
                var roomsDictionary = new Dictionary<string, List<Room>>();

                var parametersMappingData = GlobalParameters.GlobalParameters.GetParameterMappingData(uiApp.ActiveUIDocument.Document.DisplayUnitSystem);
                // ExtractExistingRooms fills roomsDictionary, keyed by string, from the active
                // document using the parameter mapping; an empty dictionary routes to
                // PlaceSpaceByProject.
                Forms.CommonFunctions.ExtractExistingRooms(uiApp.ActiveUIDocument.Document, roomsDictionary, true, parametersMappingData);

                if (GlobalParameters.GlobalParameters.CheckIfCurrentRegionIsSupported() && invokeConfigurationAtEnd == true &&
                    roomsDictionary != null && roomsDictionary.Count > 0)
                {
                    var initialDirectory = string.Empty;
                    var initialFile = string.Empty;
                    // Locates the default space-types data file for the unit system; a false
                    // result cancels the command rather than falling back.
                    if (CommonFunctions.GetInitialDirectoryAndFile(
                        uiApp.ActiveUIDocument.Document.DisplayUnitSystem
                        , "Space_Types.PN_14.pg_mechanical_loads.OST_MEPSpaces.txt", "Space_Types", "Space Types",
                        ref initialDirectory, ref initialFile, true))
                    {
                        var insertSpacesForm = new InsertSpacesDataReaderForm(uiApp, ConfigAppDomain.GetComponentName(), initialDirectory, initialFile, Localization.GetString("commandSpacePlacementConfiguration"), "SpacePlacementConfiguration.xml", true, true);

                        // The shared-parameter group name falls back to the component display name
                        // when the configured name is empty.
                        var tempCompanyName = ConfigAppDomain.GetComponentName();
                        if (string.IsNullOrEmpty(tempCompanyName))
                        {
                            tempCompanyName = CurrentComponent.Component.DisplayName;
                        }
                        insertSpacesForm.parameterMappingData = parametersMappingData;
                        insertSpacesForm.SharedParametersGroupName = tempCompanyName;
                        insertSpacesForm.DisableButtons = true;
                        // The data table has to be filled from the initial file before its columns
                        // are checked below.
                        insertSpacesForm.InvokeDataTableInitializationForInitialFileInDataReader();

                        // The HVAC id column name defaults to the global parameter name but
                        // follows the mapping when the mapping has an entry for that tooltip name.
                        string hvacParameterName = RoomSpaceGlobalParameters.parameterName_HVACId;
                        if (parametersMappingData != null && parametersMappingData.ContainsByToolTipName(RoomSpaceGlobalParameters.parameterName_HVACId) == true)
                        {
                            hvacParameterName = parametersMappingData.GetParameterMapedDataByToolTipName(RoomSpaceGlobalParameters.parameterName_HVACId).Name;
                        }
                        // Without that column in the data table, placement falls back to
                        // PlaceSpaceByProject.
                        if (insertSpacesForm.dataReader.dataTable.Columns.Contains(hvacParameterName) == false)
                        {
                            return PlaceSpaceByProject(allDocumentsInfoCollection);
                        }

                        // confirmInsertion, set by the form, decides whether the command succeeds
                        // and the inserted spaces are committed.
                        insertSpacesForm.AutomaticalyPlaceSpaces(true);

                        if (insertSpacesForm.confirmInsertion)
                        {
                            return Result.Succeeded;
                        }
                        return Result.Cancelled;
                    }
                    return Result.Cancelled;
                }

                return PlaceSpaceByProject(allDocumentsInfoCollection);
            }

            return Result.Cancelled;
        }

        /// <summary>
        /// Method for automatically space placement.It will place spaces only with exising info of Lined Property
        /// and Room Properties
        /// </summary>
        /// <returns></returns>
        Result PlaceSpaceByProject(List<ElementExtentions.DocumentInfo> allDocumentInformationData)
        {
            // Running count of placed spaces, replaced by the return value of each
            // PlaceSpaceForRoom call.
            var insertedSpaces = 0;
            var selectedRoomsCollection = ElementUtils.CollectorUtils.GetElementsFromDocument<Room>(uiApp.ActiveUIDocument.Document, typeof(SpatialElement), true);

            var messageLinked = false;

            // With no rooms in the document the method only shows a message and cancels.
            if (selectedRoomsCollection != null && selectedRoomsCollection.Count > 0)
            {
                var roomBindingNotCompleteMessage = false;

                // Linked documents are read only to learn whether any exist; that flag enables the
                // room-bounding check in the loop, and the list itself is cleared at once.
                var linkedDocuments = DocumentUtils.GetLinkedDocuments(uiApp.ActiveUIDocument.Document);
                if (linkedDocuments != null && linkedDocuments.Count > 0)
                {
                    messageLinked = true;
                    linkedDocuments.Clear();
                }

                // Placement uses the document information computed here from _doc, while the
                // room-bounding check uses the allDocumentInformationData argument.
                List<ElementExtentions.DocumentInfo> allDocumentInformationCollection = ElementExtentions.DocumentInfo.GetAllDocumentsInformation(_doc);
                // The active view's phase is read once; rooms in a differently named phase are
                // skipped below.
                var activePhase = ElementUtils.PhaseUtils.GetPhase(uiApp.ActiveUIDocument.ActiveView);

                Logger.Init(false, false, false);

                // The progress display is sized to the room count; WasTerminatedByUser is polled
                // at the start of each room.
                ProgressUtilities.ShowProgressWithInit(Localization.GetString("messageProceedingData"), selectedRoomsCollection.Count, true, true);

                var i = 0;
                foreach (Element selectedElement in selectedRoomsCollection)
                {
                    ProgressUtilities.IncrementProgressCounter();

                    i++;
                    // A user stop hides the progress and returns Cancelled, so StartProtected
                    // rolls back the spaces placed so far.
                    if (ProgressUtilities.WasTerminatedByUser())
                    {
                        ProgressUtilities.HideCancel();
                        ProgressUtilities.Hide();
                        return Result.Cancelled;
                    }
                    if (selectedElement != null)
                    {
                        var selectedRoom = selectedElement as Room;
                        if (selectedRoom != null)
                        {
                            // i has already been incremented, so it is 1-based here: the third
                            // room out of ten formats as 3 and 10, with the room's integer id as
                            // the third argument.
                            ProgressUtilities.SetStatus(string.Format(Localization.GetString("messagePlacingSpaceForRoom"), i, selectedRoomsCollection.Count, selectedRoom.Id.IntegerValue));

                            // Once one room reports incomplete bounding, the flag stays true and
                            // the check is skipped for the remaining rooms.
                            if (messageLinked && roomBindingNotCompleteMessage == false)
                            {
                                roomBindingNotCompleteMessage = CommonFunctions.CheckIfRoomBoundingForElementIsSet(allDocumentInformationData,
                                    roomBindingNotCompleteMessage, selectedRoom);
                            }

                            var elementPhase = ElementUtils.PhaseUtils.GetPhase(selectedRoom);

                            // Phases are compared by name and only when both are known; a room or
                            // view without a phase is not filtered.
                            if (activePhase != null && elementPhase != null)
                            {
                                if (elementPhase.Name != activePhase.Name) { continue; }
                            }

                            // PlaceSpaceForRoom receives the current count and returns the updated
                            // one.
                            insertedSpaces = Forms.CommonFunctions.PlaceSpaceForRoom(uiApp, insertedSpaces, selectedRoom, allDocumentInformationCollection);
                        }
                    }
                }
                ProgressUtilities.HideCancel();
                ProgressUtilities.Hide();
                // Logger output collected during placement is shown before the summary, then the
                // logger is disposed.
                Logger.Show(true);
                Logger.Dispose();

                // The summary's arguments are the number of rooms examined, skipped ones included,
                // and the number of spaces placed; OK commits, Cancel rolls back.
                var message = string.Format(Localization.GetString("messageInsertedSpacesBySelectedRooms"),
                    selectedRoomsCollection.Count.ToString(), insertedSpaces.ToString());

                if (roomBindingNotCompleteMessage)
                {
                    message += "\n" + Localization.GetString("messagePleaseCheckYourLinkedDocumentProperties");
                }

                if (System.Windows.Forms.MessageBox.Show(message, ConfigAppDomain.GetComponentName(), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == System.Windows.Forms.DialogResult.OK)
                {
                    return Result.Succeeded;
                }

                return Result.Cancelled;
            }

            // Uses the component display name as caption, unlike the other messages here.
            MessageBox.Show(Localization.GetString("messageNoRooms"), CurrentComponent.Component.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

            return Result.Cancelled;
        }

        /// <summary>
        /// Method to configure data loaded.
        /// </summary>
        /// <returns></returns>
        Result DataLoadConfiguration()
        {
            // The settings form receives uiApp before it is shown. OK returns Succeeded so the
            // outer transaction commits; any other result rolls it back.
            var _dataLoadConfigurationForm = new LoadSettingsForm();
            _dataLoadConfigurationForm.uiApp = uiApp;
            var result = _dataLoadConfigurationForm.ShowDialog();

            if (result == DialogResult.OK) { return Result.Succeeded; }

            return Result.Cancelled;
        }

        /// <summary>
        /// Place spaces for selected rooms.
        /// </summary>
        /// <returns></returns>
        Result PlaceSpaceBySelectedRoom()
        {
            // The parameter mapping is read first because both ExtractRoomsWithHvacId and the
            // data-file form use it.
            var parametersMappingData = GlobalParameters.GlobalParameters.GetParameterMappingData(uiApp.ActiveUIDocument.Document.DisplayUnitSystem);
            var doc = uiApp.ActiveUIDocument.Document;
            var uidoc = new UIDocument(doc);
            if (uidoc != null)
            {
                var selectedRoomsCollection = new List<Element>();
                // Repeats until at least one room is collected. An empty Revit selection leads to
                // a prompt and a single room pick; a non-empty selection contributes its rooms
                // without any message.
                while (true)
                {
                    if (uidoc.Selection != null && uidoc.Selection.GetElementIds().Count == 0)
                    {
                        var confirmMessage = Localization.GetString("messagePleaseSelectRoom");
                        var result = System.Windows.Forms.MessageBox.Show(confirmMessage, ConfigAppDomain.GetComponentName()
                            , MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);

                        if (result != System.Windows.Forms.DialogResult.OK)
                        {
                            return Result.Cancelled;
                        }

                        while (true)
                        {
                            try
                            {
                                // No selection filter is used here, so CheckIfElementIsRoom
                                // rejects non-rooms with a message and the pick repeats.
                                Reference reference = uidoc.Selection.PickObject(ObjectType.Element);

                                Element roomElement = doc.GetElement(reference);
                                if (CheckIfElementIsRoom(roomElement) == false)
                                {
                                    continue;
                                }
                                // The picked room is added to the Revit selection as well as to
                                // the list; it is the only room taken on this path.
                                SelectionUtils.SelectElement(uidoc, roomElement, true);
                                selectedRoomsCollection.Add(roomElement);
                            }
                            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                            {
                                // Escape ends the command as Cancelled.
                                return Result.Cancelled;
                            }
                            catch
                            {
                                // Any other pick failure shows the room prompt again and retries.
                                MessageBox.Show(Localization.GetString("messagePleaseSelectRoom"), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                continue;
                            }

                            break;
                        }
                    }
                    else
                    {
                        var elementsSelected = SelectionUtils.GetSelectionElements(uidoc);
                        foreach (var elementSelected in elementsSelected)
                        {
                            // Non-room elements in the selection are skipped without a message.
                            if (CheckIfElementIsRoom(elementSelected, false))
                            {
                                selectedRoomsCollection.Add(elementSelected);
                            }
                        }
                    }

                    // With nothing usable, the selection is cleared so the next pass takes the
                    // prompt branch. Example: a selection of one wall yields no room, the
                    // selection is cleared and the user is asked to pick a room.
                    if (selectedRoomsCollection == null || selectedRoomsCollection.Count == 0)
                    {
                        SelectionUtils.ClearSelection(uidoc);
                    }
                    else
                    {
                        break;
                    }
                }

                // The collected rooms become the Revit selection before placement.
                SelectionUtils.SelectElements(uidoc, selectedRoomsCollection, true);

                // Same rule as AutomaticalyPlaceSpace: true unless spaces already exist and the
                // settings take spaces from project data.
                var invokeConfigurationAtEnd = true;
                var existingSpaces = ElementUtils.CollectorUtils.GetElementsFromDocument<Space>(uiApp.ActiveUIDocument.Document, typeof(SpatialElement));
                if (existingSpaces != null && existingSpaces.Count > 0)
                {
                    var settingsToLoad = CommonFunctions.GetDataLoadConfigurationSettings();
                    if (settingsToLoad != null)
                    {
                        invokeConfigurationAtEnd = !settingsToLoad.SpaceFromProject;
                    }
                }

                var roomsDictionary = new Dictionary<string, List<Room>>();
                // Only the selected rooms go into the dictionary; an empty dictionary takes the
                // project-data route.
                Forms.CommonFunctions.ExtractRoomsWithHvacId(ref roomsDictionary, selectedRoomsCollection, parametersMappingData, true);

                if (GlobalParameters.GlobalParameters.CheckIfCurrentRegionIsSupported() && invokeConfigurationAtEnd == true &&
                    roomsDictionary != null && roomsDictionary.Count > 0)
                {
                    var initialDirectory = string.Empty;
                    var initialFile = string.Empty;
                    if (CommonFunctions.GetInitialDirectoryAndFile(
                        uiApp.ActiveUIDocument.Document.DisplayUnitSystem
                        , "Space_Types.PN_14.pg_mechanical_loads.OST_MEPSpaces.txt", "Space_Types", "Space Types",
                        ref initialDirectory, ref initialFile, true))
                    {
                        var form = new InsertSpacesDataReaderForm(uiApp, Localization.GetString("commandPlaceSpace"), initialDirectory, initialFile, Localization.GetString("commandSpacePlacementConfiguration"), "SpacePlacementConfiguration.xml", true, true);
                        form.DisableButtons = true;
                        form.parameterMappingData = parametersMappingData;
                        var tempCompanyName = ConfigAppDomain.GetComponentName();
                        if (string.IsNullOrEmpty(tempCompanyName))
                        {
                            tempCompanyName = CurrentComponent.Component.DisplayName;
                        }
                        form.SharedParametersGroupName = tempCompanyName;
                        form.InvokeDataTableInitializationForInitialFileInDataReader();

                        string hvacParameterName = RoomSpaceGlobalParameters.parameterName_HVACId;
                        if (parametersMappingData != null && parametersMappingData.ContainsByToolTipName(RoomSpaceGlobalParameters.parameterName_HVACId) == true)
                        {
                            hvacParameterName = parametersMappingData.GetParameterMapedDataByToolTipName(RoomSpaceGlobalParameters.parameterName_HVACId).Name;
                        }
                        // Without the HVAC id column, the selected rooms are placed from project
                        // data instead.
                        if (form.dataReader.dataTable.Columns.Contains(hvacParameterName) == false)
                        {
                            return PlaceSpaceFromProject(selectedRoomsCollection);
                        }
                        var linkedFileFoundWithoutBoundaryElements = false;
                        // The reported total adds the spaces InsertSpacesBySelectedRooms placed
                        // and the form's InsertedSpacesWithoutHvac count.
                        var insertedSpacesCount = form.InsertSpacesBySelectedRooms(ref linkedFileFoundWithoutBoundaryElements) + form.InsertedSpacesWithoutHvac;

                        var message = string.Format(Localization.GetString("messageInsertedSpacesBySelectedRooms"), selectedRoomsCollection.Count.ToString(), insertedSpacesCount.ToString());

                        // When the form reports a linked file without boundary elements, a hint to
                        // check linked document properties is appended.
                        if (linkedFileFoundWithoutBoundaryElements)
                        {
                            message += "\n" + Localization.GetString("messagePleaseCheckYourLinkedDocumentProperties");
                        }

                        if (System.Windows.Forms.MessageBox.Show(message, ConfigAppDomain.GetComponentName(), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == System.Windows.Forms.DialogResult.OK)
                        {
                            return Result.Succeeded;
                        }

                        return Result.Cancelled;
                    }
                    return Result.Cancelled;
                }

                return PlaceSpaceFromProject(selectedRoomsCollection);
            }
            return Result.Cancelled;
        }

        /// <summary>
        /// Method for automatically space placement.It will place spaces only with exising info of Lined Property
        /// and Room Properties
        /// </summary>
        /// <returns></returns>
        Result PlaceSpaceFromProject(List<Element> selectedRoomsCollection)
        {
            // Places spaces for the given rooms from project data, without a progress counter,
            // cancellation or phase filter; only the Logger and the final summary are shown.
            Logger.Init(false, false, false);
            var insertedSpaces = 0;
            // The same document information serves both the room-bounding check and placement.
            var allDocumentInformationCollection = ElementExtentions.DocumentInfo.GetAllDocumentsInformation(_doc);
            var roomBindingNotCompleteMessage = false;
            var messageLinked = false;
            // Only whether any linked document exists matters: any link enables the room-bounding
            // check.
            var linkedDocuments = DocumentUtils.GetLinkedDocuments(_doc);
            if (linkedDocuments != null && linkedDocuments.Count > 0)
            {
                messageLinked = true;
                linkedDocuments.Clear();
            }
            foreach (Element selectedElement in selectedRoomsCollection)
            {
                // Null entries and non-room elements are skipped, yet they still count in the
                // summary's room total.
                if (selectedElement != null)
                {
                    var selectedRoom = selectedElement as Room;
                    if (selectedRoom != null)
                    {
                        if (messageLinked && roomBindingNotCompleteMessage == false)
                        {
                            roomBindingNotCompleteMessage = CommonFunctions.CheckIfRoomBoundingForElementIsSet(allDocumentInformationCollection,
                                roomBindingNotCompleteMessage, selectedRoom);
                        }

                        insertedSpaces = Forms.CommonFunctions.PlaceSpaceForRoom(uiApp, insertedSpaces, selectedRoom, allDocumentInformationCollection);
                    }
                }
            }

            ProgressUtilities.HideCancel();
            ProgressUtilities.Hide();
            Logger.Show(true);
            Logger.Dispose();

            // OK on the summary commits the placed spaces; Cancel rolls them back.
            var message = string.Format(Localization.GetString("messageInsertedSpacesBySelectedRooms"),
                selectedRoomsCollection.Count.ToString(), insertedSpaces.ToString());

            if (roomBindingNotCompleteMessage)
            {
                message += "\n" + Localization.GetString("messagePleaseCheckYourLinkedDocumentProperties");
            }

            if (System.Windows.Forms.MessageBox.Show(message, ConfigAppDomain.GetComponentName(), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == System.Windows.Forms.DialogResult.OK)
            {
                return Result.Succeeded;
            }

            return Result.Cancelled;
        }

        /// <summary>
        /// Check if element is room.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="showMessage"></param>
        /// <returns></returns>
        bool CheckIfElementIsRoom(Element element, bool showMessage = true)
        {
            // Null elements and elements without a category fail without a message; a category
            // other than rooms fails with a message unless showMessage is false.
            if (element == null) { return false; }
            if (element != null && element.Category == null) { return false; }
            if (element != null && element.Category != null && element.Category.Id.IntegerValue != (int)BuiltInCategory.OST_Rooms)
            {
                if (showMessage)
                {
                    MessageBox.Show(Localization.GetString("messagePleaseSelectOnlyRoom"), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Revit does not allow the active view to change while a transaction is open, so the outer
        /// transaction is committed first. It is started again once it is no longer open, committed
        /// or rolled back.
        /// </summary>
        void SetViewForSpaceInsertion(Level insertionLevel)
        {
            if (_transaction.GetStatus() == TransactionStatus.Started)
            {
                _transaction.Commit();
            }

            try
            {
                View viewByLevelAndElevation = GetViewByLevelNameAndElevation(_doc, insertionLevel);
                uiApp.ActiveUIDocument.ActiveView = viewByLevelAndElevation;
            }
            catch
            {
            }

            if (_transaction.GetStatus() != TransactionStatus.Started)
            {
                _transaction.Start(CurrentPackage.Package.DisplayName);
            }
        }

        /// <summary>
        /// Copies parameters from a source room or space to one target after another through
        /// SpatialElementUtils.MatchSpaceRoomParameters. The source is a single valid preselected
        /// element or a prompted pick; targets are then picked repeatedly until Escape or another
        /// exception ends the loop, after which the user decides whether to keep the changes. bic
        /// restricts source and targets to rooms or spaces; null allows both.
        /// </summary>
        Result MatchProperties(BuiltInCategory? bic = null)
        {
            // Read by the catch to decide whether to ask about keeping changes.
            var modified = false;
            try
            {
                var doc = uiApp.ActiveUIDocument.Document;
                var uidoc = new UIDocument(doc);

                Element selectedElementStart = null;
                Element selectedElementToMatch = null;
                Reference reference = null;

                var selectedElements = SelectionUtils.GetSelectionElements(uiApp.ActiveUIDocument);

                var pickElement = true;
                // Only a single valid preselected element skips the source pick; zero or several
                // leave pickElement true, and the selection is not cleared here.
                if (selectedElements.Count == 1)
                {
                    foreach (var e in selectedElements)
                    {
                        if (e != null)
                        {
                            if (CheckForValidElement(e, bic) == false)
                            {
                                pickElement = true;
                            }
                            else
                            {
                                selectedElementStart = e;
                                pickElement = false;
                            }
                        }
                        else
                        {
                            pickElement = true;
                        }
                    }
                }

                var roomSpaceSelectionFilter = new RoomSpaceSelectionFilter();

                // The outer loop repeats only after an invalid source pick; every other path
                // returns or stays in the inner target loop.
                while (true)
                {
                    if (pickElement == true)
                    {
                        var inputMess = Localization.GetString("messageSelectReferenceElement");

                        if (bic.HasValue)
                        {
                            if (bic.Value == BuiltInCategory.OST_Rooms) { inputMess = Localization.GetString("messageSelectReferenceElementRoom"); }
                            else if (bic.Value == BuiltInCategory.OST_MEPSpaces) { inputMess = Localization.GetString("messageSelectReferenceElementSpace"); }

                        }
                        DialogResult resStartPick = System.Windows.Forms.MessageBox.Show(inputMess,
                           ConfigAppDomain.GetComponentName(), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);

                        // Declining the source prompt returns Succeeded with nothing changed.
                        if (resStartPick != System.Windows.Forms.DialogResult.OK)
                        {
                            return Result.Succeeded;
                        }

                        if (!bic.HasValue)
                        {
                            reference = uidoc.Selection.PickObject(ObjectType.Element,
                                roomSpaceSelectionFilter);
                        }
                        else
                        {
                            switch (bic.Value)
                            {
                                case BuiltInCategory.OST_MEPSpaces:
                                    reference = uidoc.Selection.PickObject(ObjectType.Element,
                                            new SpaceSelectionFilter()); break;

                                case BuiltInCategory.OST_Rooms:
                                    reference = uidoc.Selection.PickObject(ObjectType.Element,
                                            new RoomSelectionFilter()); break;

                                default:
                                    reference = uidoc.Selection.PickObject(ObjectType.Element,
                                        roomSpaceSelectionFilter); break;
                            }
                        }
                        selectedElementStart = doc.GetElement(reference);

                        // An invalid source shows CheckForValidElement's message and prompts
                        // again.
                        if (CheckForValidElement(selectedElementStart, bic) != true)
                        {
                            continue;
                        }
                    }

                    DialogResult res = System.Windows.Forms.MessageBox.Show(Localization.GetString("messageSelectElementObjectToChange"),
                        ConfigAppDomain.GetComponentName(), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);

                    // Declining the target prompt cancels; nothing has been matched yet.
                    if (res != System.Windows.Forms.DialogResult.OK)
                    {
                        return Result.Cancelled;
                    }

                    // Picks targets until something throws; Escape raises
                    // OperationCanceledException, which the general catch below handles.
                    while (true)
                    {
                        // Targets use the combined room-and-space filter whatever bic is, so the
                        // bic rule is enforced by CheckForValidElement. Example: with bic rooms
                        // and a space as target, the only-room message appears and the next pick
                        // follows without matching.
                        reference = uidoc.Selection.PickObject(ObjectType.Element, roomSpaceSelectionFilter);
                        selectedElementToMatch = doc.GetElement(reference);

                        if (CheckForValidElement(selectedElementToMatch, bic) == true)
                        {
                            if (selectedElementToMatch != null && selectedElementStart != null)
                            {
                                // Room to space or space to room asks for confirmation: OK picks
                                // another target, Cancel ends the command as Succeeded and keeps
                                // earlier matches.
                                if (selectedElementToMatch.Category.Id.IntegerValue != selectedElementStart.Category.Id.IntegerValue)
                                {
                                    var resPickConfirmation = System.Windows.Forms.MessageBox.Show(
                                       string.Format(Localization.GetString("messageNotSameCategory")
                                       , selectedElementStart.Category.Name, selectedElementToMatch.Category.Name)
                                       , ConfigAppDomain.GetComponentName(), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);

                                    if (resPickConfirmation == System.Windows.Forms.DialogResult.OK)
                                    {
                                        continue;
                                    }

                                    return Result.Succeeded;
                                }
                            }

                            if (selectedElementToMatch != null && selectedElementStart != null)
                            {
                                // Each accepted target is matched from the same source and marks
                                // the run as modified.
                                SpatialElementUtils.MatchSpaceRoomParameters(selectedElementStart, selectedElementToMatch);
                                modified = true;
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any exception, Escape included, arrives here: with matches made, Yes commits
                // them and No rolls them back; without matches the command is cancelled.
                if (modified == true)
                {
                    if (System.Windows.Forms.MessageBox.Show(Localization.GetString("messageApplyChanges"), ConfigAppDomain.GetComponentName(), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                    {
                        return Result.Succeeded;
                    }

                    return Result.Cancelled;
                }

                return Result.Cancelled;
            }
        }
        /// <summary>
        /// Accepts only rooms or MEP spaces, and when bic is set only that exact category; every
        /// rejection except a null or category-less element shows a message. Example: bic null
        /// accepts any room or space; bic spaces with a room passes the first test, fails the
        /// second and shows the only-space message.
        /// </summary>
        bool CheckForValidElement(Element element, BuiltInCategory? bic)
        {
            if (element == null)
            {
                return false;
            }
            if (element != null && element.Category == null)
            {
                return false;
            }
            if (element != null && element.Category != null)
            {
                // Outside rooms and spaces, the message defaults to the room-or-space text and
                // becomes the specific text when bic names spaces or rooms.
                if (element.Category.Id.IntegerValue != (int)BuiltInCategory.OST_Rooms && element.Category.Id.IntegerValue != (int)BuiltInCategory.OST_MEPSpaces)
                {
                    var mes = Localization.GetString("messagePleaseSelectOnlyRoomSpace");
                    if (bic.HasValue && element.Category.Id.IntegerValue != (int)bic.Value)
                    {
                        if (bic.HasValue)
                        {
                            switch (bic.Value)
                            {
                                case BuiltInCategory.OST_MEPSpaces: mes = Localization.GetString("messagePleaseSelectOnlySpace"); break;
                                case BuiltInCategory.OST_Rooms: mes = Localization.GetString("messagePleaseSelectOnlyRoom"); break;
                                default: mes = Localization.GetString("messagePleaseSelectOnlyRoomSpace"); break;
                            }
                        }
                    }
                    MessageBox.Show(mes, ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }
                // Second test: with bic set, the category must equal it exactly.
                if (bic.HasValue)
                {
                    if (element.Category.Id.IntegerValue != (int)bic.Value)
                    {
                        var mes = "";
                        if (bic.HasValue)
                        {
                            switch (bic.Value)
                            {
                                case BuiltInCategory.OST_MEPSpaces: mes = Localization.GetString("messagePleaseSelectOnlySpace"); break;
                                case BuiltInCategory.OST_Rooms: mes = Localization.GetString("messagePleaseSelectOnlyRoom"); break;
                            }
                        }
                        MessageBox.Show(mes
                            , ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// Opens the placement configuration form for spaces with the file name
        /// SpacePlacementConfiguration.xml, the same name passed to InsertSpacesDataReaderForm. The
        /// level-view checkbox and the limit-by-element button are hidden, as are grid rows 0, 1,
        /// 2, 3 and 5; row 4 stays visible.
        /// </summary>
        Result ConfigureSpacePlacement()
        {
            var _configurationPlaceRoomSpaceForm = new ConfigurationPlaceRoomSpaceForm(uiApp, Localization.GetString("commandSpacePlacementConfiguration"), "SpacePlacementConfiguration.xml", true);

            _configurationPlaceRoomSpaceForm.checkBoxGotoViewbyLevel.Visible = false;
            _configurationPlaceRoomSpaceForm.buttonSelectInsertionLimitByElement.Visible = false;

            var rowsForHide = new List<int>();
            rowsForHide.Add(0);
            rowsForHide.Add(1);
            rowsForHide.Add(2);
            rowsForHide.Add(3);
            rowsForHide.Add(5);

            _configurationPlaceRoomSpaceForm.HideRows = true;
            _configurationPlaceRoomSpaceForm.RowIndexesForHide = rowsForHide;

            // OK returns Succeeded so the transaction commits; any other result rolls back.
            var result = _configurationPlaceRoomSpaceForm.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                return Result.Succeeded;
            }

            return Result.Cancelled;
        }

        /// <summary>
        /// Room counterpart of ConfigureSpacePlacement: the same hidden controls and rows, with
        /// RoomPlacementConfiguration.xml, the name PlaceRooms passes to InsertRoomsDataReaderForm.
        /// </summary>
        Result ConfigureRoomPlacement()
        {
            var _configurationPlaceRoomSpaceForm = new ConfigurationPlaceRoomSpaceForm(uiApp, Localization.GetString("commandRoomPlacementConfiguration"), "RoomPlacementConfiguration.xml", true);

            _configurationPlaceRoomSpaceForm.checkBoxGotoViewbyLevel.Visible = false;
            _configurationPlaceRoomSpaceForm.buttonSelectInsertionLimitByElement.Visible = false;

            var rowsForHide = new List<int>();
            rowsForHide.Add(0);
            rowsForHide.Add(1);
            rowsForHide.Add(2);
            rowsForHide.Add(3);
            rowsForHide.Add(5);

            _configurationPlaceRoomSpaceForm.HideRows = true;
            _configurationPlaceRoomSpaceForm.RowIndexesForHide = rowsForHide;

            var result = _configurationPlaceRoomSpaceForm.ShowDialog();

            if (result == System.Windows.Forms.DialogResult.OK)
            {
                return Result.Succeeded;
            }

            return Result.Cancelled;
        }

        /// <summary>
        /// Sorts marks for rooms, spaces or area scheme lines by passing a category and a text
        /// parameter to SortMarkFunctions.Sort. A usable selection supplies the category; otherwise
        /// the user chooses one from a grid limited to the allowed categories. When no text
        /// parameter is found, nothing is sorted and the command still returns Succeeded.
        /// </summary>
        Result SortMark()
        {
            // The set is filled before ToolStripMenuItemSortMarkGetData runs, because that method
            // filters the selection by it.
            _categoryIds = new HashSet<int>();

            _categoryIds.Add((int)BuiltInCategory.OST_AreaSchemeLines); //"Boundary Lines"
            _categoryIds.Add((int)BuiltInCategory.OST_Rooms);
            _categoryIds.Add((int)BuiltInCategory.OST_MEPSpaces);

            // A selection mixing any categories ends the command as Failed, which rolls back.
            if (IsMultipleCategoriesSelected())
            {
                return Result.Failed;
            }

            Category category = null;
            string parameterName = null;
            List<Element> elements = null;
            // True only when at least one allowed element is selected and all such elements share
            // one category.
            if (ToolStripMenuItemSortMarkGetData(ref category, ref parameterName, ref elements) == true)
            {
                // A single selected element is replaced by null, the same value the
                // category-dialog path passes to Sort.
                if (elements.Count == 1)
                {
                    elements = null;
                }

                // parameterName is always null after ToolStripMenuItemSortMarkGetData; the text
                // parameter is looked up for the category here.
                parameterName = InstaceTextParametersGetter.GetTextParameter(uiApp.ActiveUIDocument.Document, category);

                if (!string.IsNullOrWhiteSpace(parameterName))
                {
                    SortMarkFunctions.Sort(uiApp, category, parameterName, ref elements);
                    return Result.Succeeded;
                }
            }
            else
            {
                // Without a usable selection, the categories offered by ChooseCategory are
                // narrowed to the allowed set.
                var allCategories = ElementUtils.CategoryUtils.ChooseCategory(uiApp);
                if (allCategories != null && allCategories.Count > 0 && _categoryIds != null && _categoryIds.Count > 0)
                {
                    var allowedCategories = new Dictionary<string, Category>();

                    foreach (KeyValuePair<string, Category> keyValuePair in allCategories)
                    {
                        if (keyValuePair.Value != null && keyValuePair.Value.Id != null && _categoryIds.Contains(keyValuePair.Value.Id.IntegerValue) == true)
                        {
                            allowedCategories.Add(keyValuePair.Key, keyValuePair.Value);
                        }
                    }
                    if (allowedCategories != null && allowedCategories.Count > 0)
                    {
                        allCategories.Clear();
                        allCategories = allowedCategories;
                    }
                    else
                    {
                        // None allowed: the message lists each required category as ' - ' plus its
                        // BuiltInCategory name and a newline, and the cleared dictionary makes the
                        // method return Failed.
                        var needCategories = string.Empty;
                        foreach (int ibic in _categoryIds)
                        {
                            var bic = (BuiltInCategory)ibic;
                            needCategories += " - " + bic.ToString() + "\n";
                        }
                        MessageBox.Show(string.Format(Localization.GetString("messageMissingCategories"), needCategories), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        allCategories.Clear();
                    }
                }

                if (allCategories != null && allCategories.Count > 0)
                {
                    // Two columns: CategoryElement carries the Category object and Category its
                    // display name; the view is sorted by name.
                    DataTable dt = new DataTable();
                    dt.Columns.Add("CategoryElement", typeof(Autodesk.Revit.DB.Category));
                    dt.Columns.Add("Category");
                    dt.DefaultView.Sort = "Category";

                    foreach (KeyValuePair<string, Category> pair in allCategories)
                    {
                        dt.Rows.Add(new object[] { pair.Value,
                                    pair.Key });
                    }
                    FormShowData form = new FormShowData(dt.DefaultView, Localization.GetString("globalCaptionSelectCategory"), DataGridViewSelectionMode.FullRowSelect, new bool[] { false, true }, new int[] { 10, 200 }, new string[] { "CategoryElement", "Category" });
                    // MultiSelect is off, so the loop below sees at most one row and takes its
                    // Category.
                    form.dataGrid.MultiSelect = false;

                    // Cancelling the grid falls through to the final Succeeded without sorting.
                    if (form.ShowDialog(new RevitOwnerWindowHandler()) == DialogResult.OK)
                    {
                        DataGridViewSelectedRowCollection dataGridViewSelectedRowCollection = form.dataGrid.SelectedRows;

                        if (dataGridViewSelectedRowCollection != null)
                        {
                            foreach (DataGridViewRow dataGridViewRow in dataGridViewSelectedRowCollection)
                            {
                                try
                                {
                                    category = dataGridViewRow.Cells["CategoryElement"].Value as Category;
                                    break;
                                }
                                catch
                                {

                                }
                            }
                        }

                        parameterName = InstaceTextParametersGetter.GetTextParameter(uiApp.ActiveUIDocument.Document, category);

                        if (!string.IsNullOrWhiteSpace(parameterName))
                        {
                            // Sort receives null elements on this path, since no selection drove
                            // the choice.
                            elements = null;
                            SortMarkFunctions.Sort(uiApp, category, parameterName, ref elements);
                            return Result.Succeeded;
                        }
                    }
                }
                else
                {
                    return Result.Failed;
                }
            }

            // Reached when no text parameter was found or the grid was cancelled; it still reports
            // Succeeded.
            return Result.Succeeded;
        }

        /// <summary>
        /// Reads the selection for SortMark: elements without a category, or outside _categoryIds
        /// when that set has entries, are skipped, and the rest must share one category, returned
        /// with the elements. It returns false after a message on a category mismatch, and also on
        /// no matching elements or any exception; parameterName is always reset to null.
        /// </summary>
        bool ToolStripMenuItemSortMarkGetData(ref Category category, ref string parameterName, ref List<Element> elements)
        {
            try
            {
                category = null;
                parameterName = null;
                // Outputs are reset before reading; on a mismatch they keep what was gathered up
                // to that point.
                elements = new List<Element>();

                foreach (var e in SelectionUtils.GetSelectionElements(uiApp.ActiveUIDocument))
                {
                    if (e != null && e.Category != null && e.Category.Id != null)
                    {
                        bool include = true;
                        if (_categoryIds != null && _categoryIds.Count > 0 && _categoryIds.Contains(e.Category.Id.IntegerValue) == false)
                        {
                            include = false;
                        }

                        if (include)
                        {
                            // The first included element fixes the category; a later element with
                            // a different category Id aborts with a message.
                            if (category != null && category.Id != e.Category.Id)
                            {
                                MessageBox.Show(Localization.GetString("messageElementsMustBeSameCategory"), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                return false;
                            }

                            category = e.Category;
                            elements.Add(e);
                        }
                    }
                }

                if (elements.Count == 0)
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Add new general parameters.
        /// </summary>
        /// <returns></returns>
        Result CreateParameters()
        {
            // The Metric subfolder is used whatever the document's unit system is.
            var metric = "Metric";

            var initialDirectory = Path.Combine(LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent?.LibraryLocation), metric);

            // The form starts in that folder with no initial file.
            var _generalParameterCreatorForm = new GeneralParameterCreatorForm(uiApp, Localization.GetString("commandCreateParametes"), initialDirectory, string.Empty, true, true);
            // Created shared parameters are grouped under the component name.
            _generalParameterCreatorForm.SharedParametersGroupName = ConfigAppDomain.GetComponentName();
            _generalParameterCreatorForm.DisableButtons = true;
            _generalParameterCreatorForm.InsertOnlyYellowFieldsToConfigure = true;

            var result = _generalParameterCreatorForm.ShowDialog();

            // OK commits what the form created; any other result rolls it back.
            if (result == System.Windows.Forms.DialogResult.OK) { return Result.Succeeded; }

            return Result.Cancelled;
        }

        /// <summary>
        /// Insert new spaces.
        /// </summary>
        /// <returns></returns>
        Result PlaceSpace()
        {
            // Runs only in floor or area plans. Two modes follow: when connection settings come at
            // the end, a data-file form drives placement at picked points; otherwise a modify form
            // lets the user choose a template space and place copies of it.
            var activView = uiApp.ActiveUIDocument.ActiveView;
            var doc = uiApp.ActiveUIDocument.Document;
            var uidoc = new UIDocument(doc);
            // Every document from GetAllDocuments is searched for an existing space at each picked
            // point.
            var allDocsAndLinkedDocs = DocumentUtils.GetAllDocuments(doc);
            if (activView != null)
            {
                if (activView.ViewType == ViewType.FloorPlan || activView.ViewType == ViewType.AreaPlan)
                {
                    var SettingsAreFine_ButConnectionSettingsShouldComeAtEnd = false;

                    // Same rule as the automatic placement: true unless spaces already exist and
                    // the settings take spaces from project data.
                    var connectionSettingsShouldComeAtEnd = true;
                    var existingSpaces = ElementUtils.CollectorUtils.GetElementsFromDocument<Space>(uiApp.ActiveUIDocument.Document, typeof(SpatialElement));
                    if (existingSpaces != null && existingSpaces.Count > 0)
                    {
                        var settingsToLoad = CommonFunctions.GetDataLoadConfigurationSettings();
                        if (settingsToLoad != null)
                        {
                            connectionSettingsShouldComeAtEnd = !settingsToLoad.SpaceFromProject;
                        }
                    }

                    var parametersMappingData = GlobalParameters.GlobalParameters.GetParameterMappingData(uiApp.ActiveUIDocument.Document.DisplayUnitSystem);

                    if (connectionSettingsShouldComeAtEnd == true)
                    {
                        var initialDirectory = string.Empty;
                        var initialFile = string.Empty;
                        // No default space-types file cancels the command.
                        if (CommonFunctions.GetInitialDirectoryAndFile(
                            uiApp.ActiveUIDocument.Document.DisplayUnitSystem
                            , "Space_Types.PN_14.pg_mechanical_loads.OST_MEPSpaces.txt", "Space_Types", "Space Types",
                            ref initialDirectory, ref initialFile, true))
                        {
                            // Unlike AutomaticalyPlaceSpace and PlaceSpaceBySelectedRoom, the last
                            // constructor argument is false here.
                            InsertSpacesDataReaderForm insertSpacesForm = new InsertSpacesDataReaderForm(uiApp, Localization.GetString("commandPlaceSpace"), initialDirectory, initialFile, Localization.GetString("commandSpacePlacementConfiguration"), "SpacePlacementConfiguration.xml", true, false);

                            insertSpacesForm.parameterMappingData = parametersMappingData;

                            var tempCompanyName = ConfigAppDomain.GetComponentName();
                            if (string.IsNullOrEmpty(tempCompanyName))
                            {
                                tempCompanyName = CurrentComponent.Component.DisplayName;
                            }
                            insertSpacesForm.SharedParametersGroupName = tempCompanyName;
                            insertSpacesForm.DisableButtons = true;
                            DialogResult result;
                            // Each pass shows the form; placement starts only when it closes with
                            // Yes and exit code Modify2, and any other close ends the loop with
                            // that result.
                            while (true)
                            {
                                result = insertSpacesForm.ShowDialog();

                                if (result != System.Windows.Forms.DialogResult.Yes || insertSpacesForm.ExitCode != MelviVik.Global.FormExitCodes.Modify2)
                                {
                                    break;
                                }

                                // Declared outside the try so the catch can commit a
                                // sub-transaction left started when picking is aborted.
                                SubTransaction subTransaction = null;
                                var showDialogAgain = false;
                                try
                                {
                                    var exitPlacement = false;
                                    // Runs placement rounds until an error ends placement or a
                                    // failed insertion asks for the form again.
                                    while (!exitPlacement && !showDialogAgain)
                                    {
                                        // Switching the active view needs the outer transaction
                                        // closed, so it is committed, the view changed, and the
                                        // transaction restarted under the package name; spaces
                                        // placed before the switch are therefore committed and
                                        // survive a later rollback.
                                        if (insertSpacesForm.GoToLevelView == true)
                                        {
                                            if (_transaction.GetStatus() == TransactionStatus.Started)
                                            {
                                                _transaction.Commit();
                                            }

                                            try
                                            {
                                                // If no floor plan matches the level or activation
                                                // throws, the exception is swallowed and both form
                                                // flags keep their values, so the switch is tried
                                                // again in the next round.
                                                View viewByLevelAndElevation = GetViewByLevelNameAndElevation(doc, insertSpacesForm.InsertionLevel);
                                                uiApp.ActiveUIDocument.ActiveView = viewByLevelAndElevation;
                                                insertSpacesForm.InsertionLevel = null;
                                                insertSpacesForm.GoToLevelView = false;
                                            }
                                            catch
                                            {

                                            }

                                            if (_transaction.GetStatus() != TransactionStatus.Started)
                                            {
                                                _transaction.Start(CurrentPackage.Package.DisplayName);
                                            }
                                        }

                                        while (true)
                                        {
                                            try
                                            {
                                                // Rooms and spaces are made fully visible before
                                                // each pick; a failure is ignored.
                                                ViewUtils.SetFullVisibilityForRoomsAndSpacesCategory(uiApp);
                                            }
                                            catch { }

                                            // Escape throws here and lands in the catch around the
                                            // placement loops, which returns to the form.
                                            var point = uiApp.ActiveUIDocument.Selection.PickPoint(ObjectSnapTypes.None);

                                            if (SettingsAreFine_ButConnectionSettingsShouldComeAtEnd == true)
                                            {
                                                exitPlacement = true;
                                                break;
                                            }

                                            // Each point gets its own sub-transaction inside the
                                            // outer transaction, so one failed insertion can be
                                            // rolled back alone.
                                            subTransaction = new SubTransaction(uiApp.ActiveUIDocument.Document);

                                            subTransaction.Start();

                                            try
                                            {
                                                var resultOfPick = DialogResult.Yes;
                                                Space spaceExistingAtPoint = null;
                                                // The search point is raised 0.5 internal units,
                                                // which Revit measures in feet, above the picked
                                                // point before looking for an existing space.
                                                var spaceInsertionPoint = new XYZ(point.X, point.Y, point.Z + (0.5f));

                                                var viewPhase = ElementUtils.PhaseUtils.GetPhase(uiApp.ActiveUIDocument.Document.ActiveView);

                                                // Documents are searched in order, and the first
                                                // space found that has a level stops the search;
                                                // otherwise the result from the last document
                                                // searched remains, which may be a space without a
                                                // level or null.
                                                foreach (Document document in allDocsAndLinkedDocs)
                                                {
                                                    var isDocumentLinked = DocumentUtils.IsDocumentLinked(document, uiApp.ActiveUIDocument.Document);

                                                    spaceExistingAtPoint = ElementUtils.SpatialElementUtils.GetSpaceAtPointWithPhasePriority(spaceInsertionPoint, document, viewPhase, isDocumentLinked);
                                                    if (spaceExistingAtPoint != null && ElementUtils.LevelUtils.Level(spaceExistingAtPoint) != null)
                                                    {
                                                        break;
                                                    }
                                                }

                                                if (spaceExistingAtPoint != null)
                                                {
                                                    // Yes replaces the existing space; No skips this
                                                    // point and rolls back its sub-transaction.
                                                    resultOfPick = System.Windows.Forms.MessageBox.Show(string.Format(Localization.GetString("messageSpaceAtPointFound"), spaceExistingAtPoint.Name), ConfigAppDomain.GetComponentName(), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                                                }

                                                if (spaceExistingAtPoint == null || resultOfPick == System.Windows.Forms.DialogResult.Yes)
                                                {
                                                    try
                                                    {
                                                        // Only a space in the active document, judged by
                                                        // equal PathName, is deleted; a space from another
                                                        // document is left while a new one is still placed.
                                                        // Deletion failures are ignored.
                                                        if (spaceExistingAtPoint != null &&
                                                            spaceExistingAtPoint.Document != null &&
                                                            spaceExistingAtPoint.Document.PathName.Equals(uiApp.ActiveUIDocument.Document.PathName))
                                                        {
                                                            DocumentUtils.DeleteElement(uiApp.ActiveUIDocument.Document, spaceExistingAtPoint);
                                                        }
                                                    }
                                                    catch { }

                                                    Space spaceCreated = null;
                                                    Room extractedRoom = null;
                                                    insertSpacesForm.extractedRoom = null;
                                                    var spaceWithoutPlacement = false;
                                                    // InsertSpace reports success and returns the
                                                    // created space, whether it lacked placement, and an
                                                    // extracted room; the form then fills the space from
                                                    // its grid with that room set.
                                                    if (SpatialElementPlacementManager.InsertSpace(uiApp, point, out spaceCreated, out spaceWithoutPlacement, out extractedRoom, false, false, viewPhase))
                                                    {
                                                        if (spaceCreated != null)
                                                        {
                                                            insertSpacesForm.extractedRoom = extractedRoom;
                                                            insertSpacesForm.SetValuesFromDataGridViewForSpace(spaceCreated);
                                                        }
                                                        subTransaction.Commit();
                                                        // A space created without placement ends this round,
                                                        // and the form is told to switch to the floor plan
                                                        // of that space's level before the next picks.
                                                        if (spaceWithoutPlacement)
                                                        {
                                                            insertSpacesForm.GoToLevelView = spaceWithoutPlacement;
                                                            insertSpacesForm.InsertionLevel = ElementUtils.LevelUtils.Level(spaceCreated);

                                                            break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // A failed insertion undoes this point and reopens
                                                        // the form.
                                                        subTransaction.RollBack();
                                                        showDialogAgain = true;
                                                        break;
                                                    }
                                                }
                                                else { subTransaction.RollBack(); }

                                                if (subTransaction != null && subTransaction.GetStatus() == TransactionStatus.Started)
                                                {
                                                    subTransaction.Commit();
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                // Unexpected errors are shown in full; a started
                                                // sub-transaction is rolled back and the form
                                                // reopened, otherwise placement stops.
                                                MessageBox.Show(ex.ToString(), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                if (subTransaction.GetStatus() == TransactionStatus.Started)
                                                {
                                                    subTransaction.RollBack();
                                                    showDialogAgain = true;
                                                    break;
                                                }
                                                exitPlacement = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                    // Escape and other errors from the placement loops land here:
                                    // a sub-transaction still started is committed, and the form
                                    // is shown again.
                                    if (subTransaction != null && subTransaction.GetStatus() == TransactionStatus.Started)
                                    {
                                        subTransaction.Commit();
                                    }

                                    continue;
                                }

                                // After a failed insertion the form is reopened; any other exit
                                // from placement ends the loop with result Yes.
                                if (showDialogAgain)
                                {
                                    continue;
                                }
                                break;
                            }
                            // Only a form closed with OK returns Succeeded; a loop left after
                            // placement carries Yes and returns Cancelled, which rolls back work
                            // not yet committed by a view switch.
                            if (result == System.Windows.Forms.DialogResult.OK) { return Result.Succeeded; }

                            return Result.Cancelled;
                        }
                        return Result.Cancelled;
                    }

                    // Modify mode: the form lists MEP spaces only, and any existing selection is
                    // cleared first.
                    var allCategories = new HashSet<int>();
                    allCategories.Add((int)BuiltInCategory.OST_MEPSpaces);
                    if (uiApp != null && uiApp.ActiveUIDocument != null && uiApp.ActiveUIDocument.Selection.GetElementIds().Count > 0)
                    {
                        SelectionUtils.ClearSelection(uiApp.ActiveUIDocument);
                    }

                    modifyForm = new MODIFY2_TEST(false, true);
                    var formController = new Modify2CommonCommandsForAreas(string.Empty);

                    modifyForm.FormController = formController;
                    modifyForm.CategoryIds = allCategories;

                    if (enableMultipleCategories == false)
                    {
                        modifyForm.DissablePickCategoriesButton(true);
                    }

                    modifyForm.Text = Localization.GetString("commandPlaceSpace");

                    // The extra button sits in cell (3, 0) of the form's layout panel and calls
                    // buttonInsertRoom_Click, which stores the chosen row as template and closes
                    // the form with Modify2.
                    Button insertSpace = new Button();
                    insertSpace.AutoSize = true;
                    insertSpace.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                    insertSpace.Location = new System.Drawing.Point(84, 3);
                    insertSpace.MinimumSize = new System.Drawing.Size(75, 23);
                    insertSpace.Name = "buttonInsertSpace";
                    insertSpace.Size = new System.Drawing.Size(75, 23);
                    insertSpace.TabIndex = 0;
                    insertSpace.Text = Localization.GetString("buttonInsertSelectedSpace");
                    insertSpace.UseVisualStyleBackColor = true;
                    insertSpace.Click += buttonInsertRoom_Click;
                    modifyForm.tableLayoutPanel1.Controls.Add(insertSpace, 3, 0);
                    // The first showing passes uiApp; the loop below reopens the form after each
                    // placement or pick round.
                    modifyForm.ShowDialog(uiApp, string.Empty);

                    while (true)
                    {
                        var exitCode = modifyForm.ExitCode;
                        // Only Modify2 (place copies of the template) and PickElement (pick in the
                        // model) keep the loop going; any other exit code ends the command.
                        if (exitCode != MelviVik.Global.FormExitCodes.Modify2 && exitCode != MelviVik.Global.FormExitCodes.PickElement)
                        {
                            break;
                        }

                        switch (exitCode)
                        {
                            case MelviVik.Global.FormExitCodes.Modify2:
                                {
                                    // Without a template, the round only refreshes and reopens the
                                    // form.
                                    if (baseElementForInsert != null)
                                    {
                                        while (true)
                                        {
                                            XYZ point = null;
                                            try
                                            {
                                                // Escape ends this round of picks without ending the
                                                // command.
                                                point = uiApp.ActiveUIDocument.Selection.PickPoint(ObjectSnapTypes.None);
                                            }
                                            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                                            {
                                                break;
                                            }

                                            if (point != null)
                                            {
                                                var resultOfPick = DialogResult.Yes;
                                                Space spaceExistingAtPoint = null;
                                                // The search point is raised 0.5 feet as in the
                                                // data-file mode.
                                                var spaceInsertionPoint = new XYZ(point.X, point.Y, point.Z + (0.5f));

                                                var viewPhase = ElementUtils.PhaseUtils.GetPhase(uiApp.ActiveUIDocument.Document.ActiveView);

                                                // Same search rule as the data-file mode: the first
                                                // space with a level across all documents stops the
                                                // loop.
                                                foreach (Document document in allDocsAndLinkedDocs)
                                                {
                                                    var isDocumentLinked = DocumentUtils.IsDocumentLinked(document, uiApp.ActiveUIDocument.Document);

                                                    spaceExistingAtPoint = ElementUtils.SpatialElementUtils.GetSpaceAtPointWithPhasePriority(spaceInsertionPoint, document, viewPhase, isDocumentLinked);
                                                    if (spaceExistingAtPoint != null && ElementUtils.LevelUtils.Level(spaceExistingAtPoint) != null)
                                                    {
                                                        break;
                                                    }
                                                }

                                                if (spaceExistingAtPoint != null)
                                                {
                                                    resultOfPick = System.Windows.Forms.MessageBox.Show(string.Format(Localization.GetString("messageSpaceAtPointFound"), spaceExistingAtPoint.Name), ConfigAppDomain.GetComponentName(), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                                                }

                                                if (spaceExistingAtPoint != null)
                                                {
                                                    // No keeps the existing space and waits for the next
                                                    // point.
                                                    if (resultOfPick != System.Windows.Forms.DialogResult.Yes)
                                                    {
                                                        continue;
                                                    }
                                                }

                                                bool toDelete = false;
                                                try
                                                {
                                                    if (spaceExistingAtPoint != null)
                                                    {
                                                        if (spaceExistingAtPoint.Document != null && spaceExistingAtPoint.Document.PathName.Equals(uiApp.ActiveUIDocument.Document.PathName))
                                                        {
                                                            // An existing space in the active document is
                                                            // deleted at once unless it is the template itself;
                                                            // the template is kept until its copy exists.
                                                            if (spaceExistingAtPoint.Id.IntegerValue != baseElementForInsert.Id.IntegerValue)
                                                            {
                                                                DocumentUtils.DeleteElement(uiApp.ActiveUIDocument.Document, spaceExistingAtPoint);
                                                            }
                                                            else
                                                            {
                                                                toDelete = true;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // A space from another document is reported and left
                                                            // in place; a new space is still inserted at the
                                                            // point.
                                                            MessageBox.Show(string.Format(Localization.GetString("messageRoomCannotBeDeleted"), spaceExistingAtPoint.Id.IntegerValue, spaceExistingAtPoint.Name), CurrentComponent.Component.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                                        }

                                                    }
                                                }
                                                catch { }

                                                Space spaceCreated = null;
                                                {
                                                    Room extractedRoom = null;
                                                    {
                                                        bool spaceWithoutPlacement = false;
                                                        // This mode opens no sub-transaction, so changes go
                                                        // straight into the outer transaction.
                                                        if (SpatialElementPlacementManager.InsertSpace(uiApp, point, out spaceCreated, out spaceWithoutPlacement, out extractedRoom, false, false, viewPhase))
                                                        {
                                                            if (spaceCreated != null)
                                                            {
                                                                // The new space takes the template's parameters; the
                                                                // three false flags are passed through to
                                                                // MatchSpaceRoomParameters.
                                                                ElementUtils.SpatialElementUtils.MatchSpaceRoomParameters(baseElementForInsert as Space, spaceCreated, false, false, false);
                                                                if (extractedRoom != null)
                                                                {
                                                                    // When the insertion found a room, its name, number
                                                                    // and comments are assigned to the new space using
                                                                    // the document's unit system.
                                                                    Forms.CommonFunctions.AssignRoomNameNumberComments(extractedRoom, spaceCreated, uiApp.ActiveUIDocument.Document.DisplayUnitSystem);
                                                                }

                                                                // Example: template S1 lies under the picked point
                                                                // and the user answers Yes; S2 is created with S1's
                                                                // parameters, S1 is deleted and S2 becomes the
                                                                // template for later points. If insertion fails, S1
                                                                // stays.
                                                                if (toDelete)
                                                                {
                                                                    try
                                                                    {
                                                                        DocumentUtils.DeleteElement(uiApp.ActiveUIDocument.Document, spaceExistingAtPoint);
                                                                        baseElementForInsert = spaceCreated;
                                                                    }
                                                                    catch { }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // The browser is refreshed so new spaces appear, and the exit
                                    // code is reset so a plain close ends the loop.
                                    modifyForm.elementBrowser.RefreshAllData(true);
                                    modifyForm.ExitCode = MelviVik.Global.FormExitCodes.OK;
                                    modifyForm.ShowDialog();
                                }
                                break;

                            case MelviVik.Global.FormExitCodes.PickElement:
                                {
                                    // PickOne lets the user pick in the model before the form
                                    // returns.
                                    SelectionUtils.PickOne(uiApp.ActiveUIDocument);
                                    modifyForm.ExitCode = MelviVik.Global.FormExitCodes.OK;
                                    modifyForm.ShowDialog();
                                }
                                break;
                        }
                    }
                    // The final DialogResult decides commit or rollback of every copy placed in
                    // this mode.
                    if (modifyForm.DialogResult == System.Windows.Forms.DialogResult.OK)
                    {
                        return Result.Succeeded;
                    }
                    return Result.Cancelled;
                }
            }
            // Shown for a null view or any view other than a floor or area plan.
            System.Windows.Forms.MessageBox.Show(Localization.GetString("messageNotFloorPlanView"), ConfigAppDomain.GetComponentName()
                , MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return Result.Cancelled;
        }

        /// <summary>
        /// Insert new Rooms.
        /// </summary>
        /// <returns></returns>
        Result PlaceRooms()
        {
            // Room counterpart of PlaceSpace with the same two modes, picking, existing-element
            // search, deletion and template rules. Differences: the room-types file and
            // InsertRoomsDataReaderForm, RoomFromProject instead of SpaceFromProject, InsertRoom
            // without an extracted room, no fallback for the shared-parameter group name, and no
            // name-and-number assignment in template mode.
            var activView = uiApp.ActiveUIDocument.ActiveView;
            var doc = uiApp.ActiveUIDocument.Document;
            var uidoc = new UIDocument(doc);
            var allDocsAndLinkedDocs = DocumentUtils.GetAllDocuments(doc);
            if (activView != null)
            {
                if (activView.ViewType == ViewType.FloorPlan || activView.ViewType == ViewType.AreaPlan)
                {
                    var SettingsAreFine_ButConnectionSettingsShouldComeAtEnd = false;
                    var connectionSettingsShouldComeAtEnd = true;
                    // RoomFromProject decides whether the type-file dialog is skipped when rooms
                    // already exist.
                    var existingRooms = ElementUtils.CollectorUtils.GetElementsFromDocument<Room>(uiApp.ActiveUIDocument.Document, typeof(SpatialElement));
                    if (existingRooms != null && existingRooms.Count > 0)
                    {
                        var settingsToLoad = CommonFunctions.GetDataLoadConfigurationSettings();
                        if (settingsToLoad != null)
                        {
                            connectionSettingsShouldComeAtEnd = !settingsToLoad.RoomFromProject;
                        }
                    }

                    var parametersMappingData = GlobalParameters.GlobalParameters.GetParameterMappingData(uiApp.ActiveUIDocument.Document.DisplayUnitSystem);

                    if (connectionSettingsShouldComeAtEnd == true)
                    {
                        var initialDirectory = string.Empty;
                        var initialFile = string.Empty;
                        // No default room-types file cancels the command.
                        if (CommonFunctions.GetInitialDirectoryAndFile(
                            uiApp.ActiveUIDocument.Document.DisplayUnitSystem
                            , "Room_Types.PN_3.pg_identity_data.OST_Rooms.txt", "Room_Types", "Room Types",
                            ref initialDirectory, ref initialFile, true))
                        {
                            InsertRoomsDataReaderForm insertRoomsForm = new InsertRoomsDataReaderForm(uiApp, Localization.GetString("commandPlaceRoom"), initialDirectory, initialFile, Localization.GetString("commandRoomPlacementConfiguration"), "RoomPlacementConfiguration.xml", true);
                            insertRoomsForm.parameterMappingData = parametersMappingData;
                            insertRoomsForm.DisableButtons = true;
                            insertRoomsForm.SharedParametersGroupName = ConfigAppDomain.GetComponentName();
                            DialogResult result;
                            while (true)
                            {
                                // The form is shown again after a failed insertion or an aborted
                                // pick; placement runs only when it closes with Yes and exit code
                                // Modify2.
                                result = insertRoomsForm.ShowDialog();

                                if (result != System.Windows.Forms.DialogResult.Yes || insertRoomsForm.ExitCode != MelviVik.Global.FormExitCodes.Modify2)
                                {
                                    break;
                                }

                                SubTransaction subTransaction = null;
                                var showDialogAgain = false;
                                try
                                {
                                    var exitPlacement = false;
                                    while (!exitPlacement && !showDialogAgain)
                                    {
                                        // A room created without placement switches the view to
                                        // its level's floor plan, committing the outer transaction
                                        // before the switch and restarting it afterwards.
                                        if (insertRoomsForm.GoToLevelView == true)
                                        {
                                            if (_transaction.GetStatus() == TransactionStatus.Started)
                                            {
                                                _transaction.Commit();
                                            }

                                            try
                                            {
                                                View viewByLevelAndElevation = GetViewByLevelNameAndElevation(doc, insertRoomsForm.insertionLevel);
                                                uiApp.ActiveUIDocument.ActiveView = viewByLevelAndElevation;
                                                insertRoomsForm.insertionLevel = null;
                                                insertRoomsForm.GoToLevelView = false;
                                            }
                                            catch
                                            {

                                            }

                                            if (_transaction.GetStatus() != TransactionStatus.Started)
                                            {
                                                _transaction.Start(CurrentPackage.Package.DisplayName);
                                            }
                                        }

                                        while (true)
                                        {
                                            try
                                            {
                                                ViewUtils.SetFullVisibilityForRoomsAndSpacesCategory(uiApp);
                                            }
                                            catch { }

                                            var point = uiApp.ActiveUIDocument.Selection.PickPoint(ObjectSnapTypes.None);

                                            if (SettingsAreFine_ButConnectionSettingsShouldComeAtEnd == true)
                                            {
                                                exitPlacement = true;
                                                break;
                                            }

                                            subTransaction = new SubTransaction(uiApp.ActiveUIDocument.Document);

                                            subTransaction.Start();

                                            try
                                            {
                                                var resultOfPick = DialogResult.Yes;
                                                Room roomExistingAtPoint = null;
                                                // The search point is 0.5 feet above the pick, and
                                                // the first room with a level across all documents
                                                // ends the search.
                                                var roomInsertionPoint = new XYZ(point.X, point.Y, point.Z + (0.5f));

                                                var viewPhase = ElementUtils.PhaseUtils.GetPhase(uiApp.ActiveUIDocument.Document.ActiveView);

                                                foreach (Document document in allDocsAndLinkedDocs)
                                                {
                                                    var isDocumentLinked = DocumentUtils.IsDocumentLinked(document, uiApp.ActiveUIDocument.Document);

                                                    roomExistingAtPoint = ElementUtils.SpatialElementUtils.GetRoomAtPointWithPhasePriority(roomInsertionPoint, document, viewPhase, isDocumentLinked);
                                                    if (roomExistingAtPoint != null && ElementUtils.LevelUtils.Level(roomExistingAtPoint) != null)
                                                    {
                                                        break;
                                                    }
                                                }

                                                if (roomExistingAtPoint != null)
                                                {
                                                    resultOfPick = System.Windows.Forms.MessageBox.Show(string.Format(Localization.GetString("messageRoomAtPointFound"), roomExistingAtPoint.Name), ConfigAppDomain.GetComponentName(), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                                                }

                                                if (roomExistingAtPoint == null || resultOfPick == System.Windows.Forms.DialogResult.Yes)
                                                {
                                                    try
                                                    {
                                                        // Only a room in the active document, by equal
                                                        // PathName, is deleted before insertion; failures
                                                        // are ignored.
                                                        if (roomExistingAtPoint != null &&
                                                            roomExistingAtPoint.Document != null &&
                                                            roomExistingAtPoint.Document.PathName.Equals(uiApp.ActiveUIDocument.Document.PathName))
                                                        {
                                                            DocumentUtils.DeleteElement(uiApp.ActiveUIDocument.Document, roomExistingAtPoint);
                                                        }
                                                    }
                                                    catch { }

                                                    Room roomCreated = null;

                                                    var roomWithoutPlacement = false;
                                                    // InsertRoom has no extracted-room output, unlike
                                                    // InsertSpace.
                                                    if (SpatialElementPlacementManager.InsertRoom(uiApp, point, out roomCreated, out roomWithoutPlacement,  false, viewPhase))
                                                    {
                                                        if (roomCreated != null)
                                                        {
                                                            // The form fills the new room from its grid.
                                                            insertRoomsForm.SetValuesFromDataGridViewForRoom(roomCreated);
                                                        }
                                                        subTransaction.Commit();
                                                        // roomWithoutPlacement requests the level-view
                                                        // switch for the next round.
                                                        if (roomWithoutPlacement)
                                                        {
                                                            insertRoomsForm.GoToLevelView = roomWithoutPlacement;
                                                            insertRoomsForm.insertionLevel = ElementUtils.LevelUtils.Level(roomCreated);

                                                            break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // A failed insertion undoes this point and shows the
                                                        // form again.
                                                        subTransaction.RollBack();
                                                        showDialogAgain = true;
                                                        break;
                                                    }
                                                }
                                                else { subTransaction.RollBack(); }

                                                if (subTransaction != null && subTransaction.GetStatus() == TransactionStatus.Started)
                                                {
                                                    subTransaction.Commit();
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                // Unexpected errors are shown in full; a started
                                                // sub-transaction is rolled back and the form
                                                // reopened, otherwise placement stops.
                                                MessageBox.Show(ex.ToString(), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                if (subTransaction.GetStatus() == TransactionStatus.Started)
                                                {
                                                    subTransaction.RollBack();
                                                    showDialogAgain = true;
                                                    break;
                                                }
                                                exitPlacement = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                    // Aborted picking commits a still-started sub-transaction and
                                    // returns to the form.
                                    if (subTransaction != null && subTransaction.GetStatus() == TransactionStatus.Started)
                                    {
                                        subTransaction.Commit();
                                    }

                                    continue;
                                }

                                if (showDialogAgain)
                                {
                                    continue;
                                }
                                break;
                            }
                            // Only OK from the form returns Succeeded.
                            if (result == System.Windows.Forms.DialogResult.OK) { return Result.Succeeded; }

                            return Result.Cancelled;
                        }
                        return Result.Cancelled;
                    }

                    // Modify mode for rooms: only the rooms category is listed.
                    var allCategories = new HashSet<int>();
                    allCategories.Add((int)BuiltInCategory.OST_Rooms);
                    if (uiApp != null && uiApp.ActiveUIDocument != null && uiApp.ActiveUIDocument.Selection.GetElementIds().Count > 0)
                    {
                        SelectionUtils.ClearSelection(uiApp.ActiveUIDocument);
                    }

                    modifyForm = new MODIFY2_TEST(false, true);
                    var formController = new Modify2CommonCommandsForAreas(string.Empty);

                    modifyForm.FormController = formController;
                    modifyForm.CategoryIds = allCategories;

                    if (enableMultipleCategories == false)
                    {
                        modifyForm.DissablePickCategoriesButton(true);
                    }

                    modifyForm.Text = Localization.GetString("commandPlaceRoom");

                    Button insertRoom = new Button();
                    insertRoom.AutoSize = true;
                    insertRoom.AutoSizeMode = AutoSizeMode.GrowAndShrink;
                    insertRoom.Location = new System.Drawing.Point(84, 3);
                    insertRoom.MinimumSize = new System.Drawing.Size(75, 23);
                    insertRoom.Name = "buttonInsertRoom";
                    insertRoom.Size = new System.Drawing.Size(75, 23);
                    insertRoom.TabIndex = 0;
                    insertRoom.Text = Localization.GetString("buttonInsertSelectedRoom");
                    insertRoom.UseVisualStyleBackColor = true;
                    // The room button shares buttonInsertRoom_Click with the button PlaceSpace
                    // adds.
                    insertRoom.Click += buttonInsertRoom_Click;
                    modifyForm.tableLayoutPanel1.Controls.Add(insertRoom, 3, 0);
                    modifyForm.ShowDialog(uiApp, string.Empty);

                    while (true)
                    {
                        var exitCode = modifyForm.ExitCode;
                        if (exitCode != MelviVik.Global.FormExitCodes.Modify2 && exitCode != MelviVik.Global.FormExitCodes.PickElement)
                        {
                            break;
                        }

                        switch (exitCode)
                        {
                            case MelviVik.Global.FormExitCodes.Modify2:
                                {
                                    if (baseElementForInsert != null)
                                    {
                                        while (true)
                                        {
                                            XYZ point = null;
                                            try
                                            {
                                                // Escape ends the current round of picks.
                                                point = uiApp.ActiveUIDocument.Selection.PickPoint(ObjectSnapTypes.None);
                                            }
                                            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                                            {
                                                break;
                                            }

                                            if (point != null)
                                            {
                                                var resultOfPick = DialogResult.Yes;
                                                Room roomExistingAtPoint = null;
                                                var roomInsertionPoint = new XYZ(point.X, point.Y, point.Z + (0.5f));

                                                var viewPhase = ElementUtils.PhaseUtils.GetPhase(uiApp.ActiveUIDocument.Document.ActiveView);

                                                foreach (Document document in allDocsAndLinkedDocs)
                                                {
                                                    var isDocumentLinked = DocumentUtils.IsDocumentLinked(document, uiApp.ActiveUIDocument.Document);

                                                    roomExistingAtPoint = ElementUtils.SpatialElementUtils.GetRoomAtPointWithPhasePriority(roomInsertionPoint, document, viewPhase, isDocumentLinked);
                                                    if (roomExistingAtPoint != null && ElementUtils.LevelUtils.Level(roomExistingAtPoint) != null)
                                                    {
                                                        break;
                                                    }
                                                }

                                                if (roomExistingAtPoint != null)
                                                {
                                                    resultOfPick = System.Windows.Forms.MessageBox.Show(string.Format(Localization.GetString("messageRoomAtPointFound"), roomExistingAtPoint.Name), ConfigAppDomain.GetComponentName(), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                                                }

                                                if (roomExistingAtPoint != null)
                                                {
                                                    // No keeps the existing room and waits for the next
                                                    // point.
                                                    if (resultOfPick != System.Windows.Forms.DialogResult.Yes)
                                                    {
                                                        continue;
                                                    }
                                                }

                                                bool toDelete = false;
                                                try
                                                {
                                                    if (roomExistingAtPoint != null)
                                                    {
                                                        if (roomExistingAtPoint.Document != null && roomExistingAtPoint.Document.PathName.Equals(uiApp.ActiveUIDocument.Document.PathName))
                                                        {
                                                            // The template room is deleted only after its copy
                                                            // exists; any other room at the point in the active
                                                            // document is deleted now.
                                                            if (roomExistingAtPoint.Id.IntegerValue != baseElementForInsert.Id.IntegerValue)
                                                            {
                                                                DocumentUtils.DeleteElement(uiApp.ActiveUIDocument.Document, roomExistingAtPoint);
                                                            }
                                                            else
                                                            {
                                                                toDelete = true;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // A room from another document is reported and left;
                                                            // a new room is still inserted.
                                                            MessageBox.Show(string.Format(Localization.GetString("messageRoomCannotBeDeleted"), roomExistingAtPoint.Id.IntegerValue, roomExistingAtPoint.Name), CurrentComponent.Component.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                                        }
                                                    }
                                                }
                                                catch { }

                                                Room roomCreated = null;

                                                {
                                                    bool roomWithoutPlacement = false;
                                                    if (SpatialElementPlacementManager.InsertRoom(uiApp, point, out roomCreated, out roomWithoutPlacement,  false, viewPhase))
                                                    {
                                                        if (roomCreated != null)
                                                        {
                                                            // The new room takes the template's parameters;
                                                            // unlike spaces, no name or number is assigned from
                                                            // an extracted room.
                                                            ElementUtils.SpatialElementUtils.MatchSpaceRoomParameters(baseElementForInsert as Room, roomCreated, false, false, false);
                                                            if (toDelete)
                                                            {
                                                                try
                                                                {
                                                                    DocumentUtils.DeleteElement(uiApp.ActiveUIDocument.Document, roomExistingAtPoint);
                                                                    // The new room replaces the deleted template for
                                                                    // later points.
                                                                    baseElementForInsert = roomCreated;
                                                                }
                                                                catch { }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // Refreshing and resetting let the reopened form show the new
                                    // rooms and end on a plain close.
                                    modifyForm.elementBrowser.RefreshAllData(true);
                                    modifyForm.ExitCode = MelviVik.Global.FormExitCodes.OK;
                                    modifyForm.ShowDialog();
                                }
                                break;

                            case MelviVik.Global.FormExitCodes.PickElement:
                                {
                                    SelectionUtils.PickOne(uiApp.ActiveUIDocument);
                                    modifyForm.ExitCode = MelviVik.Global.FormExitCodes.OK;
                                    modifyForm.ShowDialog();
                                }
                                break;
                        }
                    }
                    if (modifyForm.DialogResult == System.Windows.Forms.DialogResult.OK)
                    {
                        return Result.Succeeded;
                    }
                    return Result.Cancelled;
                }
            }

            System.Windows.Forms.MessageBox.Show(Localization.GetString("messageNotFloorPlanView"), ConfigAppDomain.GetComponentName()
                , MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return Result.Cancelled;
        }

        /// <summary>
        /// Click handler for the insert buttons added by PlaceSpace and PlaceRooms. It clears the
        /// template, then requires exactly one selected row in the field form's browser: that
        /// element becomes baseElementForInsert and the form closes with Modify2, which the
        /// caller's loop turns into a round of point picks. Zero or several rows show a message and
        /// the form stays open with no template set.
        /// </summary>
        void buttonInsertRoom_Click(object sender, EventArgs e)
        {
            baseElementForInsert = null;
            if (modifyForm != null)
            {
                var selectedRows = modifyForm.elementBrowser.GetSelectedElements();
                if (selectedRows != null && selectedRows.Count == 1)
                {
                    baseElementForInsert = selectedRows[0];
                    modifyForm.ExitCode = MelviVik.Global.FormExitCodes.Modify2;
                    modifyForm.Close();
                }
                else
                {
                    MessageBox.Show(Localization.GetString("messagePleaseSelectOnlyOneRow"), CurrentComponent.Component.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

            }
        }

        #region  AnalyzeParameters

        Result AnalyzeParameters()
        {
            var analyseQuantities = new AnalyseQuantities1();
            analyseQuantities.Proceed(uiApp);

            return Result.Succeeded;
        }

        #endregion AnalyzeParameters

        #endregion Protected

        /// <summary>
        /// Check if product is licensed.
        /// </summary>
        /// <returns></returns>
        public void Start()
        {
            //Check if licensed.
            LicencingManager.LaunchProtectedTool(() => StartWithProtection());
        }

        /// <summary>
        /// NoInlining keeps StartWithProtection a separate method that the JIT does not fold into
        /// the lambda Start passes to the licensing wrapper.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartWithProtection()
        {
            StartProtected();
        }

        /// <summary>
        /// Prepares the session and runs the command named by action inside one transaction. Order
        /// matters: culture and language are set before any localized text, the licence and
        /// global-error checks can end the run before a transaction exists, and the transaction is
        /// started before dispatch so handlers can change the document. Afterwards Result Succeeded
        /// commits and any other value rolls back; an exception rolls back a started transaction
        /// and shows the error.
        /// </summary>
        public void StartProtected()
        {
            // Culture is reset, the language read from configuration with "en" as default, and the
            // English decimal format applied, in that order, before any localized string is read.
            Ac.Mui.Utils.Culture.ResetCurrentCultureToOriginal();

            Ac.Mui.Localization.Language = ConfigAppDomain.GetDesiredLanguage("en"); //Read language from config

            Ac.Mui.Utils.Culture.SetEnglishDecimalNumberFormat();

            //nlm for extentions
            if (Nl.CheckLicence(pkg: CurrentPackage.Package, installedPkg: CurrentPackage.InstalledPackage, component: CurrentComponent.Component, currentComponentId: CurrentComponentId.Id) == false)
            {
                // A failed licence check returns before Result is assigned and before any
                // transaction exists, so nothing is committed or rolled back.
                return;//licence not ok or invalid             
            }

            //config
            ConfigAppDomain.InitAppDomain(Localization.Language, Resources.ApplicationData_ProductD43, Resources.ApplicationData_SubProductD43
                , commandEHelp.GetHelpURL(), CurrentComponent.Component.DisplayName);

            // The component name set here is the caption most handler message boxes use.
            ConfigAppDomain.SetComponentName(CurrentComponent.Component.DisplayName);

            // Failed is the default, so a key with no matching case rolls back.
            Result = Result.Failed;

            if (GlobalErrorHandler.HaveGlobalErrors() == true)
            {
                return;//there are global errors and requires reinstallation. stop all execution.
            }
            Localization.DebugMode = false;

            // _doc is captured only after the checks; handlers read it from here on.
            _doc = uiApp.ActiveUIDocument.Document;
            _uidoc = new UIDocument(_doc);

            _transaction = new Transaction(uiApp.ActiveUIDocument.Document);

            // Failures during the transaction go through NewAssemblyCreatedMessageSwallower, and
            // SetClearAfterRollback(true) clears pending failures after a rollback.
            var transactionOptions = _transaction.GetFailureHandlingOptions();
            transactionOptions.SetFailuresPreprocessor(new NewAssemblyCreatedMessageSwallower());
            transactionOptions.SetClearAfterRollback(true);

            _transaction.SetFailureHandlingOptions(transactionOptions);

            // Named with the package display name; the placement methods restart it under the same
            // name.
            _transaction.Start(CurrentPackage.Package.DisplayName);
            Nl.ResetTimer(CurrentPackage.Package);

            try
            {
                // Each case stores its handler's result; keys must match exactly, including
                // "CommandDataLoadConfigurationn" as spelled.
                switch (action)
                {
                    case "CommandDataLoadConfigurationn":
                        {
                            Result = DataLoadConfiguration();
                            break;
                        }
                    case "Configuration":
                        {
                            Result = Configuration();

                            break;
                        }
                    case "ModifyElements":
                        {
                            Result = ModifyElements();
                            break;
                        }
                    case "ModifyElementsRoom":
                        {
                            Result = ModifyElements(BuiltInCategory.OST_Rooms);
                            break;
                        }
                    case "ModifyElementsSpace":
                        {
                            Result = ModifyElements(BuiltInCategory.OST_MEPSpaces);
                            break;
                        }
                    case "ModifyElementsAreas":
                        {
                            Result = ModifyElements(BuiltInCategory.OST_Areas);
                            break;
                        }

                    case "CreateBoundariesAndAreas":
                        {
                            Result = CreateBoundariesAndAreas();
                            break;
                        }
                    case "InsertAreasFromDefault":
                        {
                            Result = InsertAreasFromDefaultSettings();
                            break;
                        }
                    case "DataReader":
                        {
                            Result = ReadDataFile();
                            break;
                        }
                    case "RoomPlacementConfiguration":
                        {
                            Result = ConfigureRoomPlacement();

                            break;
                        }
                    case "PlaceRooms":
                        {
                            Result = PlaceRooms();

                            break;
                        }
                    case "SpacePlacementConfiguration":
                        {
                            Result = ConfigureSpacePlacement();

                            break;
                        }
                    case "CommandAutomaticalyPlaceSpace":
                        {
                            Result = AutomaticalyPlaceSpace();
                            break;
                        }
                    case "PlaceSpace":
                        {
                            Result = PlaceSpace();
                            break;
                        }
                    case "CommandDivideSpace":
                        {
                            Result = DivideSpace();
                            break;
                        }
                    case "CommandCalculateSpecifiedSupplyAirflow":
                        {
                            Result = CalculateSpecifiedSupplyAirflow();
                            break;
                        }
                    case "CommandCalculateSpecifiedExhaustAirflow":
                        {
                            Result = CalculateSpecifiedExhaustAirflow();
                            break;
                        }
                    case "PlaceSpaceBySelectedRoom":
                        {
                            Result = PlaceSpaceBySelectedRoom();
                            break;
                        }
                    case "MatchProperties":
                        {
                            Result = MatchProperties();
                            break;
                        }
                    case "MatchPropertiesRoom":
                        {
                            Result = MatchProperties(BuiltInCategory.OST_Rooms);
                            break;
                        }
                    case "MatchPropertiesSpace":
                        {
                            Result = MatchProperties(BuiltInCategory.OST_MEPSpaces);
                            break;
                        }
                    case "CommandCopyElement":
                        {
                            // CommandCopyElement passes null, allowing rooms or spaces as source;
                            // the Room and Space variants below restrict it.
                            Result = CopyElement(null);
                            break;
                        }
                    case "CommandCopyElementRoom":
                        {
                            Result = CopyElement(BuiltInCategory.OST_Rooms);
                            break;
                        }
                    case "CommandCopyElementSpace":
                        {
                            Result = CopyElement(BuiltInCategory.OST_MEPSpaces);
                            break;
                        }
                    case "GeneralParameter":
                        {
                            Result = CreateParameters();

                            break;
                        }
                    case "SolidSolidCut":
                        {
                            Result = SolidSolidCut();

                            break;
                        }

                    case "SortMark":
                        {
                            Result = SortMark();

                            break;
                        }

                    case "CommandConfigForWindowsFloorsDoors":
                        {
                            Result = CommandConfiguration();

                            // The three area-calculator commands hide the progress display after
                            // returning.
                            MelviVik.Revit.Extentions.Utilities.ProgressUtilities.Hide();
                            break;
                        }
                    case "CommandUpdateArea":
                        {
                            Result = CommandUpdateArea();

                            MelviVik.Revit.Extentions.Utilities.ProgressUtilities.Hide();
                            break;
                        }
                    case "CommandUpdateFloorElevations":
                        {
                            Result = CommandUpdateFloorElevations();

                            MelviVik.Revit.Extentions.Utilities.ProgressUtilities.Hide();
                            break;
                        }
                }

                // A handler that committed and restarted the transaction leaves it started, so
                // this commit or rollback covers only work since the last restart.
                if (Result == Result.Succeeded)
                {
                    _transaction.Commit();
                }
                else
                {
                    _transaction.RollBack();
                }
            }
            catch (Exception ex)
            {
                // Hides progress left by the handler, rolls back only a started transaction, and
                // shows the error text after the localized prefix.
                ProgressUtilities.HideCancel();
                ProgressUtilities.Hide();

                if (_transaction.GetStatus() == TransactionStatus.Started)
                {
                    _transaction.RollBack();
                }
                System.Windows.Forms.MessageBox.Show(Localization.GetString("messageUnexpectedError") + ex.ToString()
                    , ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #region Static

        #region Public

        /// <summary>
        /// Finds the first floor plan whose generating level has the same name as level, ignoring
        /// case through ToLower; elevation is not compared. Example: a plan generated from "LEVEL
        /// 1" matches a level named "Level 1". Returns null when no floor plan matches; a null
        /// level throws when its Name is read, and the callers catch that.
        /// </summary>
        public static View GetViewByLevelNameAndElevation(Document document, Level level)
        {
            View dest = null;
            // Collects ViewPlan elements in the views category; only floor plans are kept below,
            // so area and ceiling plans never match.
            var allViews = new FilteredElementCollector(document).OfCategory(BuiltInCategory.OST_Views).OfClass(typeof(ViewPlan)).ToElements();
            var checkCandidates = new List<ViewPlan>();
            if (allViews != null && allViews.Count > 0)
            {
                foreach (Element e in allViews)
                {
                    if (e != null && e is ViewPlan && (e as ViewPlan).ViewType == ViewType.FloorPlan)
                    {
                        var castedView = e as ViewPlan;
                        if (castedView != null)
                        {
                            try
                            {
                                checkCandidates.Add(castedView);
                            }
                            catch (Exception)
                            {


                            }
                        }
                    }
                }

                if (checkCandidates != null && checkCandidates.Count > 0)
                {
                    for (int i = 0; i < checkCandidates.Count; i++)
                    {
                        // Plans without a generating level are skipped, and the first match in
                        // collector order wins.
                        if (checkCandidates[i] != null && checkCandidates[i].GenLevel != null && checkCandidates[i].GenLevel.Name.ToLower().Equals(level.Name.ToLower()))
                        {
                            dest = checkCandidates[i];
                            break;
                        }
                    }
                }
            }

            return dest;
        }

        private Result CommandConfiguration()
        {
            // Each of the three area commands builds an AreasCalculator titled with its localized
            // name and returns the calculator's result unchanged for StartProtected to act on.
            var areasCalculator = new AreasCalculator(uiApp, Localization.GetString("CommandConfigForWindowsFloorsDoors"));

            return areasCalculator.Configuration();
        }

        private Result CommandUpdateArea()
        {
            // Returns AreasCalculator.CommandUpdateArea's result unchanged.
            var areasCalculator = new AreasCalculator(uiApp, Localization.GetString("CommandUpdateArea"));

            return areasCalculator.CommandUpdateArea();
        }

        private Result CommandUpdateFloorElevations()
        {
            // Returns AreasCalculator.CommandUpdateFloorElevations's result unchanged.
            var areasCalculator = new AreasCalculator(uiApp, Localization.GetString("CommandUpdateFloorElevations"));

            return areasCalculator.CommandUpdateFloorElevations();
        }

        private Result ReadDataFile()
        {
            // Opens the data reader form; OK commits, anything else rolls back.
            var dataReaderForm = new DataReaderForm(uiApp, Localization.GetString("CommandDataReaderReader"));
            if (dataReaderForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                return Result.Succeeded;
            }
            return Result.Cancelled;
        }

        Result Filter()
        {
            var modifyForm = new MODIFY2_TEST();

            modifyForm.ShowDialog(uiApp, string.Empty);

            while (true)
            {
                if (modifyForm.ExitCode == MelviVik.Global.FormExitCodes.PickElement)
                {
                    SelectionUtils.PickOne(uiApp.ActiveUIDocument);
                    modifyForm.ExitCode = MelviVik.Global.FormExitCodes.OK;
                    modifyForm.ShowDialog();
                }
                else
                {
                    break;
                }
            }

            if (modifyForm.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                return Result.Succeeded;
            }
            return Result.Cancelled;
        }

        Result Configuration()
        {
            // Opens the area placement configuration form and returns Succeeded whatever the
            // dialog result, so the outer transaction commits.
            var configurationForm = new AreasInsertConfigurationForm();
            configurationForm.Text = Localization.GetString("AreaPlacementConfigurationForm");
            configurationForm.uiApp = uiApp;

            configurationForm.ShowDialog();

            return Result.Succeeded;
        }

        Result InsertAreasFromDefaultSettings()
        {
            // Inserts areas for rooms in a non-gross area plan using the stored default rules.
            // Rooms come from the selection or, when none are selected, from the view's level.
            // When the rules file cannot be read, a default configuration is created and read
            // again; the method returns Succeeded in every case, so the transaction commits.
            if (IsAreaPlanAndNotGross())
            {
                var selectedRooms = GetSelectedRooms();

                if (selectedRooms.Count == 0)
                {
                    selectedRooms = GetAllRoomsInActiveView();
                }

                if (selectedRooms.Count > 0)
                {
                    // AreaCreationManager reads uiApp from a static member, so it is set before
                    // any manager is created.
                    AreaCreationManager.uiApp = uiApp;
                    var xmlFile = (RulesParametrsSerializationInfo)ApplicationData.DeserializeXml(typeof(RulesParametrsSerializationInfo), PreselectedRulesXML.xmlFileName, true);
                    if (xmlFile == null)
                    {
                        // A second read follows InitializeDefaultConfiguration; if it still yields
                        // null, nothing is inserted.
                        AreasInsertConfigurationForm.InitializeDefaultConfiguration();

                        xmlFile = (RulesParametrsSerializationInfo)ApplicationData.DeserializeXml(typeof(RulesParametrsSerializationInfo), PreselectedRulesXML.xmlFileName, true);
                    }

                    if (xmlFile != null)
                    {
                        // The deserialized rules go through GetDefaultConfiguration before
                        // InsertAreas runs.
                        AreasInsertConfigurationForm.GetDefaultConfiguration(xmlFile);
                        var areaCreationManager = new AreaCreationManager();

                        var createdAreas = new ElementSet();

                        areaCreationManager.InsertAreas(selectedRooms, createdAreas);
                    }
                }
            }

            return Result.Succeeded;
        }

        private List<Room> GetAllRoomsInActiveView()
        {
            // Returns every room in the document whose level is the active view's generating
            // level, whether or not it shows in that view; a view without a generating level
            // yields an empty list.
            var activeView = uiApp.ActiveUIDocument.ActiveView;
            List<Room> roomsOnLevel = new List<Room>();

            if (activeView.GenLevel != null)
            {
                ElementLevelFilter lvlFilter = new ElementLevelFilter(activeView.GenLevel.Id);

                roomsOnLevel = new FilteredElementCollector(uiApp.ActiveUIDocument.Document)
                      .WherePasses(new RoomFilter())
                      .WherePasses(lvlFilter)
                      .ToElements().Cast<Room>().ToList();
            }
            return roomsOnLevel;
        }

        private List<Room> GetSelectedRooms()
        {
            // Keeps only Room instances from the selection; an empty result makes the area
            // commands fall back to rooms on the view's level.
            List<Room> selectedRooms = new List<Room>();

            List<Element> elementsSelected = SelectionUtils.GetSelectionElements(uiApp.ActiveUIDocument);

            foreach (var element in elementsSelected)
            {
                if (element is Room)
                {
                    selectedRooms.Add(element as Room);
                }
            }

            return selectedRooms;
        }

        private bool IsAreaPlanAndNotGross()
        {
            // True only for an area plan whose area scheme is not the gross building scheme. Every
            // other case, an area plan without a scheme included, shows the same message and
            // returns false.
            ViewPlan viewPlan = null;
            var activeView = uiApp.ActiveUIDocument.ActiveView;
            if (activeView is ViewPlan && activeView.ViewType == ViewType.AreaPlan)
            {
                viewPlan = activeView as ViewPlan;

                if (viewPlan.AreaScheme != null)
                {
                    if (viewPlan.AreaScheme.IsGrossBuildingArea == false)
                    {
                        return true;
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show(Localization.GetString("messagePleaseSelectAreaPlanView"), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        return false;
                    }
                }
            }

            System.Windows.Forms.MessageBox.Show(Localization.GetString("messagePleaseSelectAreaPlanView"), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return false;
        }

        Result CreateBoundariesAndAreas()
        {
            // Creates areas for rooms in a non-gross area plan through
            // AreaCreationManager.CreateAreas with rules from the default rules file, then reports
            // how many were created. OK on the report commits, Cancel rolls back; a wrong view, no
            // rooms or unreadable rules return Succeeded with nothing created.
            if (IsAreaPlanAndNotGross())
            {
                var selectedRooms = GetSelectedRooms();

                if (selectedRooms.Count == 0)
                {
                    // Falls back to all rooms on the view's level when none are selected.
                    selectedRooms = GetAllRoomsInActiveView();
                }

                if (selectedRooms.Count > 0)
                {
                    AreaCreationManager.uiApp = uiApp;
                    var xmlFile = (RulesParametrsSerializationInfo)ApplicationData.DeserializeXml(typeof(RulesParametrsSerializationInfo), PreselectedRulesXML.xmlFileName, true);
                    if (xmlFile == null)
                    {
                        AreasInsertConfigurationForm.InitializeDefaultConfiguration();

                        xmlFile = (RulesParametrsSerializationInfo)ApplicationData.DeserializeXml(typeof(RulesParametrsSerializationInfo), PreselectedRulesXML.xmlFileName, true);
                    }

                    if (xmlFile != null)
                    {
                        var resultRules = AreasInsertConfigurationForm.GetDefaultConfiguration(xmlFile);
                        var areaCreationManager = new AreaCreationManager();

                        var createdAreas = new ElementSet();

                        // createdAreas collects the new areas and its Size feeds the report; the
                        // final true argument is passed through to CreateAreas.
                        areaCreationManager.CreateAreas(selectedRooms, resultRules.rulesParameters, createdAreas, true);
                        {
                            if (System.Windows.Forms.MessageBox.Show(string.Format(Localization.GetString("messageInsertedAreas"), createdAreas.Size.ToString()), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == System.Windows.Forms.DialogResult.OK)
                            {
                                return Result.Succeeded;
                            }
                            return Result.Cancelled;
                        }
                    }
                }
                else
                {
                    // Reached when neither the selection nor the view's level provides rooms.
                    System.Windows.Forms.MessageBox.Show(Localization.GetString("messageNoRoomsInView"), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            return Result.Succeeded;
        }

        Result ModifyElements(BuiltInCategory? bic = null)
        {
            // Opens the element modification form for areas, rooms or spaces. bic narrows the
            // categories to one of them; null or any other value keeps all three. The selection is
            // filtered to those categories before the form opens, and model picks requested by the
            // form are served in a loop until it closes.
            if (enableMultipleCategories == false)
            {
                if (IsMultipleCategoriesSelected())
                {
                    return Result.Cancelled;
                }
            }

            HashSet<int> allCategories = new HashSet<int>();

            // Example: bic spaces gives {spaces}; bic null gives {areas, rooms, spaces}.
            if (bic.HasValue)
            {
                switch (bic.Value)
                {
                    case BuiltInCategory.OST_MEPSpaces: allCategories.Add((int)BuiltInCategory.OST_MEPSpaces); break;
                    case BuiltInCategory.OST_Areas: allCategories.Add((int)BuiltInCategory.OST_Areas); break;
                    case BuiltInCategory.OST_Rooms: allCategories.Add((int)BuiltInCategory.OST_Rooms); break;
                    default:
                        allCategories.Add((int)BuiltInCategory.OST_Areas);
                        allCategories.Add((int)BuiltInCategory.OST_Rooms);
                        allCategories.Add((int)BuiltInCategory.OST_MEPSpaces);
                        break;
                }
            }
            else
            {
                allCategories.Add((int)BuiltInCategory.OST_Areas);
                allCategories.Add((int)BuiltInCategory.OST_Rooms);
                allCategories.Add((int)BuiltInCategory.OST_MEPSpaces);
            }

            List<Element> elementsSelected = SelectionUtils.GetSelectionElements(uiApp.ActiveUIDocument);

            // Selected elements outside the categories are dropped from the Revit selection; if
            // none match, the selection is left empty.
            if (uiApp != null && uiApp.ActiveUIDocument != null && CollectionUtils.IsNullOrEmptyIList(elementsSelected) == false)
            {
                var elementsFiltered = new List<Element>();

                foreach (var element in elementsSelected)
                {
                    if (element != null && element.Category != null && element.Category.Id != null && allCategories.Contains(element.Category.Id.IntegerValue))
                    {
                        elementsFiltered.Add(element);
                    }
                }

                SelectionUtils.ClearSelection(uiApp.ActiveUIDocument);

                if (elementsFiltered != null && elementsFiltered.Count > 0)
                {
                    SelectionUtils.SelectElements(uiApp.ActiveUIDocument, elementsFiltered);
                }
            }

            // A local form, separate from the modifyForm field that the placement commands use.
            var modifyForm = new MODIFY2_TEST(false, true);
            try
            {
                // Enables the shared-parameter creation menu item; a failure to set it is ignored.
                modifyForm.elementBrowser.IncludeSharedParametersCreationMenuItem = true;
            }
            catch { }
            modifyForm.BidLibraryLocation = LibraryUtilities.GetLibraryLocation(_doc.DisplayUnitSystem, LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent?.LibraryLocation));

            var formController = new Modify2CommonCommandsForAreas(string.Empty);

            modifyForm.FormController = formController;
            modifyForm.CategoryIds = allCategories;

            if (enableMultipleCategories == false)
            {
                modifyForm.DissablePickCategoriesButton(true);
            }

            modifyForm.Text = Localization.GetString("FormModifyElements");
            modifyForm.elementBrowser.labelNumberOfRows.Text = Localization.GetString("lableNumberofEements", "Number of Elements:");

            modifyForm.ShowDialog(uiApp, string.Empty);

            // PickElement closes the form for one model pick, after which it reopens with exit
            // code OK.
            while (true)
            {
                if (modifyForm.ExitCode == MelviVik.Global.FormExitCodes.PickElement)
                {
                    SelectionUtils.PickOne(uiApp.ActiveUIDocument);
                    modifyForm.ExitCode = MelviVik.Global.FormExitCodes.OK;
                    modifyForm.ShowDialog();
                }
                else
                {
                    break;
                }
            }
            // The last DialogResult decides commit or rollback.
            if (modifyForm.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                return Result.Succeeded;
            }
            return Result.Cancelled;
        }

        public bool IsMultipleCategoriesSelected()
        {
            // True as soon as a selected element's category Id differs from that of the first
            // categorized element, after showing a message. Elements without a category are
            // ignored, so an empty selection or one of a single category returns false without a
            // message.
            Category categoryStart = null;
            foreach (var e in SelectionUtils.GetSelectionElements(uiApp.ActiveUIDocument))
            {
                if (e != null && e.Category != null)
                {
                    if (categoryStart == null) { categoryStart = e.Category; }
                    else
                    {
                        if (categoryStart.Id != e.Category.Id)
                        {
                            MessageBox.Show(Localization.GetString("messageBoxMultipleCategoriesSelected"), ConfigAppDomain.GetComponentName(), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private Result SolidSolidCut()
        {
            // Asks for two picks without prompt or filter: the first element is passed as the one
            // to be cut, the second as the cutting one. Cancelling a pick throws out of this
            // method into StartProtected's handler, which rolls back and shows the error.
            var doc = uiApp.ActiveUIDocument.Document;
            var uidoc = new UIDocument(doc);

            Autodesk.Revit.DB.Element masterElement = null;
            Autodesk.Revit.DB.Element slaveElement = null;
            Reference reference = null;

            reference = uidoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element);

            masterElement = doc.GetElement(reference);

            reference = uidoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element);

            slaveElement = doc.GetElement(reference);

            // When a solid-solid cut cannot be added, any exception switches to an instance void
            // cut on the same pair; if that throws too, the exception reaches StartProtected.
            try
            {
                Autodesk.Revit.DB.SolidSolidCutUtils.AddCutBetweenSolids(uiApp.ActiveUIDocument.Document, masterElement, slaveElement);
            }
            catch
            {
                Autodesk.Revit.DB.InstanceVoidCutUtils.AddInstanceVoidCut(uiApp.ActiveUIDocument.Document, masterElement, slaveElement);

            }

            // Reaching this line means one of the cuts was added, so the transaction commits.
            return Result.Succeeded;
        }

        #endregion Public
        #endregion Static
        #endregion Methods
    }
}
