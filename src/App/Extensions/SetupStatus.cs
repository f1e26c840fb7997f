namespace App.Extensions
{
    /// <summary>
    /// Static string error codes returned from webservice.
    /// </summary>
    public class SetupStatus : App.Core.StatusCodes
    {
        /// <summary>
        /// These codes are compared against service responses, so their values must match exactly.
        /// </summary>
        public const string AccountSetupNotComplete = "AccountSetupNotComplete";

        public const string PreviouslyLinkedTrial = "PreviouslyLinkedTrial";
    }
}
