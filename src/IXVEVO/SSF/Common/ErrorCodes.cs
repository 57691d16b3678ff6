namespace IXVEVO.SSF.Common
{
    public static class ErrorCodes
    {
        /// <summary>
        /// Message of the exception that a failed software scan reports.
        /// </summary>
        public const string PitError = "The software scan failed.";
    }
}
