// Stand-in for the CAD host's API exceptions (Autodesk.Revit.Exceptions), as the add-in and the stand-in throw them.
namespace Autodesk.Revit.Exceptions
{
    /// <summary>Base of the host's exceptions.</summary>
    public partial class ApplicationException : System.ApplicationException
    {
        public ApplicationException(string message) : base(message)
        {
        }
    }

    /// <summary>An argument the host cannot use.</summary>
    public partial class ArgumentException : ApplicationException
    {
        public ArgumentException(string message) : base(message)
        {
        }
    }

    /// <summary>A call that the object's current state does not allow.</summary>
    public partial class InvalidOperationException : ApplicationException
    {
        public InvalidOperationException(string message) : base(message)
        {
        }
    }

    /// <summary>The user cancelled a pick (Esc).</summary>
    public partial class OperationCanceledException : ApplicationException
    {
        public OperationCanceledException(string message) : base(message)
        {
        }
    }
}
