using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace MelviVik.Tests.Support
{
    /// <summary>
    /// A small model on the host stand-in: two levels 10 ft apart, floor plans of both and an area
    /// plan of the first, and on the first level two enclosed regions side by side, A (0,0)-(20,15)
    /// and B (20,0)-(40,15), and on the second level one region C over A. The floor plan of the first
    /// level is active.
    /// </summary>
    internal class SampleModel
    {
        public readonly Document Doc = new Document(@"C:\Projects\Sample.rvt", DisplayUnit.METRIC);
        public readonly UIApplication UiApp;
        public readonly Level Level1, Level2;
        public readonly ViewPlan FloorPlan1, FloorPlan2, AreaPlan1;

        public SampleModel()
        {
            Phase.Create(Doc, "New Construction");
            Level1 = Level.Create(Doc, 0);
            Level2 = Level.Create(Doc, 10);
            FloorPlan1 = ViewPlan.Create(Doc, Level1, ViewType.FloorPlan);
            FloorPlan2 = ViewPlan.Create(Doc, Level2, ViewType.FloorPlan);
            AreaPlan1 = ViewPlan.Create(Doc, Level1, ViewType.AreaPlan, AreaScheme.Create(Doc, "Rentable", false));
            Doc.AddEnclosedRegion(Level1, new XYZ(0, 0, 0), new XYZ(20, 0, 0), new XYZ(20, 15, 0), new XYZ(0, 15, 0));
            Doc.AddEnclosedRegion(Level1, new XYZ(20, 0, 0), new XYZ(40, 0, 0), new XYZ(40, 15, 0), new XYZ(20, 15, 0));
            Doc.AddEnclosedRegion(Level2, new XYZ(0, 0, 0), new XYZ(20, 0, 0), new XYZ(20, 15, 0), new XYZ(0, 15, 0));
            UiApp = new UIApplication(Doc);
            UiApp.ActiveUIDocument.ActiveView = FloorPlan1;
        }

        /// <summary>
        /// Builds elements as the user would have before the command, in a committed transaction.
        /// </summary>
        public T Add<T>(System.Func<Document, T> create)
        {
            using (var transaction = new Transaction(Doc, "model"))
            {
                transaction.Start();
                var element = create(Doc);
                transaction.Commit();
                return element;
            }
        }

        public Autodesk.Revit.UI.Selection.Selection Selection
        {
            get { return UiApp.ActiveUIDocument.Selection; }
        }
    }
}
