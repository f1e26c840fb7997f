// Stand-in for the WeChat servers (mp.weixin.qq.com) the crawl job talks to. It keeps its own
// accounts and articles, read at its start from a small data file (accounts.txt), and answers
// on loopback the three requests Relay.ArticleCrawlJob sends: the history list
// (/mp/profile_ext?action=getmsg, paged by the offset and count it is sent), an article page
// (/s?__biz=…&mid=…&idx=…) and the read counts (/mp/getappmsgext, the article named in the
// form body). A list or read-count request whose key is not the account's session key gets
// ret -3, which the job takes as an expired session; a list of an account it does not keep gets
// ret -6, an invalid account.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;

namespace WeixinServer
{
    public class StoredAccount
    {
        public string Biz;
        public string Name;
        public string Key;
    }

    public class StoredArticle
    {
        public string Biz;
        public long Mid;
        public int Idx;
        public long Published;
        public int Read;
        public int Like;
        public int Share;
        public int Collect;
        public string Title;
        public string Digest;
        public string Body;

        /// <summary>
        /// The article's signature in its URL: hex, so it never reads as a number.
        /// </summary>
        public string Sn
        {
            get
            {
                using (MD5 md5 = MD5.Create())
                {
                    byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Biz + "/" + Mid + "/" + Idx));
                    return "a" + BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
                }
            }
        }

        public string CommentId
        {
            get { return (Mid * 10 + Idx).ToString(CultureInfo.InvariantCulture); }
        }
    }

    public class WeixinServer
    {
        private readonly List<StoredAccount> accounts = new List<StoredAccount>();
        private readonly List<StoredArticle> articles = new List<StoredArticle>();
        private HttpListener listener;

        /// <summary>
        /// Reads the data file's lines: "account" and "article" lines with tab-separated fields;
        /// blank lines and lines starting with # are skipped.
        /// </summary>
        public WeixinServer(IEnumerable<string> lines)
        {
            foreach (string line in lines)
            {
                if (line.Trim().Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                string[] f = line.Split('\t');
                if (f[0] == "account")
                {
                    accounts.Add(new StoredAccount { Biz = f[1], Name = f[2], Key = f[3] });
                }
                else if (f[0] == "article")
                {
                    articles.Add(new StoredArticle
                    {
                        Biz = f[1],
                        Mid = long.Parse(f[2], CultureInfo.InvariantCulture),
                        Idx = int.Parse(f[3], CultureInfo.InvariantCulture),
                        Published = long.Parse(f[4], CultureInfo.InvariantCulture),
                        Read = int.Parse(f[5], CultureInfo.InvariantCulture),
                        Like = int.Parse(f[6], CultureInfo.InvariantCulture),
                        Share = int.Parse(f[7], CultureInfo.InvariantCulture),
                        Collect = int.Parse(f[8], CultureInfo.InvariantCulture),
                        Title = f[9],
                        Digest = f[10],
                        Body = f[11]
                    });
                }
                else
                {
                    throw new FormatException("Unknown line in the data file: " + line);
                }
            }
        }

        /// <summary>
        /// Listens on 127.0.0.1 at the port and answers on a thread of its own.
        /// </summary>
        public void Start(int port)
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture) + "/");
            listener.Start();
            Thread thread = new Thread(Listen);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            try
            {
                NameValueCollection query = HttpUtility.ParseQueryString(context.Request.Url.Query);
                string path = context.Request.Url.AbsolutePath;
                if (path == "/mp/profile_ext" && query["action"] == "getmsg")
                {
                    Send(context, 200, ListPage(query));
                }
                else if (path == "/mp/getappmsgext")
                {
                    string body;
                    using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        body = reader.ReadToEnd();
                    }
                    Send(context, 200, ReadCounts(query, HttpUtility.ParseQueryString(body)));
                }
                else if (path == "/s")
                {
                    StoredArticle article = Find(query["__biz"], query["mid"], query["idx"]);
                    Send(context, article == null ? 404 : 200, article == null ? "<html><body>Not found</body></html>" : ArticlePage(article));
                }
                else
                {
                    Send(context, 404, "<html><body>Not found</body></html>");
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                Send(context, 500, "<html><body>Error</body></html>");
            }
        }

        private static void Send(HttpListenerContext context, int status, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            // The program reads the text only of responses whose type, under a header name it
            // hides, holds one of the markers it hides; the stand-in names both through the same
            // members, so they meet whatever the hidden values are.
            context.Response.Headers[App2.ResourceStrings.afcz()] = App2.ResourceStrings.ajhm() + "; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private StoredAccount Session(string biz, string key)
        {
            return accounts.FirstOrDefault(a => a.Biz == biz && a.Key == key);
        }

        private StoredArticle Find(string biz, string mid, string idx)
        {
            return articles.FirstOrDefault(a => a.Biz == biz && a.Mid.ToString(CultureInfo.InvariantCulture) == mid && a.Idx.ToString(CultureInfo.InvariantCulture) == idx);
        }

        /// <summary>
        /// One page of the account's messages, newest first, from offset, count messages long.
        /// The message list is a script line inside the JSON, as the job looks for it.
        /// </summary>
        private string ListPage(NameValueCollection query)
        {
            if (!accounts.Any(a => a.Biz == query["__biz"]))
            {
                return "{\"ret\":-6,\"errmsg\":\"no such account\"}";
            }
            StoredAccount account = Session(query["__biz"], query["key"]);
            if (account == null)
            {
                return "{\"ret\":-3,\"errmsg\":\"no session\"}";
            }
            int offset = ParseInt(query["offset"], 0);
            int count = ParseInt(query["count"], 10);
            List<IGrouping<long, StoredArticle>> messages = articles.Where(a => a.Biz == account.Biz)
                .GroupBy(a => a.Mid)
                .OrderByDescending(g => g.First().Published).ThenByDescending(g => g.Key)
                .ToList();
            List<IGrouping<long, StoredArticle>> page = messages.Skip(offset).Take(count).ToList();
            string items = string.Join(",", page.Select(Message));
            string list = "var msgList = '{\"general_msg_list\":[" + items + "]}';";
            int next = offset + page.Count;
            return "{\"ret\":0,\"errmsg\":\"ok\",\"" + App2.ResourceStrings.aobc() + "\":" + (next < messages.Count ? 1 : 0)
                + ",\"count\":" + page.Count + ",\"total_count\":" + next
                + ",\"general_msg_list\":" + Quote(list) + "}";
        }

        private static string Message(IGrouping<long, StoredArticle> message)
        {
            List<StoredArticle> parts = message.OrderBy(a => a.Idx).ToList();
            return "{\"comm_msg_info\":{\"id\":" + message.Key + ",\"type\":49,\"datetime\":" + parts[0].Published + "},"
                + "\"app_msg_ext_info\":{" + Fields(parts[0]) + ",\"multi_app_msg_item_list\":["
                + string.Join(",", parts.Skip(1).Select(a => "{" + Fields(a) + "}")) + "]}}";
        }

        private static string Fields(StoredArticle a)
        {
            string url = "http://mp.weixin.qq.com/s?__biz=" + a.Biz + "&amp;mid=" + a.Mid + "&amp;idx=" + a.Idx + "&amp;sn=" + a.Sn + "&amp;chksm=0#rd";
            return "\"title\":" + Quote(a.Title) + ",\"digest\":" + Quote(a.Digest) + ",\"content_url\":" + Quote(url)
                + ",\"source_url\":\"\",\"cover\":" + Quote("http://mmbiz.qpic.cn/cover/" + a.Mid + "/" + a.Idx + ".jpg")
                + ",\"author\":\"\",\"copyright_stat\":11";
        }

        private static string ArticlePage(StoredArticle a)
        {
            return "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + a.Title + "</title></head><body>"
                + "<h1 class=\"rich_media_title\">" + a.Title + "</h1>"
                + "<div id=\"js_content\">" + a.Body + "</div>"
                + "<script>var biz = '" + a.Biz + "' || '';var sn = '" + a.Sn + "';var mid = '" + a.Mid + "';var idx = '" + a.Idx
                + "';var comment_id = \"" + a.CommentId + "\" || \"\";</script></body></html>";
        }

        private string ReadCounts(NameValueCollection query, NameValueCollection form)
        {
            if (Session(form["__biz"], query["key"]) == null)
            {
                return "{\"base_resp\":{\"ret\":-3,\"errmsg\":\"no session\"}}";
            }
            StoredArticle a = Find(form["__biz"], form["mid"], form["idx"]);
            if (a == null)
            {
                return "{\"base_resp\":{\"ret\":-6,\"errmsg\":\"no article\"}}";
            }
            return "{\"base_resp\":{\"ret\":0},\"appmsgstat\":{\"show\":true,\"read_num\":" + a.Read + ",\"like_num\":" + a.Like
                + ",\"old_like_num\":0,\"share_num\":" + a.Share + ",\"collect_num\":" + a.Collect + "},\"comment_count\":0,\"reward_total_count\":0}";
        }

        private static int ParseInt(string text, int fallback)
        {
            int value;
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : fallback;
        }

        private static string Quote(string text)
        {
            return "\"" + text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";
        }
    }
}
