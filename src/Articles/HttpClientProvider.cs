using System.Net.Http;

namespace Articles
{
    /// <summary>
    /// One HttpClient for the whole program, so downloads share their connections instead of
    /// opening new ones per request.
    /// </summary>
    public static class HttpClientProvider
    {
        private static readonly HttpClient client = new HttpClient();

        public static HttpClient GetClient()
        {
            return client;
        }
    }
}
