using System;
using System.Net;
using System.Text;

namespace Articles
{
    /// <summary>
    /// The page and text forms an exported article is written in: a heading with its title,
    /// account, publication time and address, then its body.
    /// </summary>
    public static class MessageTemplates
    {
        /// <summary>
        /// A whole HTML page; content is the article's stored HTML and goes in as it is.
        /// </summary>
        public static string FillTemplate(string content, string title, string url, string account, DateTime publicTime)
        {
            StringBuilder page = new StringBuilder();
            page.AppendLine("<!DOCTYPE html>");
            page.AppendLine("<html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(title) + "</title></head><body>");
            page.AppendLine("<h1>" + WebUtility.HtmlEncode(title) + "</h1>");
            page.AppendLine("<p>" + WebUtility.HtmlEncode(account) + " " + publicTime + " <a href=\"" + WebUtility.HtmlEncode(url) + "\">" + WebUtility.HtmlEncode(url) + "</a></p>");
            page.AppendLine(content);
            page.AppendLine("</body></html>");
            return page.ToString();
        }

        /// <summary>
        /// Plain text: the same heading lines, then the body's HTML turned into text.
        /// </summary>
        public static string BuildSummary(string content, string title, string url, string account, DateTime publicTime)
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine(title);
            text.AppendLine(account + " " + publicTime);
            text.AppendLine(url);
            text.AppendLine();
            text.AppendLine(new TextFormatter().Format(content ?? string.Empty));
            return text.ToString();
        }
    }
}
