namespace App.Model
{
    /// <summary>
    /// Handles the response of one request in place of the job's OnResponse.
    /// </summary>
    public delegate void CallbackHandler(ResponseData result);
}
