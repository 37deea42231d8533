using System;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelviVik.Revit.RAS.Classes;
using MelviVik.Revit.RAS.Properties;

namespace MelviVik.Revit.RAS.Commands
{
    /// <summary>
    /// What the host calls for each of the add-in's commands: runs Core with the command's action.
    /// </summary>
    public abstract class CoreCommand : IExternalCommand
    {
        static bool exceptionHandlerRegistered;

        /// <summary>
        /// The action string of Core.StartProtected; the command classes are named after it.
        /// </summary>
        protected virtual string Action
        {
            get { return GetType().Name; }
        }

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            if (!exceptionHandlerRegistered)
            {
                System.Windows.Forms.Application.ThreadException += ExceptionHandler.OnGuiUnhandedException;
                exceptionHandlerRegistered = true;
            }

            var core = new Core.Core { uiApp = commandData.Application, action = Action };
            core.Start();
            return core.Result;
        }
    }

    /// <summary>
    /// The add-in's help.
    /// </summary>
    public class commandEHelp
    {
        /// <summary>
        /// The address of the help page shipped beside the add-in.
        /// </summary>
        public static string GetHelpURL()
        {
            return new Uri(Path.Combine(Path.GetDirectoryName(typeof(commandEHelp).Assembly.Location), Resources.HelpURL)).AbsoluteUri;
        }
    }

    public class CommandDataLoadConfigurationn : CoreCommand { }
    public class Configuration : CoreCommand { }
    public class ModifyElements : CoreCommand { }
    public class ModifyElementsRoom : CoreCommand { }
    public class ModifyElementsSpace : CoreCommand { }
    public class ModifyElementsAreas : CoreCommand { }
    public class CreateBoundariesAndAreas : CoreCommand { }
    public class InsertAreasFromDefault : CoreCommand { }
    public class DataReader : CoreCommand { }
    public class RoomPlacementConfiguration : CoreCommand { }
    public class PlaceRooms : CoreCommand { }
    public class SpacePlacementConfiguration : CoreCommand { }
    public class CommandAutomaticalyPlaceSpace : CoreCommand { }
    public class PlaceSpace : CoreCommand { }
    public class CommandDivideSpace : CoreCommand { }
    public class CommandCalculateSpecifiedSupplyAirflow : CoreCommand { }
    public class CommandCalculateSpecifiedExhaustAirflow : CoreCommand { }
    public class PlaceSpaceBySelectedRoom : CoreCommand { }
    public class MatchProperties : CoreCommand { }
    public class MatchPropertiesRoom : CoreCommand { }
    public class MatchPropertiesSpace : CoreCommand { }
    public class CommandCopyElement : CoreCommand { }
    public class CommandCopyElementRoom : CoreCommand { }
    public class CommandCopyElementSpace : CoreCommand { }
    public class GeneralParameter : CoreCommand { }
    public class SolidSolidCut : CoreCommand { }
    public class SortMark : CoreCommand { }
    public class CommandConfigForWindowsFloorsDoors : CoreCommand { }
    public class CommandUpdateArea : CoreCommand { }
    public class CommandUpdateFloorElevations : CoreCommand { }
}
