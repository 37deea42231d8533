namespace MelviVik.Utilities.XMLUtils
{
    /// <summary>
    /// Validation operation results
    /// </summary>
    public enum ValidationResult
    {
        /// <summary>
        /// Code Validation Success
        /// </summary>
        Success,

        /// <summary>
        /// Code Validation Failed
        /// </summary>
        Failed
    }

    /// <summary>
    /// XML Files conversion to Tree Structure Object Results
    /// </summary>
    public enum ReadResult
    {
        /// <summary>
        /// XML File Parsed Successfully.
        /// </summary>
        Success,

        /// <summary>
        /// XML File Parsing Failed.
        /// </summary>
        Failed
    }
}
