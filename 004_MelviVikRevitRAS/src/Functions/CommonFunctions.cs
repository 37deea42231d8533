using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using MelviVik.ElementExtentions;
using MelviVik.Revit.RAS.Forms;

namespace MelviVik.Revit.RAS.Functions
{
    public static class CommonFunctions
    {
        /// <summary>
        /// Places at the point a new room or space like the source, with its values; false where
        /// one already stands there.
        /// </summary>
        public static bool PlaceRoomSpaceCopy(XYZ point, Element source, Document doc, UIApplication uiApp, List<Document> allDocuments)
        {
            throw new NotImplementedException("CommandCopyElement: CommonFunctions.PlaceRoomSpaceCopy");
        }

        /// <summary>
        /// Splits each space into one space per level between its level and its upper limit;
        /// counts the new spaces and is true when there are any.
        /// </summary>
        public static bool SpaceDivisionInvokation(Document doc, List<Space> spaces, ref int insertedCount, ref bool linkedFileFoundWithoutBoundaryElements)
        {
            throw new NotImplementedException("CommandDivideSpace: CommonFunctions.SpaceDivisionInvokation");
        }

        public static DataLoadSettings GetDataLoadConfigurationSettings()
        {
            throw new NotImplementedException("CommandDataLoadConfigurationn: CommonFunctions.GetDataLoadConfigurationSettings");
        }

        public static bool GetInitialDirectoryAndFile(DisplayUnit displayUnit, string fileName, string folderName, string description,
            ref string initialDirectory, ref string file, bool showMessage)
        {
            throw new NotImplementedException("PlaceSpace: CommonFunctions.GetInitialDirectoryAndFile");
        }

        public static bool CheckIfRoomBoundingForElementIsSet(List<DocumentInfo> documentsInformation, bool roomBindingNotCompleteMessage, Room room)
        {
            throw new NotImplementedException("CommandAutomaticalyPlaceSpace: CommonFunctions.CheckIfRoomBoundingForElementIsSet");
        }
    }
}
