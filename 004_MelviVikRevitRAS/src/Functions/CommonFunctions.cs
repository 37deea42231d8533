using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.UI;
using MelviVik.ElementExtentions;
using MelviVik.Revit.Extentions.Utilities;
using MelviVik.Revit.RAS.Classes;
using MelviVik.Revit.RAS.Forms;
using MelviVik.Utilities.AppDomainUtils;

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

        /// <summary>
        /// The file in the product's data folder that LoadSettingsForm saves the data-load settings to.
        /// </summary>
        public static string DataLoadSettingsFile = "DataLoadSettings.xml";

        /// <summary>
        /// The saved data-load settings; null when none were saved.
        /// </summary>
        public static DataLoadSettings GetDataLoadConfigurationSettings()
        {
            return ApplicationData.DeserializeXml(typeof(DataLoadSettings), DataLoadSettingsFile, true) as DataLoadSettings;
        }

        /// <summary>
        /// The folder of the library (Metric or Imperial by the unit system) and the file in it;
        /// false, with a message when asked, when the file is not there.
        /// </summary>
        public static bool GetInitialDirectoryAndFile(DisplayUnit displayUnit, string fileName, string folderName, string description,
            ref string initialDirectory, ref string file, bool showMessage)
        {
            var library = LibraryUtilities.GetLibraryLocation(displayUnit, LibraryUtilities.GetInstalledLibraryLocation(CurrentComponent.InstalledComponent.LibraryLocation));
            initialDirectory = Path.Combine(library, folderName);
            file = Path.Combine(initialDirectory, fileName);
            if (File.Exists(file))
            {
                return true;
            }
            if (showMessage)
            {
                MessageBox.Show(string.Format(Localization.GetString("messageLibraryFileNotFound"), description, file), CurrentComponent.Component.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            return false;
        }

        /// <summary>
        /// True when the message is already due or a linked document that the room may be bounded by
        /// is not set room-bounding.
        /// </summary>
        public static bool CheckIfRoomBoundingForElementIsSet(List<DocumentInfo> documentsInformation, bool roomBindingNotCompleteMessage, Room room)
        {
            return roomBindingNotCompleteMessage || documentsInformation.Any(d => d.LinkInstance != null &&
                d.LinkInstance.Document.GetElement(d.LinkInstance.GetTypeId()).get_Parameter(BuiltInParameter.WALL_ATTR_ROOM_BOUNDING).AsInteger() == 0);
        }
    }
}
