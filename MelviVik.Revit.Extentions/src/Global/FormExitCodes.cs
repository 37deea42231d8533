namespace MelviVik.Global
{
    /// <summary>
    /// Why a form closed, beyond its DialogResult: OK, or closed for the host to take a pick, or
    /// closed to start the Modify2 action of its caller.
    /// </summary>
    public enum FormExitCodes
    {
        OK,
        PickElement,
        Modify2
    }
}
