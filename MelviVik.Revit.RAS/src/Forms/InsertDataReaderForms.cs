using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using MelviVik.ElementUtils;
using MelviVik.Revit.Extentions.Common.Controls.DataReader;
using MelviVik.Revit.Extentions.Utilities;
using MelviVik.Revit.RAS.GlobalParameters;
using MelviVik.Utilities.AppDomainUtils;

namespace MelviVik.Revit.RAS.Forms
{
    /// <summary>
    /// The data-reader dialog over the space type file: the chosen row types the spaces placed.
    /// </summary>
    public class InsertSpacesDataReaderForm : DataReaderForm
    {
        public ParameterMappingData parameterMappingData;
        public bool confirmInsertion;
        public bool GoToLevelView;
        public Level InsertionLevel;
        public Room extractedRoom;
        public int InsertedSpacesWithoutHvac;

        public InsertSpacesDataReaderForm(UIApplication uiApp, string title, string initialDirectory, string file, string configurationTitle, string configurationFile, bool a, bool b)
            : base(uiApp, title, initialDirectory, file, configurationTitle, configurationFile, a, b)
        {
        }

        /// <summary>
        /// Places a space for every placed room, typed by the room's HVAC id; with confirm, the
        /// count is confirmed and confirmInsertion says whether it is kept.
        /// </summary>
        public void AutomaticalyPlaceSpaces(bool confirm)
        {
            var rooms = CollectorUtils.GetElementsFromDocument<Room>(uiApp.ActiveUIDocument.Document, typeof(SpatialElement), true);
            var insertedSpaces = PlaceSpacesForRooms(rooms) + InsertedSpacesWithoutHvac;
            confirmInsertion = !confirm || MessageBox.Show(string.Format(Localization.GetString("messageInsertedSpacesBySelectedRooms"), rooms.Count, insertedSpaces),
                ConfigAppDomain.GetComponentName(), MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk) == DialogResult.OK;
        }

        /// <summary>
        /// Places a space for every selected room; counts those typed by HVAC id (the others in
        /// InsertedSpacesWithoutHvac).
        /// </summary>
        public int InsertSpacesBySelectedRooms(ref bool linkedFileFoundWithoutBoundaryElements)
        {
            var uidoc = uiApp.ActiveUIDocument;
            var rooms = SelectionUtils.GetSelectionElements(uidoc).OfType<Room>().Where(r => r.Location != null).ToList();
            var documentsInformation = ElementExtentions.DocumentInfo.GetAllDocumentsInformation(uidoc.Document);
            foreach (var room in rooms)
            {
                linkedFileFoundWithoutBoundaryElements = Functions.CommonFunctions.CheckIfRoomBoundingForElementIsSet(documentsInformation, linkedFileFoundWithoutBoundaryElements, room);
            }
            return PlaceSpacesForRooms(rooms);
        }

        int PlaceSpacesForRooms(List<Room> rooms)
        {
            var hvacColumn = CommonFunctions.GetHvacIdParameterName(parameterMappingData);
            var typed = 0;
            InsertedSpacesWithoutHvac = 0;
            Logger.Init(false, false, false);
            foreach (var room in rooms)
            {
                var space = CommonFunctions.PlaceSpaceAtRoom(uiApp.ActiveUIDocument.Document, room);
                if (space == null)
                {
                    continue;
                }
                var hvacId = CommonFunctions.GetHvacId(room, parameterMappingData);
                var row = dataReader.dataTable.Rows.Cast<DataRow>().FirstOrDefault(r => !string.IsNullOrEmpty(hvacId) && r[hvacColumn] as string == hvacId);
                if (row == null)
                {
                    InsertedSpacesWithoutHvac++;
                    continue;
                }
                dataReader.SetValues(space, row);
                CommonFunctions.AssignRoomNameNumberComments(room, space, uiApp.ActiveUIDocument.Document.DisplayUnitSystem);
                typed++;
            }
            Logger.Show(true);
            Logger.Dispose();
            return typed;
        }

        /// <summary>
        /// Writes the chosen row to the space, then the name, number and comments of the room it
        /// stands in, if any.
        /// </summary>
        public void SetValuesFromDataGridViewForSpace(Space space)
        {
            dataReader.SetValues(space, SelectedRow);
            if (extractedRoom != null)
            {
                CommonFunctions.AssignRoomNameNumberComments(extractedRoom, space, space.Document.DisplayUnitSystem);
            }
        }
    }

    /// <summary>
    /// The data-reader dialog over the room type file: the chosen row types the rooms placed.
    /// </summary>
    public class InsertRoomsDataReaderForm : DataReaderForm
    {
        public ParameterMappingData parameterMappingData;
        public bool GoToLevelView;
        public Level insertionLevel;

        public InsertRoomsDataReaderForm(UIApplication uiApp, string title, string initialDirectory, string file, string configurationTitle, string configurationFile, bool a)
            : base(uiApp, title, initialDirectory, file, configurationTitle, configurationFile, a, false)
        {
        }

        /// <summary>
        /// Writes the chosen row to the room.
        /// </summary>
        public void SetValuesFromDataGridViewForRoom(Room room)
        {
            dataReader.SetValues(room, SelectedRow);
        }
    }
}
