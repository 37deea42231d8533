using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using MelviVik.Revit.Extentions.Common.Controls.DataReader;
using MelviVik.Revit.RAS.GlobalParameters;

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

        public void AutomaticalyPlaceSpaces(bool confirm)
        {
            throw new NotImplementedException("CommandAutomaticalyPlaceSpace: InsertSpacesDataReaderForm.AutomaticalyPlaceSpaces");
        }

        public int InsertSpacesBySelectedRooms(ref bool linkedFileFoundWithoutBoundaryElements)
        {
            throw new NotImplementedException("PlaceSpaceBySelectedRoom: InsertSpacesDataReaderForm.InsertSpacesBySelectedRooms");
        }

        public void SetValuesFromDataGridViewForSpace(Space space)
        {
            throw new NotImplementedException("PlaceSpace: InsertSpacesDataReaderForm.SetValuesFromDataGridViewForSpace");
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

        public void SetValuesFromDataGridViewForRoom(Room room)
        {
            throw new NotImplementedException("PlaceRooms: InsertRoomsDataReaderForm.SetValuesFromDataGridViewForRoom");
        }
    }
}
