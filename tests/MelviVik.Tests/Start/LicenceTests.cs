/*
 * Checks that the licence gate refuses to run: calling a command's Execute directly shows the
 * licence message and makes no change to the model, and CheckLicence returns false with a refusal
 * message.
 */
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using MelviVik.Revit.Extentions.Nlm;
using MelviVik.Revit.RAS.Commands;
using MelviVik.Tests.Support;
using Xunit;

namespace MelviVik.Tests.Start
{
    public class LicenceTests
    {
        [Fact]
        public void CommandStartedThroughItsClassIsRefusedAndLeavesTheDocumentUnchanged()
        {
            var model = new SampleModel();
            model.Add(d => d.Create.NewRoom(model.Level1, new UV(10, 7)));
            var before = new FilteredElementCollector(model.Doc).WhereElementIsNotElementType().GetElementCount();
            // The queued point would be used by a placement; a refused command leaves it unused.
            model.Selection.QueuePoint(new XYZ(30, 7, 0));
            string message = null;

            using (var dialogs = new Dialogs(System.Windows.Forms.DialogResult.OK))
            {
                // Execute is called on the command class itself rather than through CoreRunner.
                new PlaceSpace().Execute(new ExternalCommandData(model.UiApp), ref message, new ElementSet());

                Assert.Equal(new[] { "No valid licence was found. The command cannot be run." }, dialogs.Shown);
            }

            Assert.Equal(before, new FilteredElementCollector(model.Doc).WhereElementIsNotElementType().GetElementCount());
            // The pick count is still 1, so the command never asked for a point.
            Assert.Equal(1, model.Selection.QueuedPickCount);
        }

        [Fact]
        public void CheckLicenceIsRefusedWithItsMessage()
        {
            using (var dialogs = new Dialogs(System.Windows.Forms.DialogResult.OK))
            {
                var package = new Ac.Products.Package { Id = "MelviVik.RAS", DisplayName = "RAS" };
                var installed = new Ac.Products.InstalledPackage { Package = package, Version = "1.0" };

                // The package, installed version and component are made up for this test, so the
                // check fails and reports the refusal in a dialog.
                Assert.False(Nl.CheckLicence(package, installed, new Ac.Products.Component { DisplayName = "Rooms" }, "MelviVik.Revit.RAS"));
                Assert.Contains("the licence was refused", dialogs.Shown.Single());
            }
        }
    }
}
