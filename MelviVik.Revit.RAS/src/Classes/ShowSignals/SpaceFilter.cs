namespace MelviVik.Revit.RAS.Classes.ShowSignals
{
    /// <summary>
    /// The space selection filter under the name the signal views use.
    /// </summary>
    public class SpaceFilter : SpaceSelectionFilter
    {
    }
}
