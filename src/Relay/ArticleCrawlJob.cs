/*
 * Crawls one public account's article list page by page and stores the articles in two SQLite
 * stores, then fetches each article's page content and read statistics. The constructor copies the
 * session tokens and preloads the keys of stored articles. GetPendingItems seeds the queue lazily,
 * and OnItemStarting spaces requests apart and fills in per-request values. OnResponse parses each
 * list page, inserts unseen articles, enqueues their follow-up requests and queues the next page.
 * HandleContentResponse and HandleReadResponse complete those follow-ups by updating the same
 * article rows. The knownArticles map and the contentKeys and readKeys sets are shared by all of
 * these paths, so each article is queued at most once per kind of follow-up.
 */
using App.Model;
using Articles;
using Brisato.Entities;
using Login;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Relay
{
    class ArticleCrawlJob : CrawlJobBase
    {
        /// <summary>
        /// Keyed by "messageId-idx", so message 123 at position 2 gives "123-2". It is preloaded
        /// from the Article table and extended in OnResponse, and it decides whether an article is
        /// inserted or reuses its stored id and crawl flags.
        /// </summary>
        private readonly Dictionary<string, ArticleShort> knownArticles = new Dictionary<string, ArticleShort>();
        /// <summary>
        /// Holds the Article.Key values already queued for a content fetch; an Add that returns
        /// false is what suppresses a duplicate request.
        /// </summary>
        private readonly HashSet<string> contentKeys = new HashSet<string>();
        /// <summary>
        /// Plays the same role as contentKeys, for read-statistics requests.
        /// </summary>
        private readonly HashSet<string> readKeys = new HashSet<string>();
        private readonly Core.CrawlLogger logger = new Core.CrawlLogger();
        /// <summary>
        /// Start times of the last list request and the last read request, which OnItemStarting
        /// uses to enforce minimum spacing; MinValue means the first request of each kind never
        /// waits.
        /// </summary>
        private DateTime lastListRequest = DateTime.MinValue;
        private DateTime lastReadRequest = DateTime.MinValue;

        private CrawlSettings settings;
        private WeixinSession session;
        private string bizId;
        private string uin;
        private string sessionKey;
        private string wapSid2;
        private string accountName;
        private string appmsgToken;
        private string passTicket;
        private DataStore articleStore;
        private DataStore contentStore;
        /// <summary>
        /// Running total of parsed articles across list pages; it includes articles already stored
        /// and those skipped by the url/title check, and it is compared with BatchSize.
        /// </summary>
        private int articleCount;

        /// <summary>
        /// OnFinished and OnSessionExpired are invoked with Invoke and no null check, so the owner
        /// must assign them before responses arrive; OnAccountInvalid is invoked with ?. and may
        /// stay null.
        /// </summary>
        public Action<CrawlSettings, string> OnFinished;
        public Action<CrawlSettings, WeixinSession> OnSessionExpired;
        public Action<CrawlSettings, WeixinSession> OnAccountInvalid;

        public ArticleCrawlJob(CrawlSettings settings, WeixinSession m)
        {
            this.settings = settings;
            // Must run before the query below, because that query filters by accountName, which is
            // taken from the session.
            LoadSession(m);
            // By default one request runs at a time, with an 800 ms throttle.
            this.MaxConcurrency = 1;

            this.ThrottleMilliseconds = 800;


            this.articleStore = new DataStore(Database.MainConnectionString(), System.Data.SQLite.SQLiteFactory.Instance);
            this.contentStore = new DataStore(Database.LogConnectionString(), System.Data.SQLite.SQLiteFactory.Instance);

            // Loads every stored article of this account up front, so OnResponse can tell new
            // articles from ones seen in earlier runs without a query per item.
            foreach (Brisato.Entities.ArticleShort art in this.articleStore.Query<ArticleShort>("SELECT id,account,biz,messageId,idx,content_crawled,read_crawled FROM Article WHERE account=@account;", new { account = accountName }))
            {
                knownArticles[art.messageId.ToString() + "-" + art.idx.ToString()] = art;
            }
            // Concurrency rises to 10 only when ShowAudio is the sole enabled option; if list
            // paging or read fetches are enabled it stays at 1.
            if (settings.ShowAudio && !settings.ShowVideos && !settings.ShowLinks)
            {
                this.MaxConcurrency = 10;
            }
        }

        /// <summary>
        /// Can be called again to swap in a new session. Requests built afterwards use the new uin,
        /// key, tokens and account name, and OnItemStarting reads wapSid2 when each read request
        /// starts.
        /// </summary>
        public void LoadSession(WeixinSession m)
        {
            session = m;
            bizId = m.GetQuery("__biz");
            uin = m.GetQuery("uin");
            sessionKey = m.GetQuery("key");
            wapSid2 = m.wap_sid2;
            accountName = m.gzh;
            appmsgToken = m.appmsg_token;
            passTicket = m.pass_ticket;
        }

        public CrawlSettings GetTaskConfig()
        {
            return settings;
        }

        protected override CrawlState Logger
        {
            get { return logger; }
        }

        public Action<Logger.LogLevel, string> GetLogHandler()
        {
            return logger.Sink;
        }

        public void SetLogHandler(Action<Logger.LogLevel, string> c)
        {
            logger.Sink = c;
        }

        /// <summary>
        /// Runs lazily as an iterator, so each query executes only when enumeration reaches it;
        /// QueuedCount is increased before every yielded request.
        /// </summary>
        public override IEnumerable<HttpRequestSettings> GetPendingItems()
        {
            if (settings.ShowVideos)
            {
                // The first list page uses settings.RetryCount as its offset; OnResponse builds
                // each later page by rewriting that offset.
                string text = string.Format("https://mp.weixin.qq.com/mp/profile_ext?action=getmsg&__biz={0}&offset={1}&count=5&uin={2}&key={3}&pass_ticket={4}&appmsg_token={5}&x5=0&f=json"
                    , bizId
                    , settings.RetryCount
                    , uin
                    , sessionKey
                    , passTicket
                    , appmsgToken
                    );
                HttpRequestSettings t机器 = new HttpRequestSettings();
                t机器.Identifier = text;
                // Sets to 0 the same statistics key that OnResponse later sets to total_count.
                t机器.ObjectParameters[App2.ResourceStrings.afld()] = 0;
                t机器.StringParameters[App2.ResourceStrings.ahpm()] = App2.ResourceStrings.aoau();
                t机器.StringParameters[App2.ResourceStrings.aibj()] = App2.ResourceStrings.ahxs();
                t机器.StringParameters[App2.ResourceStrings.aoav()] = App2.ResourceStrings.aoaw();
                t机器.StringParameters[App2.ResourceStrings.aiaq()] = App2.ResourceStrings.aoax();
                t机器.StringParameters[App2.ResourceStrings.anjt()] = App2.ResourceStrings.aoay();

                Interlocked.Increment(ref this.Statistics.QueuedCount);

                yield return t机器;
            }

            if (settings.ShowAudio)
            {
                // Builds content requests for the articles returned by the apkf query for this
                // biz, skipping any key already in contentKeys.
                foreach (Article art in this.articleStore.Query<Article>(App2.ResourceStrings.apkf(), bizId))
                {
                    if (contentKeys.Add(art.Key))
                    {
                        Interlocked.Increment(ref this.Statistics.QueuedCount);
                        yield return this.CreateContentRequest(art);
                    }
                }
            }

            //阅读数修复
            if (settings.ShowLinks)
            {
                // Builds read requests for this account's articles that lack statistics
                // (read_crawled is 0, or read_num is 0 or -1), newest first.
                foreach (Article art in this.articleStore.Query<Article>("SELECT * FROM Article WHERE account=@account AND (read_crawled=0 OR read_num=0 OR read_num=-1) order by publicTime desc;", new { account = accountName }))
                {
                    if (readKeys.Add(art.Key))
                    {
                        Interlocked.Increment(ref this.Statistics.QueuedCount);
                        yield return this.CreateReadRequest(art);
                    }
                }
            }
        }

        public override void OnItemStarting(HttpRequestSettings c)
        {

            // The adav checks on the Identifier tell list requests from read requests; a request
            // that matches neither check passes through unchanged.
            if (Utilities2.CredentialValidator.adav(c.Identifier, App2.ResourceStrings.aoak()))
            {
                //小睡6秒防封
                TimeSpan zc = TimeSpan.FromSeconds(6) - (DateTime.Now - this.lastListRequest);
                // Sleeps for whatever remains of a 6 second gap since the previous list request:
                // if that request started 2 s ago it sleeps 4 s, and if it started 7 s ago it does
                // not sleep.
                if (zc > TimeSpan.Zero) System.Threading.Thread.Sleep(zc);
                // The stamp is taken after the sleep, so the gap is measured between request
                // starts.
                this.lastListRequest = DateTime.Now;
            }
            else if (Utilities2.CredentialValidator.adav(c.Identifier, App2.ResourceStrings.aoal()))
            {
                // Sets wap_sid2 when the request starts, so a request queued before LoadSession
                // still sends the current session value.
                c.StringParameters["MicroMessenger-wap_sid2"] = wapSid2;
                Article art = (Article)c.ObjectParameters["Article"];
                // When the Label contains "appmsg_comment_id=" and art.comment_id fails the adau
                // check, the article's comment_id and a CRLF are inserted right after that marker.
                if (Utilities2.CredentialValidator.adav(c.Label, "appmsg_comment_id=") && !Utilities2.CredentialValidator.adau(art.comment_id))
                {
                    c.Label = c.Label.Replace("appmsg_comment_id=", "appmsg_comment_id=" + art.comment_id + "\r\n");
                }
                //小睡3秒防封
                TimeSpan zc = TimeSpan.FromSeconds(3) - (DateTime.Now - this.lastReadRequest);
                // Uses the same spacing scheme with a 3 second gap for read requests, tracked
                // separately from list requests.
                if (zc > TimeSpan.Zero) System.Threading.Thread.Sleep(zc);
                this.lastReadRequest = DateTime.Now;
            }
        }
        /// <summary>
        /// Builds a read-statistics request. The endpoint carries the session's uin, key and
        /// tokens, the form text goes in Label, and the Article goes in ObjectParameters so that
        /// HandleReadResponse can take it back from the response's Items.
        /// </summary>
        private HttpRequestSettings CreateReadRequest(Article c)
        {
            string requestheaders = @"User-Agent: Mozilla/5.0 (iPhone; CPU iPhone OS 9_3 like Mac OS X) AppleWebKit/601.1.46 (KHTML, like Gecko) Mobile/13E233 QBWebViewUA/1 QBWebViewType/1 WKType/1
Host: mp.weixin.qq.com
Connection: keep-alive
Cache-Control: max-age=0
Upgrade-Insecure-Requests: 1
Accept: text/html,application/xhtml+xml,application/xml;q=0.9,image/webp,image/apng,*/*;q=0.8
Cookie: devicetype=iOS12.2; clientversion=1737103f; pass_ticket=" + ConfigReader.UrlEncode(passTicket) + @"; appmsg_token=" + ConfigReader.UrlEncode(appmsgToken) + @"; wap_sid2=
Accept-Encoding: gzip, deflate
Accept-Language: zh-CN,zh-Hans;q=0.9
X-Requested-With: XMLHttpRequest
Discard-Response: true";
            // One Unix timestamp fills e2, jsapi_time, ssn and ssnReferrer, so all four carry the
            // same value.
            long bj_sr_time = Utilities2.TimeUtil.UnixTimeNow();
            string pp = Utilities2.CredentialValidator.adau(c.content_url, "http://mp.weixin.qq.com", "");
            // Placeholder {3} (idx) fills both idx and itemidx, and {4} (messageId) fills both
            // jsapi_uin and mid; url is content_url after the adau call above.
            string fh = string.Format(@"__biz={0}&comment_id={1}&e2={2}&idx={3}&is_only_read=1&itemidx={3}&jsapiInit=0&jsapi_time={2}&jsapi_uin={4}&jsapi_url=doc/mp/reciprocate/reciprocateWxJs.html%3Fid%3D335470211727872&linkid=LINK_ID_PLACEHOLDER&mid={4}&pageType=mpAndPersonalIndex&pagekey=PAGE_KEY_PLACEHOLDER&report_ref=QB_MCT_MESSAGE&scene=0&ssn={2}&ssnReferrer={2}&tmpl_theme=light&url={5}", bizId, c.comment_id, bj_sr_time, c.idx, c.messageId, pp);
            //构造机器请求
            HttpRequestSettings t机器 = new HttpRequestSettings();
            t机器.Identifier = string.Format("https://mp.weixin.qq.com/mp/getappmsgext?f=json&uin={0}&key={1}&pass_ticket={2}&appmsg_token={3}&x5=0", uin, sessionKey, passTicket, appmsgToken);
            t机器.Label = fh;
            t机器.ObjectParameters["Article"] = c;
            t机器.Handler = new CallbackHandler(this.HandleReadResponse);
            t机器.TextEncoding = Encoding.UTF8;

            //添加额外变量
            t机器.StringParameters[App2.ResourceStrings.afcz()] = App2.ResourceStrings.afda();
            t机器.StringParameters[App2.ResourceStrings.ahpm()] = App2.ResourceStrings.aoau();
            t机器.StringParameters[App2.ResourceStrings.aibj()] = App2.ResourceStrings.ahxs();
            t机器.StringParameters[App2.ResourceStrings.aoav()] = App2.ResourceStrings.aoaw();
            t机器.StringParameters[App2.ResourceStrings.aiaq()] = App2.ResourceStrings.aoax();
            t机器.StringParameters[App2.ResourceStrings.anjt()] = App2.ResourceStrings.aoay();
            t机器.StringParameters["MicroMessenger-wap_sid2"] = wapSid2;
            return t机器;
        }
        private HttpRequestSettings CreateContentRequest(Article c)
        {
            //构造机器请求
            HttpRequestSettings t机器 = new HttpRequestSettings();
            t机器.Identifier = c.content_url.Replace("&amp;", "&").Replace("http://", "https://");
            t机器.ObjectParameters["Article"] = c;
            t机器.Handler = new CallbackHandler(this.HandleContentResponse);
            //添加额外变量
            t机器.StringParameters[App2.ResourceStrings.ahpm()] = App2.ResourceStrings.aoba();
            t机器.StringParameters[App2.ResourceStrings.aiaq()] = App2.ResourceStrings.aobb();
            t机器.StringParameters[App2.ResourceStrings.aibj()] = App2.ResourceStrings.ahxs();

            return t机器;
        }

        /// <summary>
        /// Resends a failed request up to p times and runs OnItemStarting before each attempt so
        /// the spacing and session values apply. It returns the first OK response or the last
        /// failure; an OK input, or a p of 0 or less, returns c unchanged.
        /// </summary>
        public ResponseData SendWithRetry(ResponseData c, bool m = false, int p = 5)
        {
            if (c.StatusCode == HttpStatusCode.OK) return c;
            int tt = 0;
            while (tt++ < p)
            {
                var obj = c.Items[App2.ResourceStrings.RequestSettingsKey()] as HttpRequestSettings;
                this.OnItemStarting(obj);
                c = CrawlJobBase.SendRequest(obj, m, 7);
                if (c.StatusCode == HttpStatusCode.OK)
                {
                    return c;
                }
            }
            return c;
        }

        /// <summary>
        /// Handles a list page. On OK it reads the status fields and stops on a non-zero ret, then
        /// extracts the embedded message list, stores unseen articles and enqueues their
        /// follow-ups, applies the stop filter and queues the next page. Any other status ends the
        /// crawl through OnFinished.
        /// </summary>
        public override void OnResponse(ResponseData c)
        {
            var obj = c.Items[App2.ResourceStrings.RequestSettingsKey()] as HttpRequestSettings;
            if (c.StatusCode == HttpStatusCode.OK)
            {
                int errno, total_count, ret
                   , count;
                JsonNode json = JsonParser.Parse(c.ContentType2);
                // errno controls paging below: only a value of 1 lets a next page be queued.
                errno = json[App2.ResourceStrings.aobc()].GetInt();
                total_count = json["total_count"].GetInt();
                count = json["count"].GetInt();

                ret = json["ret"].GetInt();
                Console.WriteLine($"{errno}-{total_count}-{count}");

                // -3 raises OnSessionExpired, and -6 raises OnFinished and then OnAccountInvalid;
                // any other non-zero ret returns without any callback.
                if (ret != 0)
                {
                    if (ret == -3)
                    {
                        this.Logger.Warn(Utilities2.CredentialValidator.adau("---捕捉到可能封号了信息{0},{1}---", new object[] { ret, this.accountName }));
                        OnSessionExpired.Invoke(settings, session);
                    }
                    else if (ret == -6)
                    {
                        //无效公众号
                        this.Logger.Warn(Utilities2.CredentialValidator.adau("---捕捉到{0}信息{1}", new object[] { ret, this.accountName }));
                        OnFinished.Invoke(settings, Utilities2.CredentialValidator.adau("---捕捉到{0}信息{1}", new object[] { ret, this.accountName }));
                        OnAccountInvalid?.Invoke(settings, session);
                    }

                    return;
                }
                // The message list comes from ExtractMessageList run on the raw body, not from the
                // JSON parsed above; when the result passes the adau check, the crawl is finished.
                string app_msg_ext_info = ExtractMessageList(c.ContentType2);
                if (Utilities2.CredentialValidator.adau(app_msg_ext_info))
                {
                    Console.WriteLine("无搜文章数据,填充成功值");
                    this.Logger.Warn(Utilities2.CredentialValidator.adau("---无搜文章数据---{0}---{1}---{2}---", new object[] { (int)c.StatusCode, c.StatusDescription2, c.ContentType2 }));
                    OnFinished.Invoke(settings, Utilities2.CredentialValidator.adau("no article data,status code:{0}", new object[] { (int)c.StatusCode }));
                    return;
                }
                var rtjson = JsonParser.Parse(app_msg_ext_info);
                List<Article> yn = new List<Article>();
                foreach (JsonNode item in rtjson["general_msg_list"].Children)
                {
                    // idx restarts at 1 for each message: the lead article gets 1 and the
                    // multi-item entries get 2, 3, ... in order, all sharing the message's
                    // datetime.
                    int id = 1;
                    DateTime date1 = Utilities2.TimeUtil.FromUnixSeconds(item["comm_msg_info"]["datetime"].GetInt());
                    Article append = ParseArticle(item["app_msg_ext_info"]);
                    append.publicTime = date1;
                    append.idx = id++;
                    Console.WriteLine(append.title);
                    yn.Add(append);
                    foreach (JsonNode mul in item["app_msg_ext_info"]["multi_app_msg_item_list"].Children)
                    {
                        Article mulItem = ParseArticle(mul);
                        mulItem.publicTime = date1;
                        mulItem.idx = id++;
                        yn.Add(mulItem);
                        Console.WriteLine("---" + mulItem.title);
                    }
                }

                Console.WriteLine("搜索到文章数:" + yn.Count.ToString());

                //上传文章列表
                lock (this.articleStore)
                {
                    // The articleStore lock also covers the reads and writes of knownArticles in
                    // this loop.
                    foreach (Article art in yn)
                    {
                        // An entry whose content_url or title passes the adau check is neither
                        // stored nor queued, but it still counts toward articleCount.
                        if (!Utilities2.CredentialValidator.adau(art.content_url) && !Utilities2.CredentialValidator.adau(art.title))
                        {
                            string key = art.messageId.ToString() + "-" + art.idx.ToString();
                            ArticleShort maybe_exist;
                            // A new key is inserted and cached with the id, messageId, idx and
                            // flags art holds after Insert. A known key copies the stored id and
                            // crawl flags onto art, so later updates target the existing row.
                            if (!knownArticles.TryGetValue(key, out maybe_exist))
                            {
                                //如果不存在则插入数据库
                                this.articleStore.Insert(art);
                                //标记已经存在
                                knownArticles[key] = new ArticleShort()
                                {
                                    id = art.id,
                                    messageId = art.messageId,
                                    idx = art.idx,
                                    content_crawled = art.content_crawled,
                                    read_crawled = art.read_crawled
                                };
                                // NewArticleCount counts only keys seen for the first time.
                                System.Threading.Interlocked.Increment(ref this.Statistics.NewArticleCount);
                            }
                            else
                            {
                                //获取autoid和已爬取状态
                                art.id = maybe_exist.id;
                                art.content_crawled = maybe_exist.content_crawled;
                                art.read_crawled = maybe_exist.read_crawled;
                            }
                            //爬取原始网页
                            if (!art.content_crawled && settings.ShowAudio && contentKeys.Add(art.Key))
                            {
                                // A follow-up is enqueued only when that kind is not yet crawled,
                                // its option is on, and the key was not already queued by
                                // GetPendingItems or an earlier page.
                                System.Threading.Interlocked.Increment(ref this.Statistics.QueuedCount);
                                this.Enqueue(CreateContentRequest(art));
                            }
                            //爬取阅读数
                            if (!art.read_crawled && settings.ShowLinks && readKeys.Add(art.Key))
                            {
                                System.Threading.Interlocked.Increment(ref this.Statistics.QueuedCount);
                                this.Enqueue(this.CreateReadRequest(art));
                            }
                        }
                    }
                    this.articleCount += yn.Count;
                }
                //根据依赖变量停止爬虫
                switch (this.settings.Filter)
                {
                    // Stops paging once this batch reaches back before StartDate while its first
                    // article is not after EndDate. For example, with start day 10 and end day 20,
                    // a batch running from day 15 back to day 8 stops (8 < 10 and 15 <= 20).
                    case CodeKind.文章地址时间范围:
                        if (yn.Count > 0 && yn.Last().publicTime.Date < settings.StartDate.Date && yn.First().publicTime.Date <= settings.EndDate.Date)
                        {
                            return;
                        }
                        break;
                    case CodeKind.文章批量数量:
                        // Stops once articleCount reaches BatchSize; with BatchSize 20 and 10
                        // articles parsed per page, that happens after the second page.
                        if (this.articleCount >= this.settings.BatchSize) return;
                        break;
                }
                //翻页
                if (yn.Count == 0)
                {
                    // A page with no parsed articles ends the crawl, even when errno would allow
                    // another page.
                    this.Logger.Warn(Utilities2.CredentialValidator.adau("---无历史列表---{0}---{1}---{2}---", new object[] { (int)c.StatusCode, c.StatusDescription2, c.ContentType2 }));
                    OnFinished.Invoke(settings, "no historyuri");
                    return;
                }

                // Paging stops without any OnFinished call when errno is not 1 or total_count is
                // below 1.
                if (errno != 1 || total_count < 1) return;

                var 机器next = new HttpRequestSettings();
                //替换offset=X
                机器next.Identifier = Regex.Replace(c.StatusDescription2, "(offset=)(\\d+)", "${1}" + total_count.ToString());
                机器next.StringParameters = obj.StringParameters;
                机器next.BaseAddress = obj.BaseAddress;
                // The request is passed to Remove, then the statistics key set to 0 in
                // GetPendingItems is set to total_count and QueuedCount is increased.
                this.Remove(机器next);
                //添加进程变量
                this.Statistics.SetValue(App2.ResourceStrings.afld(), total_count);
                //更新模板总数
                System.Threading.Interlocked.Increment(ref this.Statistics.QueuedCount);
            }
            else
            {
                // A non-OK list response increases BadStatusCount and finishes the crawl with the
                // status code.
                System.Threading.Interlocked.Increment(ref this.Statistics.BadStatusCount);
                OnFinished.Invoke(settings, Utilities2.CredentialValidator.adau("--捕捉到异常代码{0}--", new object[] { (int)c.StatusCode }));
                this.Logger.Warn(Utilities2.CredentialValidator.adau("---未知的基础相应代码{0}----{1}---", new object[] { (int)c.StatusCode, c.StatusDescription2 }));
            }
        }

        /// <summary>
        /// Maps one message node to an Article tagged with this job's biz and account. Title,
        /// digest, URLs and cover are HTML-decoded, with "&amp;amp;" folded to "&amp;"; the caller
        /// fills in publicTime and idx.
        /// </summary>
        private Article ParseArticle(JsonNode c)
        {
            Article append = new Article() { };
            append.biz = this.bizId;
            append.title = Utilities2.Escaping.HtmlDecode((string)c["title"]);
            append.summary = Utilities2.Escaping.HtmlDecode(c["digest"].Value);
            append.content_url = Utilities2.Escaping.HtmlDecode(c["content_url"].Value).Replace("&amp;", "&");
            append.source_url = Utilities2.Escaping.HtmlDecode(c["source_url"].Value).Replace("&amp;", "&");
            append.cover = Utilities2.Escaping.HtmlDecode(c["cover"].Value).Replace("&amp;", "&");
            append.author = c["author"].Value;
            append.copyright_stat = c["copyright_stat"].Value;
            append.account = this.accountName;
            append.insertTime = Utilities2.TimeUtil.FromUnixSeconds(Utilities2.TimeUtil.UnixTimeNow());

            // messageId comes from the sn= value in content_url through adba; when that gives 0,
            // the mid= value is used instead.
            append.messageId = Utilities2.CredentialValidator.adba(Utilities2.CredentialValidator.adau(append.content_url, "sn=", "&"));
            if (append.messageId == 0)
            {
                append.messageId = Utilities2.CredentialValidator.adba(Utilities2.CredentialValidator.adau(append.content_url, "mid=", "&"));
            }
            return append;
        }
        /// <summary>
        /// Finds the literal after "var msgList = '" and unescapes it up to the first unescaped
        /// double quote. It returns afav() when the marker is absent or sits at position 0, since
        /// only an index above 0 is accepted.
        /// </summary>
        private string ExtractMessageList(string c)
        {
            string s1 = @"var msgList = '";
            int i1 = c.IndexOf(s1);
            if (i1 > 0)
            {
                StringBuilder sv = new StringBuilder();
                int i3 = c.Length;
                for (int i2 = i1 + s1.Length; i2 < i3; i2++)
                {
                    char s2 = c[i2];
                    // A backslash before \\, n, t, " or / consumes both characters and appends a
                    // replacement, and an escaped double quote is kept, so it does not end the
                    // scan. Any other pair keeps the backslash and handles the next character on
                    // the following pass, and a lone trailing backslash is appended as is.
                    if (s2 == '\\')
                    {
                        if (i2 < i3 - 1)
                        {
                            switch (c[i2 + 1])
                            {
                                case '\\':sv.Append(App2.ResourceStrings.aiad());
                                    i2++;
                                    break;
                                case 'n':sv.Append(App2.ResourceStrings.agkq());
                                    i2++;
                                    break;
                                case 't':sv.Append(App2.ResourceStrings.aimz());
                                    i2++;
                                    break;
                                case '"':sv.Append('"');
                                    i2++;
                                    break;
                                case '/':sv.Append(App2.ResourceStrings.agvh());
                                    i2++;
                                    break;
                                default:
                                    sv.Append(s2);
                                    break;
                            }
                        }
                        else
                        {
                            sv.Append(s2);
                        }
                    }
                    else if (s2 == '\"')
                    {
                        //判断是否是json的"结束符
                        break;
                    }
                    else
                    {
                        sv.Append(s2);
                    }
                }
                return sv.ToString();
            }
            return App2.ResourceStrings.afav();
        }

        //爬取阅读数的进程
        public void HandleReadResponse(ResponseData c)
        {
            // Completes a read request. On OK it checks base_resp.ret and hands the request to
            // Remove when appmsgstat is empty; otherwise it copies the counters onto the Article
            // and updates only those columns and read_crawled.
            Article art = (Article)c.Items["Article"];
            if (c.StatusCode == HttpStatusCode.OK)
            {
                var obj = c.Items[App2.ResourceStrings.RequestSettingsKey()] as HttpRequestSettings;
                JsonNode json = JsonParser.Parse(c.ContentType2);
                int ret = json["base_resp"]["ret"].GetInt();
                // -6 finishes the crawl; any other non-zero ret is treated as an expired session
                // and raises OnSessionExpired.
                if (ret != 0)
                {
                    if (ret == -6)
                    {
                        this.Logger.Warn(Utilities2.CredentialValidator.adau("---该公众号无效阅读WX数据{0},{1},{2}---", new object[] { ret, this.accountName, c.ContentType2 }));
                        OnFinished.Invoke(settings, Utilities2.CredentialValidator.adau("---捕捉到{0}信息{1}", new object[] { ret, this.accountName }));
                    }
                    else
                    {
                        this.Logger.Warn(Utilities2.CredentialValidator.adau("---捕捉到阅读WX数据异常{0},{1},{2}---", new object[] { ret, this.accountName, c.ContentType2 }));
                        OnSessionExpired.Invoke(settings, session);
                    }
                    return;
                }
                if (json["appmsgstat"].Count < 1)
                {
                    // An empty appmsgstat also raises OnSessionExpired after the original request
                    // is handed to Remove, and the article's statistics stay unset.
                    this.Remove(obj);//重试
                    this.Logger.Warn(Utilities2.CredentialValidator.adau("---阅读WX数据0---{0}---{1}---", new object[] { ret, this.accountName }));
                    OnSessionExpired.Invoke(settings, session);
                    return;
                }
                art.collect_num = json["appmsgstat"]["collect_num"].GetInt();
                art.like_num = json["appmsgstat"]["like_num"].GetInt();
                art.read_num = json["appmsgstat"]["read_num"].GetInt();
                art.share_num = json["appmsgstat"]["share_num"].GetInt();
                art.old_like_num = json["appmsgstat"]["old_like_num"].GetInt();
                art.comment_num = json["comment_count"].GetInt();
                art.reward_num = json["reward_total_count"].GetInt();
                // Setting read_crawled keeps the article out of the read requests that OnResponse
                // enqueues; the Update writes only the listed columns.
                art.read_crawled = true;
                lock (this.articleStore)
                {
                    this.articleStore.Update(art, new string[] { "collect_num", "like_num", "read_num", "share_num", "old_like_num", "reward_num", "comment_num", "read_crawled" });
                }
                this.Statistics.AddValue(App2.ResourceStrings.aflb(), 1);
            }
            else
            {
                // A non-OK response leaves read_crawled false, so the article can still receive a
                // later read request.
                System.Threading.Interlocked.Increment(ref this.Statistics.BadStatusCount);
                this.Logger.Warn(Utilities2.CredentialValidator.adau("---未知的阅读WX数据{0},{1}---", new object[] { (int)c.StatusCode, c.StatusDescription2 }));
            }
        }
        //爬取文章内容的进程
        public void HandleContentResponse(ResponseData c)
        {
            // Completes a content fetch: it extracts biz, sn, comment_id and the article HTML from
            // the page, stores the HTML as an ArticleContent row under the article's id, then
            // marks content_crawled.
            Article art = (Article)c.Items["Article"];
            if (c.StatusCode == HttpStatusCode.OK)
            {
                string biz = Utilities2.CredentialValidator.adau(c.ContentType2, "var biz = '", "' || '';");
                string sn = Utilities2.CredentialValidator.adau(c.ContentType2, "var sn = '", "';var");
                // The inline s.innerHTML literal is tried first; when it passes the adau check,
                // the js_content div is used instead, with script blocks removed.
                string content = Utilities2.CredentialValidator.adau(c.ContentType2, "s.innerHTML = '(.*?)';", 1).Trim();
                if (Utilities2.CredentialValidator.adau(content))
                {
                    content = Utilities2.CredentialValidator.adau(c.ContentType2, "id=\"js_content\">([\\s\\S]*?)</div>", 1).Trim();
                    content = Regex.Replace(content, "<script.*?</script>", "");
                }
                // Pages containing both url2:' and backurl:' have their content replaced: each
                // picture_page_info_list entry becomes an img src tag, followed by one img
                // data-src tag per url2 value, all joined with <br/>.
                if (c.ContentType2.Contains("url2:'") && c.ContentType2.Contains("backurl:'"))
                {
                    //多张图片版图文
                    var urls = Utilities2.CredentialValidator.adav(c.ContentType2, "url2:'([^']+)'", 1).ConvertAll(c2 => "<img data-src=\"" + c2 + "\" />");
                    var src = Regex.Split(Utilities2.CredentialValidator.adau(c.ContentType2, "picture_page_info_list = \\[([\\w\\W]+?)\\].slice", 1), ",?\\{|,?\\}$").ToList()
                        .ConvertAll(c2 => "<img src=\"" + c2 + "\" />");
                    content = string.Join("<br/>", src.Concat(urls));
                }
                art.comment_id = Utilities2.CredentialValidator.adau(c.ContentType2, "var comment_id = \"", "\" || \"\";").Trim();
                art.location = string.Concat(biz, App2.ResourceStrings.agvh(), sn).Trim('/');
                art.content_crawled = true;

                Console.WriteLine("解析到原文" + art.messageId.ToString() + "长度" + content.Length.ToString());
                // When content passes the adau check and the page contains either stop-access
                // phrase, only content_crawled, location and comment_id are saved, and no content
                // row is written.
                if (Utilities2.CredentialValidator.adau(content))
                {
                    if (c.ContentType2.IndexOf("已停止访问该网页") > -1 || c.ContentType2.IndexOf("可以继续访问") > -1)
                    {
                        lock (this.articleStore)
                        {
                            this.articleStore.Update(art, new string[] { "content_crawled", "location", "comment_id" });
                        }
                        return;
                    }
                }
                try
                {
                    // The content row is inserted before the article row is updated, and each
                    // store is locked on its own without nesting; if Insert throws, the catch
                    // skips the Update and the stored flags stay as they were.
                    lock (this.contentStore)
                    {
                        Brisato.Entities.ArticleContent cc = new ArticleContent()
                        {
                            id = art.id,
                            account = art.account,
                            biz = art.biz,
                            content = content,
                            content_url = art.content_url,
                            title = art.title,
                            publicTime = art.publicTime,
                            insertTime = DateTime.Now
                        };
                        this.contentStore.Insert(cc);
                    }
                    lock (this.articleStore)
                    {
                        this.articleStore.Update(art, new string[] { "content_crawled", "location", "comment_id" });
                    }
                    this.Statistics.AddValue(App2.ResourceStrings.afkz(), 1);
                }
                catch (Exception e)
                {
                    // The failure is logged with the article URL and counted in StoreFailedCount,
                    // and the exception is not rethrown.
                    this.Logger.Warn(Utilities2.CredentialValidator.adau("---发生致命需要回访的异常{0},{1}---", new object[] { e.Message, art.content_url }));
                    Interlocked.Increment(ref this.Statistics.StoreFailedCount);
                }
            }
            else
            {
                // A non-OK page fetch leaves content_crawled unset, so the article's stored row is
                // not changed.
                Interlocked.Increment(ref this.Statistics.BadStatusCount);
                this.Logger.Warn(Utilities2.CredentialValidator.adau("---获取文章失败{0},{1}---", new object[] { (int)c.StatusCode, c.StatusDescription2 }));
            }
        }
    }
}
