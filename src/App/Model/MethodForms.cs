using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace App.Model
{
    /// <summary>
    /// The method forms in which CrawlJobBase calls the properties of the request, the response,
    /// the HTTP client and the scheduler: name() reads, name(value) sets.
    /// </summary>
    public static class MethodForms
    {
        public static int MaxConcurrency(this JobScheduler scheduler) { return scheduler.MaxConcurrency; }
        public static void MaxConcurrency(this JobScheduler scheduler, int value) { scheduler.MaxConcurrency = value; }
        public static int RunningCount(this JobScheduler scheduler) { return scheduler.RunningCount; }

        public static string Identifier(this HttpRequestSettings task) { return task.Identifier; }
        public static string Category(this HttpRequestSettings task) { return task.Category; }
        public static IWebProxy Proxy(this HttpRequestSettings task) { return task.Proxy; }
        public static Encoding TextEncoding(this HttpRequestSettings task) { return task.TextEncoding; }
        public static string BaseAddress(this HttpRequestSettings task) { return task.BaseAddress; }
        public static string Label(this HttpRequestSettings task) { return task.Label; }
        public static byte[] Payload(this HttpRequestSettings task) { return task.Payload; }
        public static Dictionary<string, string> StringParameters(this HttpRequestSettings task) { return task.StringParameters; }
        public static Dictionary<string, object> ObjectParameters(this HttpRequestSettings task) { return task.ObjectParameters; }

        public static void Url(this HttpRequestClient req, string value) { req.Url = value; }
        public static void Referer(this HttpRequestClient req, string value) { req.Referer = value; }
        public static void WebProxy(this HttpRequestClient req, IWebProxy value) { req.WebProxy = value; }
        public static Encoding Encoding(this HttpRequestClient req) { return req.Encoding; }
        public static void Encoding(this HttpRequestClient req, Encoding value) { req.Encoding = value; }
        public static void BodyText(this HttpRequestClient req, string value) { req.BodyText = value; }
        public static void BodyBytes(this HttpRequestClient req, byte[] value) { req.BodyBytes = value; }
        public static void AllowAutoRedirect(this HttpRequestClient req, bool value) { req.AllowAutoRedirect = value; }
        public static void TimeoutMs(this HttpRequestClient req, int? value) { req.TimeoutMs = value; }
        public static string ResponseUrl(this HttpRequestClient req) { return req.ResponseUrl; }
        public static string ResponseText(this HttpRequestClient req) { return req.ResponseText; }
        public static byte[] ResponseBytes(this HttpRequestClient req) { return req.ResponseBytes; }
        public static WebHeaderCollection ResponseHeaders(this HttpRequestClient req) { return req.ResponseHeaders; }
        public static CookieCollection ResponseCookies(this HttpRequestClient req) { return req.ResponseCookies; }
        public static int StatusCode(this HttpRequestClient req) { return req.StatusCode; }

        public static Dictionary<string, object> Items(this ResponseData data) { return data.Items; }
        public static Dictionary<string, string> Headers(this ResponseData data) { return data.Headers; }
        public static void Headers(this ResponseData data, Dictionary<string, string> value) { data.Headers = value; }
        public static void StatusDescription2(this ResponseData data, string value) { data.StatusDescription2 = value; }
        public static void Accept2(this ResponseData data, string value) { data.Accept2 = value; }
        public static void Method2(this ResponseData data, string value) { data.Method2 = value; }
        public static void ContentType2(this ResponseData data, string value) { data.ContentType2 = value; }
        public static void Data(this ResponseData data, byte[] value) { data.Data = value; }
        public static void TextEncoding(this ResponseData data, Encoding value) { data.TextEncoding = value; }
        public static void StatusCode(this ResponseData data, HttpStatusCode value) { data.StatusCode = value; }
        public static void Timeout2(this ResponseData data, TimeSpan value) { data.Timeout2 = value; }
    }
}
