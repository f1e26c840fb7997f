namespace App.Extensions
{
    /// <summary>
    /// Adds the e-mail-in-use code to the shared status codes.
    /// </summary>
    public class EmailInUseStatus : App.Core.StatusCodes
    {
        /// <summary>
        /// An informational error that indicates the e-mail address
        ///     already belongs to an account.
        /// </summary>
        public const string EmailAddressInUse = "EmailAddressInUse";
    }
}
