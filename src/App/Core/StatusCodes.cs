namespace App.Core
{
    /// <summary>
    /// Static string error codes returned from webservice.
    /// </summary>
    public class StatusCodes
    {
        /// <summary>
        /// "Success": No error.  We've successfully 
        /// reached the network.
        /// </summary>
        public const string Success = "Success";

        /// <summary>
        /// "RequestParameterMissing": 
        /// (Mandatory error display error)
        /// Some method did not receive one of the
        /// arguments it required to save, update, 
        /// and delete or provide information, 
        /// in the case of Method.Get()
        /// </summary>
        public const string RequestParameterMissing = "RequestParameterMissing";

        /// <summary>
        /// "WebServiceKeyInvalid":
        /// (Suspicious error display error)
        /// The server does not recognize this client. 
        /// This should never happen when you are
        /// using the intended API.
        /// </summary>
        public const string WebServiceKeyInvalid = "WebServiceKeyInvalid";

        /// <summary>
        /// "AccountCredentialsInvalid":
        /// (Mandatory error display error)
        /// Account.Login(): Improper username/password 
        /// combination was submitted.
        /// Account.Get(): The saved username/password 
        /// is not recognized by the web service.
        /// </summary>
        public const string AccountCredentialsInvalid = "AccountCredentialsInvalid";

        /// <summary>
        /// "Error":
        /// (Mandatory error display error)
        /// The server encountered some other error
        /// while attempting to save the requested
        /// changes.
        /// </summary>
        public const string Error = "Error";
    }
}
