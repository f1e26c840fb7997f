/*
 * Queries a remote HTTP service and reshapes its JSON and HTML replies into dictionaries.
 * CollectItemsAsync drives the main path: it calls FetchDetailAsync with the keyword, walks an
 * array inside the parsed reply, and builds one dictionary per entry using ExtractFirstGroup,
 * FormatUnixTime and FetchPageAsync. Every request goes through one static HttpClient and carries
 * the same two headers, whose values come from TextCodec.cbz. Each network method catches its own
 * exceptions, writes the message to the console and returns null or the afav string instead of
 * throwing.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Win32Native
{
    public class ApiClient
    {
        /// <summary>
        /// Shared by all instances and calls so connections are reused; headers are added to each
        /// request message, not to this client's defaults, so nothing set for one call carries over
        /// to another.
        /// </summary>
        private static readonly HttpClient httpClient = new HttpClient();

        /// <summary>
        /// Converts seconds since the Unix epoch to the machine's local time zone, then formats
        /// with the afbj pattern; for example, 0 becomes midnight 1 January 1970 UTC shifted by the
        /// local offset. Out-of-range values make FromUnixTimeSeconds throw, and nothing here
        /// catches that, so inside CollectItemsAsync it ends the loop.
        /// </summary>
        public string FormatUnixTime(long seconds)
        {
            DateTimeOffset m = DateTimeOffset.FromUnixTimeSeconds(seconds);
            return m.ToLocalTime().ToString(App2.ResourceStrings.afbj());
        }

        /// <summary>
        /// keyword, limit and page are sent as query values; an empty keyword is still sent, as an
        /// empty value. Any failure, including a non-success status, yields null rather than an
        /// exception.
        /// </summary>
        public async Task<Login.JsonObject> SearchAsync(string keyword = "", int limit = 5, int page = 0)
        {
            try
            {
                string baseUrl = App2.ResourceStrings.anxp();
                Dictionary<string, string> parameters = new Dictionary<string, string>
          {
            {
              App2.ResourceStrings.akkl(),
              App2.ResourceStrings.anxq()
            },
            {
              App2.ResourceStrings.anwv(),
              page.ToString()
            },
            {
              App2.ResourceStrings.ancn(),
              limit.ToString()
            },
            {
              App2.ResourceStrings.anxr(),
              keyword
            },
            {
              App2.ResourceStrings.amxp(),
              TextCodec.cbz(App2.ResourceStrings.amxp())
            },
            {
              App2.ResourceStrings.amtt(),
              App2.ResourceStrings.anwx()
            },
            {
              App2.ResourceStrings.ajqy(),
              App2.ResourceStrings.akod()
            },
            {
              App2.ResourceStrings.anwy(),
              App2.ResourceStrings.ahjl()
            }
          };

                // FormUrlEncodedContent only serves to percent-encode the pairs into
                // key=value&key=value text, which is appended to the URL after the agpx separator;
                // no request body is sent.
                string postData = await new FormUrlEncodedContent(parameters).ReadAsStringAsync().ConfigureAwait(false);
                string url = baseUrl + App2.ResourceStrings.agpx() + postData;

                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
                request.Headers.Add(App2.ResourceStrings.afjy(), TextCodec.cbz(App2.ResourceStrings.ankc()));
                request.Headers.Add(App2.ResourceStrings.ahpm(), TextCodec.cbz(App2.ResourceStrings.anwk()));

                HttpResponseMessage response = await httpClient.SendAsync(request).ConfigureAwait(false);
                // A non-2xx status throws HttpRequestException here, which the catch below turns
                // into a null result.
                response.EnsureSuccessStatusCode();

                string result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

                var jsonResult = Login.JsonObject.abfo(result);
                // The anwz member arrives as text that itself holds JSON, so it is parsed a second
                // time and stored back; CollectItemsAsync indexes into the result and depends on
                // this step.
                if (jsonResult[App2.ResourceStrings.anwz()] != null)
                {
                    jsonResult[App2.ResourceStrings.anwz()] = Login.JsonObject.abfo(jsonResult[App2.ResourceStrings.anwz()].ToString());
                }

                return jsonResult;
            }
            catch (Exception ex)
            {
                Console.WriteLine(App2.ResourceStrings.anxs() + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Any failure, whether an error status, a missing element or an exception, returns afav,
        /// the same value returned when the selector finds nothing, so callers cannot tell these
        /// cases apart.
        /// </summary>
        public async Task<string> FetchPageAsync(string url)
        {
            try
            {
                string selector = App2.ResourceStrings.anwl();

                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
                request.Headers.Add(App2.ResourceStrings.afjy(), TextCodec.cbz(App2.ResourceStrings.ankc()));
                request.Headers.Add(App2.ResourceStrings.ahpm(), TextCodec.cbz(App2.ResourceStrings.anwk()));

                HttpResponseMessage response = await httpClient.SendAsync(request).ConfigureAwait(false);

                if (response.IsSuccessStatusCode)
                {
                    string s = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    App.Core.Document document = new App.Core.Document();
                    document.yyx(s);
                    App.Core.Container2 root = document.yyw(selector);

                    if (root == null)
                    {
                        return App2.ResourceStrings.afav();
                    }
                    // The ager entry is removed from the root element before its descendants are
                    // processed.
                    root.zbf().RemoveByName(App2.ResourceStrings.ager());
                    App.Core.NodeCollection nodes = root.zbe(App2.ResourceStrings.anwm());
                    if (nodes != null)
                    {
                        foreach (App.Core.Container2 node in nodes)
                        {
                            // When a node has anwn, its value is passed to zbe under the name ajhc
                            // and anwn is then removed, so afterwards only the ajhc form remains.
                            if (node.zbf().ContainsName(App2.ResourceStrings.anwn()))
                            {
                                node.zbe(App2.ResourceStrings.ajhc(), node.zbf()[App2.ResourceStrings.anwn()].zmm());
                                node.zbf().RemoveByName(App2.ResourceStrings.anwn());
                            }
                            if (node.zbf().ContainsName(App2.ResourceStrings.ager()))
                            {
                                string value = node.zbf()[App2.ResourceStrings.ager()].zmm();
                                // Every match of the anwo pattern in the ager value is replaced
                                // with anwp, and the result is written back under the same name.
                                value = Regex.Replace(value, App2.ResourceStrings.anwo(), App2.ResourceStrings.anwp());
                                node.zbe(App2.ResourceStrings.ager(), value);
                            }
                        }
                    }
                    return root.zcm();
                }
                else
                {
                    // After logging the status, control falls through to the shared afav return at
                    // the end.
                    Console.WriteLine(string.Format(App2.ResourceStrings.anwq(), response.StatusCode));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(App2.ResourceStrings.anwr() + ex.Message);
            }
            return App2.ResourceStrings.afav();
        }

        /// <summary>
        /// Follows the same request pattern as SearchAsync, but with a different base URL, a fixed
        /// page value from afev, and the caller's query under anww. Returns null on any failure.
        /// </summary>
        public async Task<Login.JsonObject> FetchDetailAsync(string query)
        {
            try
            {
                string baseUrl = App2.ResourceStrings.anws();
                Dictionary<string, string> parameters = new Dictionary<string, string>
          {
            {
              App2.ResourceStrings.ajhq(),
              App2.ResourceStrings.anlm()
            },
            {
              App2.ResourceStrings.anwt(),
              App2.ResourceStrings.anwu()
            },
            {
              App2.ResourceStrings.anwv(),
              App2.ResourceStrings.afev()
            },
            {
              App2.ResourceStrings.ancn(),
              TextCodec.cbz(App2.ResourceStrings.ancn())
            },
            {
              App2.ResourceStrings.anww(),
              query
            },
            {
              App2.ResourceStrings.amxp(),
              TextCodec.cbz(App2.ResourceStrings.amxp())
            },
            {
              App2.ResourceStrings.amtt(),
              App2.ResourceStrings.anwx()
            },
            {
              App2.ResourceStrings.ajqy(),
              App2.ResourceStrings.akod()
            },
            {
              App2.ResourceStrings.anwy(),
              App2.ResourceStrings.ahjl()
            }
          };
                FormUrlEncodedContent content = new FormUrlEncodedContent(parameters);
                string url = baseUrl + App2.ResourceStrings.agpx() + await content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);

                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
                request.Headers.Add(App2.ResourceStrings.afjy(), TextCodec.cbz(App2.ResourceStrings.ankc()));
                request.Headers.Add(App2.ResourceStrings.ahpm(), TextCodec.cbz(App2.ResourceStrings.anwk()));

                HttpResponseMessage response = await httpClient.SendAsync(request).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();

                string s = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                var json = Login.JsonObject.abfo(s);
                // Both anwz and anxa may arrive as JSON text and are re-parsed. Each is handled
                // only if present, so a reply lacking one leaves that member null.
                if (json[App2.ResourceStrings.anwz()] != null)
                {
                    json[App2.ResourceStrings.anwz()] = Login.JsonObject.abfo(json[App2.ResourceStrings.anwz()].ToString());
                }
                if (json[App2.ResourceStrings.anxa()] != null)
                {
                    json[App2.ResourceStrings.anxa()] = Login.JsonObject.abfo(json[App2.ResourceStrings.anxa()].ToString());
                }
                return json;
            }
            catch (Exception ex)
            {
                Console.WriteLine(App2.ResourceStrings.anxb() + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Returns capture group 1 of the first match of afbk and logs it; with no match it returns
        /// afav. Null text makes Regex.Match throw ArgumentNullException.
        /// </summary>
        public string ExtractFirstGroup(string text)
        {
            Match m = Regex.Match(text, App2.ResourceStrings.afbk());
            if (m.Success)
            {
                string p = m.Groups[1].Value;
                Console.WriteLine(App2.ResourceStrings.afbl() + p);
                return p;
            }
            return App2.ResourceStrings.afav();
        }

        /// <summary>
        /// Entries are processed one after another, and a page fetch is awaited for each, so n
        /// entries cost n+1 sequential requests. category is copied unchanged into every item.
        /// </summary>
        public async Task<List<Dictionary<string, object>>> CollectItemsAsync(string keyword, string category, bool includeDetails = false)
        {
            List<Dictionary<string, object>> dictionaryList = new List<Dictionary<string, object>>();

            try
            {
                // If FetchDetailAsync returns null, the indexing on the next line throws. If the
                // as cast yields null, GetEnumerator throws. Either way the catch returns the
                // empty list.
                Login.JsonObject detail = await this.FetchDetailAsync(keyword).ConfigureAwait(false);
                var externalList = detail[App2.ResourceStrings.anwz()][App2.ResourceStrings.anxc()] as Login.JsonArray;
                var enumerator = externalList.GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        var childItem = enumerator.Current;
                        // Each element's anxa field is JSON text and is parsed here; only the
                        // first element of its anxd array is used.
                        Login.JsonObject entry = Login.JsonObject.abfo(childItem[App2.ResourceStrings.anxa()].ToString());
                        ab.JsonNode node = entry[App2.ResourceStrings.anxd()][0];
                        Dictionary<string, object> item = new Dictionary<string, object>();
                        item.Add(App2.ResourceStrings.afov(), this.ExtractFirstGroup(node[App2.ResourceStrings.aghm()].ToString()));
                        item.Add(App2.ResourceStrings.anxe(), category);
                        item.Add(App2.ResourceStrings.afhx(), node[App2.ResourceStrings.afhx()].ToString());
                        item.Add(App2.ResourceStrings.anxf(), node[App2.ResourceStrings.anxg()].ToString());
                        item.Add(App2.ResourceStrings.anxh(), node[App2.ResourceStrings.anxi()].ToString());
                        // The long passed to FormatUnixTime comes from q.Queries.abcz applied to
                        // the anxk node. The next line does the same with anxi, which is also
                        // stored as text under anxh.
                        item.Add(App2.ResourceStrings.anxj(), this.FormatUnixTime(q.Queries.abcz<long>((IEnumerable<ab.JsonNode>)node[App2.ResourceStrings.anxk()])));
                        item.Add(App2.ResourceStrings.anxl(), this.FormatUnixTime(q.Queries.abcz<long>((IEnumerable<ab.JsonNode>)node[App2.ResourceStrings.anxi()])));
                        // FetchPageAsync catches its own errors and returns afav, so a failed page
                        // stores afav instead of ending the loop.
                        item.Add(App2.ResourceStrings.afkz(), await this.FetchPageAsync(node[App2.ResourceStrings.aghm()].ToString()).ConfigureAwait(false));
                        // The anxm count starts at 0 for every item.
                        item.Add(App2.ResourceStrings.anxm(), 0);
                        dictionaryList.Add(item);
                        Console.WriteLine(string.Format(App2.ResourceStrings.anxn(), node[App2.ResourceStrings.afhx()], node[App2.ResourceStrings.aghm()]));
                    }
                }
                finally
                {
                    if (enumerator != null)
                        enumerator.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Items added before an exception are kept, so a failure partway through returns a
                // partial list rather than an empty one.
                Console.WriteLine(App2.ResourceStrings.anxo() + ex.Message);
            }
            return dictionaryList;
        }
    }
}
