/*
 * Makes one call of each library part on input built here and prints each result under its number.
 * ConfigAppDomain is set up first. A settings file is then written, asked for a fresh name, read
 * back and deleted in the product's data folder. After that an argument, a line comparer and a
 * small model are tried. The model calls rely on the phase, level, enclosed region, family symbol
 * and space made before them, and the space is created inside a started transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using MelviVik.Common.ValueProviders.Implementations.ElementValues;
using MelviVik.Geometry;
using MelviVik.Revit.ExcelReader.Utils;
using MelviVik.Revit.Extentions.Calculate.Heating;
using MelviVik.Revit.Extentions.InsertElements.VirtualGrid;
using MelviVik.Revit.RAS.Classes.Area;
using MelviVik.Utilities.AppDomainUtils;

namespace Libraries
{
    /// <summary>
    /// What the example saves in the product's data folder.
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// The only value written to settings.xml and read back: "saved" goes in and should come
        /// out unchanged.
        /// </summary>
        public string Name;
    }

    /// <summary>
    /// One call of each library part on input made here, with its result.
    /// </summary>
    internal static class Program
    {
        static void Main()
        {
            // 008: settings kept in the AppDomain, and files in the product's data folder.
            ConfigAppDomain.InitAppDomain("en", "MelviVik.Example", "Libraries", "https://localhost/help", "Libraries example");
            Console.WriteLine("008 ConfigAppDomain: component {0}, help {1}", ConfigAppDomain.GetComponentDisplayName(), ConfigAppDomain.GetHelpUrl());
            ApplicationData.SerializeXml(new Settings { Name = "saved" }, "settings.xml");
            // Asked while settings.xml still exists, so the name comes from the case where the
            // file is already there.
            var path = ApplicationData.GetFileName("settings.xml", ApplicationData.FileExistsAction.AddIndex);
            Console.WriteLine("008 ApplicationData: read back '{0}', a new name beside it {1}",
                ((Settings)ApplicationData.DeserializeXml(typeof(Settings), "settings.xml")).Name, path);
            // Deleted only after both the read-back and the name lookup, so both still find the
            // file.
            ApplicationData.DeleteFile("settings.xml");

            // 007: an argument read through its interface.
            IArgument<int> argument = new Argument<int>(42);
            Console.WriteLine("007 Argument: {0}", argument.Value);

            // 009: lines equal by their end points.
            var lines = new HashSet<Line>(new LineComparer()) { Line.CreateBound(XYZ.Zero, new XYZ(10, 0, 0)), Line.CreateBound(XYZ.Zero, new XYZ(10, 0, 0)) };
            // The set keeps one of the two lines if the comparer finds their end points equal, so
            // 1 is printed; 2 would mean it did not.
            Console.WriteLine("009 LineComparer: 2 equal lines, {0} kept", lines.Count);

            // A model in the host stand-in for the parts that read one.
            var doc = new Document("Libraries.rvt", DisplayUnit.METRIC);
            Phase.Create(doc, "New Construction");
            var level = Level.Create(doc, 0);
            doc.AddEnclosedRegion(level, XYZ.Zero, new XYZ(20, 0, 0), new XYZ(20, 15, 0), new XYZ(0, 15, 0));
            var symbol = FamilySymbol.Create(doc, BuiltInCategory.OST_GenericModel, "Radiator", "R600");
            Autodesk.Revit.DB.Mechanical.Space space;
            using (var transaction = new Transaction(doc, "example"))
            {
                transaction.Start();
                // The point (10, 7) lies inside the 20 by 15 region added on this level above.
                space = doc.Create.NewSpace(level, new UV(10, 7));
                transaction.Commit();
            }

            // 005, 003, 004.
            Console.WriteLine("005 ElementsProviderOfType: {0} walls", new ElementsProviderOfType(typeof(Wall)).Provide(doc).Count);
            Console.WriteLine("003 VirtualGridGroupingManager: {0} instances of group G1 in the space", new VirtualGridGroupingManager().GetGroupElementsVG(space, "G1").Count);
            Console.WriteLine("003 RadiatorSymbolInfo: {0}", new RadiatorSymbolInfo(symbol, 1500, 2));
            var wall = new FilteredElementCollector(doc).OfClass(typeof(Wall)).FirstElement();
            var hosted = new AgaHostedElements();
            // Relies on the region having produced walls: FirstElement gives null when none pass,
            // and reading Location here would then throw.
            hosted.Add(wall, ((LocationCurve)wall.Location).Curve);
            hosted.Add(wall, ((LocationCurve)wall.Location).Curve);
            Console.WriteLine("004 AgaHostedElements: one wall added twice, {0} entry", hosted.Count);
        }
    }
}
