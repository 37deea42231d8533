namespace MelviVik.ElementExtentions.StorageClasses.CNC.DataClasses
{
    /// <summary>
    /// The kind of a CNC command; no caller names a value yet.
    /// </summary>
    public enum CncCommand
    {
    }
}
