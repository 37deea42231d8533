/*
 * Tests library classes that work on the SampleModel: a line comparer, an element provider by
 * class, the virtual grid group lookup within a space, the radiator symbol description and the
 * hosted element list. Model changes go through model.Add, which passes the document to the lambda
 * and returns the lambda's result.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using MelviVik.Common.ValueProviders.Implementations.ElementValues;
using MelviVik.Geometry;
using MelviVik.Revit.Extentions.Calculate.Heating;
using MelviVik.Revit.Extentions.InsertElements.VirtualGrid;
using MelviVik.Revit.Extentions.Utilities;
using MelviVik.Revit.RAS.Classes.Area;
using MelviVik.Tests.Support;
using Xunit;

namespace MelviVik.Tests.Libraries
{
    /// <summary>
    /// The library parts that work on the host's model: 009, 005, 003 and 004.
    /// </summary>
    public class ModelLibrariesTests
    {
        readonly SampleModel model = new SampleModel();

        [Fact]
        public void LineComparerCountsLinesWithTheSameEndPointsInTheSameOrderOnce()
        {
            XYZ a = new XYZ(0, 0, 0), b = new XYZ(10, 0, 0), c = new XYZ(10, 5, 0);
            // The second line equals the first point for point and collapses into it. Line b to a
            // has the same end points reversed and stays separate, as does b to c, so three lines
            // remain.
            var lines = new HashSet<Line>(new LineComparer())
            {
                Line.CreateBound(a, b), Line.CreateBound(new XYZ(0, 0, 0), new XYZ(10, 0, 0)), Line.CreateBound(b, a), Line.CreateBound(b, c)
            };

            Assert.Equal(3, lines.Count);
        }

        [Fact]
        public void ElementsProviderOfTypeGivesTheElementsOfItsClass()
        {
            var walls = new ElementsProviderOfType(typeof(Wall)).Provide(model.Doc);

            // Regions A and B share one wall; region C is on the second level.
            Assert.Equal(11, walls.Count);
            Assert.All(walls, w => Assert.IsType<Wall>(w));
        }

        [Fact]
        public void VirtualGridGroupingManagerGivesTheInstancesOfTheGroupInTheSpace()
        {
            // Creating shared parameters needs a shared parameter file, so a temporary one is set
            // here and deleted at the end.
            model.Doc.Application.SharedParametersFilename = Path.GetTempFileName();
            var categories = new CategorySet();
            categories.Insert(model.Doc.Settings.Categories[BuiltInCategory.OST_GenericModel]);
            var symbol = FamilySymbol.Create(model.Doc, BuiltInCategory.OST_GenericModel, "Diffuser", "600x600");
            var space = model.Add(d => d.Create.NewSpace(model.Level1, new UV(10, 7)));
            var instances = model.Add(d =>
            {
                SharedParameters.CreateSharedParametersNew(d, "Shared.txt", "Grid", new Dictionary<string, SharedParameters.Definition>
                {
                    ["GroupID"] = new SharedParameters.Definition("GroupID", SpecTypeId.String.Text, categories, GroupTypeId.IdentityData, true, false)
                }, false, true, false, false, false, false);
                // Instance 2 is excluded by its group G2, and instance 3, though in G1, by its
                // position at x 30, so the lookup must filter by both group and space.
                return new[] { new XYZ(5, 5, 0), new XYZ(15, 5, 0), new XYZ(10, 10, 0), new XYZ(30, 5, 0) }
                    .Select(p => d.AddInstance(symbol, model.Level1, p)).ToList();
            });
            // The group values are set in a second change, after the GroupID parameter is bound.
            model.Add(d => new[] { "G1", "G1", "G2", "G1" }.Select((g, i) => instances[i].LookupParameter("GroupID").Set(g)).ToList());

            var group = new VirtualGridGroupingManager().GetGroupElementsVG(space, "G1");

            // The results keep creation order.
            Assert.Equal(new[] { instances[0].Id, instances[1].Id }, group.Select(i => i.Id));
            File.Delete(model.Doc.Application.SharedParametersFilename);
        }

        [Fact]
        public void RadiatorSymbolInfoNamesItsSymbolPowerAndLength()
        {
            var symbol = FamilySymbol.Create(model.Doc, BuiltInCategory.OST_GenericModel, "Radiator", "R600");

            // ToString lists the symbol id, the power and the length, separated by semicolons.
            Assert.Equal("symbolId=" + symbol.Id + ";Power=1500;Length=2", new RadiatorSymbolInfo(symbol, 1500, 2).ToString());
        }

        [Fact]
        public void AgaHostedElementsKeepsOneEntryPerUniqueIdWithItsFirstCurve()
        {
            var walls = new FilteredElementCollector(model.Doc).OfClass(typeof(Wall)).ToElements();
            var hosted = new AgaHostedElements();

            // The second Add repeats walls[0] with another curve and is ignored, so the first
            // curve is kept.
            hosted.Add(walls[0], ((LocationCurve)walls[0].Location).Curve);
            hosted.Add(walls[0], ((LocationCurve)walls[1].Location).Curve);
            hosted.Add(walls[1], ((LocationCurve)walls[1].Location).Curve);

            // walls[1] brings a new unique id, giving two entries.
            Assert.Equal(2, hosted.Count);
            Assert.Same(((LocationCurve)walls[0].Location).Curve, hosted.HostedElements[0].Curve);
        }
    }
}
