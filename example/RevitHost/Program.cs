/*
 * Runs one add-in command the way the host would, with the command class named by the single
 * command-line argument and looked up in the add-in manifest beside the executable. An unknown
 * name or a wrong argument count prints the known class names and exits with 2. Otherwise the
 * class is loaded from the manifest's assembly, given a freshly built model and executed, and the
 * program exits with 0 whatever Execute returns.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace RevitHost
{
    /// <summary>
    /// Does the host's part and no more: builds a small model in the host stand-in, loads the
    /// add-in's command class named on the command line from the add-in manifest, and calls Execute.
    /// </summary>
    internal static class Program
    {
        static int Main(string[] args)
        {
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            var manifest = XDocument.Load(Path.Combine(folder, "MelviVik.Revit.RAS.addin"));
            // The argument count is tested inside the lambda, so with none or several arguments no
            // entry matches; "X" matches a FullClassName of "MelviVik.Revit.RAS.Commands.X".
            var addIn = manifest.Root.Elements("AddIn").FirstOrDefault(a => args.Length == 1 && (string)a.Element("FullClassName") == "MelviVik.Revit.RAS.Commands." + args[0]);
            if (addIn == null)
            {
                Console.WriteLine("Usage: RevitHost.exe <command class>, one of:");
                // The text after the last dot is what the user types as the argument.
                manifest.Root.Elements("AddIn").ToList().ForEach(a => Console.WriteLine("  " + ((string)a.Element("FullClassName")).Split('.').Last()));
                return 2;
            }

            // Path.Combine keeps an absolute Assembly value as it is and takes a relative one from
            // the executable's folder.
            var command = (IExternalCommand)Assembly.LoadFrom(Path.Combine(folder, (string)addIn.Element("Assembly")))
                .CreateInstance((string)addIn.Element("FullClassName"));
            var uiApp = new UIApplication(BuildModel());
            var message = string.Empty;
            var result = command.Execute(new ExternalCommandData(uiApp), ref message, new ElementSet());
            Console.WriteLine("{0} returned {1}", args[0], result);
            return 0;
        }

        /// <summary>
        /// Two levels, a floor plan and an area plan, three enclosed regions, two rooms and a space.
        /// </summary>
        static Document BuildModel()
        {
            var doc = new Document(Path.Combine(Path.GetTempPath(), "Sample.rvt"), DisplayUnit.METRIC);
            Phase.Create(doc, "New Construction");
            var level1 = Level.Create(doc, 0);
            var level2 = Level.Create(doc, 10);
            var floorPlan = ViewPlan.Create(doc, level1, ViewType.FloorPlan);
            ViewPlan.Create(doc, level1, ViewType.AreaPlan, AreaScheme.Create(doc, "Rentable", false));
            // Level 1 gets two 20 by 15 regions side by side, with x from 0 to 20 and from 20 to
            // 40; level 2 gets one over the first.
            doc.AddEnclosedRegion(level1, new XYZ(0, 0, 0), new XYZ(20, 0, 0), new XYZ(20, 15, 0), new XYZ(0, 15, 0));
            doc.AddEnclosedRegion(level1, new XYZ(20, 0, 0), new XYZ(40, 0, 0), new XYZ(40, 15, 0), new XYZ(20, 15, 0));
            doc.AddEnclosedRegion(level2, new XYZ(0, 0, 0), new XYZ(20, 0, 0), new XYZ(20, 15, 0), new XYZ(0, 15, 0));
            using (var transaction = new Transaction(doc, "Sample model"))
            {
                transaction.Start();
                // The points (10, 7) and (30, 7) fall in different level 1 regions, so each room
                // has its own, and the space shares the first with "Office".
                doc.Create.NewRoom(level1, new UV(10, 7)).Name = "Office";
                doc.Create.NewRoom(level1, new UV(30, 7)).Name = "Meeting";
                doc.Create.NewSpace(level1, new UV(10, 7));
                transaction.Commit();
            }

            var uiDocument = new UIApplication(doc).ActiveUIDocument;
            uiDocument.ActiveView = floorPlan;
            return doc;
        }
    }
}
