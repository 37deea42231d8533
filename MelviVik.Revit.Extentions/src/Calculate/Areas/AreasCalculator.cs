using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ac.Mui;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using MelviVik.Revit.Extentions.Utilities;
using MelviVik.Revit.RAS.Classes.Area;
using MelviVik.Utilities.AppDomainUtils;

namespace MelviVik.Revit.Extentions.Calculate.Areas
{
    /// <summary>
    /// Writes window, door and floor figures and floor elevations to room parameters.
    /// The parameters are chosen in Configuration among the rooms' writable number parameters that are
    /// not built in; a room that lacks a chosen parameter is passed over for that figure.
    /// </summary>
    public class AreasCalculator
    {
        /// <summary>The file in the product's data folder that holds the chosen parameters.</summary>
        public const string SettingsFileName = "AreasCalculatorSettings.xml";

        /// <summary>How far (feet) beyond the half wall width an insert may stand from a boundary segment.</summary>
        private const double Tolerance = 0.01;

        private readonly Document _doc;
        private readonly string _title;

        public AreasCalculator(UIApplication uiApp, string title)
        {
            _doc = uiApp.ActiveUIDocument.Document;
            _title = title;
        }

        /// <summary>
        /// Asks which room parameters receive the figures and saves the choice; Cancel saves nothing.
        /// </summary>
        public Result Configuration()
        {
            var names = GetRooms().SelectMany(r => r.Parameters)
                .Where(p => !p.IsReadOnly && p.StorageType == StorageType.Double
                    && (p.Definition as InternalDefinition)?.BuiltInParameter == BuiltInParameter.INVALID)
                .Select(p => p.Definition.Name).Distinct().OrderBy(n => n).ToList();
            using (var form = new AreasCalculatorConfigurationForm(_title, names, LoadSettings()))
            {
                if (form.ShowDialog() != DialogResult.OK)
                    return Result.Cancelled;

                ApplicationData.SerializeXml(form.Settings, SettingsFileName);
                return Result.Succeeded;
            }
        }

        /// <summary>
        /// Writes to each room the areas of the windows and of the doors in its bounding walls, each
        /// counted once, and its floor area.
        /// </summary>
        public Result CommandUpdateArea()
        {
            var settings = LoadSettings();
            if (!IsSet(settings.WindowsAreaParameter) && !IsSet(settings.DoorsAreaParameter) && !IsSet(settings.FloorAreaParameter))
                return NotConfigured();

            var inserts = new FilteredElementCollector(_doc).OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>()
                .Where(i => i.Host is Wall && (IsOf(i, BuiltInCategory.OST_Windows) || IsOf(i, BuiltInCategory.OST_Doors))).ToList();
            var rooms = GetRooms();
            ProgressUtilities.ShowProgressWithInit(_title, rooms.Count, false, false);
            foreach (var room in rooms)
            {
                var hosted = new AgaHostedElements();
                foreach (var loop in room.GetBoundarySegments(new SpatialElementBoundaryOptions()))
                {
                    foreach (var segment in loop)
                    {
                        var curve = segment.GetCurve();
                        foreach (var insert in inserts.Where(i => i.Host.Id == segment.ElementId && IsOnCurve(i, curve)))
                            hosted.Add(insert, curve);
                    }
                }

                var elements = (hosted.HostedElements ?? new List<AgaHostedElement>()).Select(h => h.Element).ToList();
                SetValue(room, settings.WindowsAreaParameter, SumOfAreas(elements, BuiltInCategory.OST_Windows));
                SetValue(room, settings.DoorsAreaParameter, SumOfAreas(elements, BuiltInCategory.OST_Doors));
                SetValue(room, settings.FloorAreaParameter, room.Area);
                ProgressUtilities.IncrementProgressCounter();
            }

            return Result.Succeeded;
        }

        /// <summary>
        /// Writes to each room its floor elevation: its level's elevation plus its base offset.
        /// </summary>
        public Result CommandUpdateFloorElevations()
        {
            var settings = LoadSettings();
            if (!IsSet(settings.FloorElevationParameter))
                return NotConfigured();

            var rooms = GetRooms();
            ProgressUtilities.ShowProgressWithInit(_title, rooms.Count, false, false);
            foreach (var room in rooms)
            {
                SetValue(room, settings.FloorElevationParameter, room.Level.Elevation + room.BaseOffset);
                ProgressUtilities.IncrementProgressCounter();
            }

            return Result.Succeeded;
        }

        /// <summary>The saved settings, or empty ones when none are saved.</summary>
        public static AreasCalculatorSettings LoadSettings()
        {
            return ApplicationData.DeserializeXml(typeof(AreasCalculatorSettings), SettingsFileName, true) as AreasCalculatorSettings
                ?? new AreasCalculatorSettings();
        }

        /// <summary>The placed rooms of the document.</summary>
        private List<Room> GetRooms()
        {
            return new FilteredElementCollector(_doc).OfCategory(BuiltInCategory.OST_Rooms).WhereElementIsNotElementType()
                .OfType<Room>().Where(r => r.Location != null).ToList();
        }

        private Result NotConfigured()
        {
            MessageBox.Show(Localization.GetString("messageAreasCalculatorNotConfigured"), _title, MessageBoxButtons.OK, MessageBoxIcon.Information);
            return Result.Cancelled;
        }

        private static bool IsSet(string parameterName)
        {
            return !string.IsNullOrEmpty(parameterName);
        }

        private static bool IsOf(Element element, BuiltInCategory category)
        {
            return element.Category?.Id.IntegerValue == (int)category;
        }

        /// <summary>True when the insert stands in the wall along the boundary segment.</summary>
        private static bool IsOnCurve(FamilyInstance insert, Curve curve)
        {
            var point = ((LocationPoint)insert.Location).Point;
            return curve.Distance(new XYZ(point.X, point.Y, curve.GetEndPoint(0).Z)) <= ((Wall)insert.Host).Width / 2 + Tolerance;
        }

        /// <summary>The sum of width by height of the elements of the category.</summary>
        private static double SumOfAreas(IEnumerable<Element> elements, BuiltInCategory category)
        {
            return elements.Where(e => IsOf(e, category)).Cast<FamilyInstance>()
                .Sum(i => Dimension(i, BuiltInParameter.FAMILY_WIDTH_PARAM) * Dimension(i, BuiltInParameter.FAMILY_HEIGHT_PARAM));
        }

        /// <summary>The instance's dimension, else its type's.</summary>
        private static double Dimension(FamilyInstance instance, BuiltInParameter parameter)
        {
            return (instance.get_Parameter(parameter) ?? instance.Symbol.get_Parameter(parameter))?.AsDouble() ?? 0;
        }

        /// <summary>Writes the value to the room's parameter of that name; nothing when it has none.</summary>
        private static void SetValue(Room room, string parameterName, double value)
        {
            var parameter = IsSet(parameterName) ? room.LookupParameter(parameterName) : null;
            if (parameter != null && !parameter.IsReadOnly)
                parameter.Set(value);
        }
    }
}
