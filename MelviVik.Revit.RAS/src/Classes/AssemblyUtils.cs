namespace MelviVik.Revit.RAS.Classes
{
    /// <summary>
    /// Holds no members; it only declares the class inside this namespace.
    /// </summary>
    internal class AssemblyUtils
    {
    } // class
} // ns
