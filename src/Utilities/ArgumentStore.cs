/*
 * Parses command-line style arguments into a name/value map and reads them back as typed values.
 * ParseArgs joins the input lines, splits the text into records, strips leading slashes and stores
 * each record under its trimmed, lower-cased name, keeping the first value seen for a name.
 * Register records display names and flags, which PrepareAsk prints as a console prompt when
 * ParseArgs finds either of two trigger names; only names registered before ParseArgs runs appear
 * in that prompt. Every typed getter goes through GetString, which normalises the lookup name the
 * same way, and falls back to a default when the name is absent or its value does not parse.
 */
using System;
using System.Collections.Generic;

using App.Xml;
using Theme;

namespace Utilities {
  public class ArgumentStore {
    #region Properties
    public int GetCount() {
      return registry.Count;
    }
    /// <summary>
    /// Returns the live dictionary, not a copy, so changes made by a caller alter what the Get
    /// methods see.
    /// </summary>
    public Dictionary<string, string> GetValues() {
      return registry;
    }
    #endregion

    #region Fields
    // name/value pairs
    //  note that 'name' has been trimmed
    Dictionary<string, string> registry = new Dictionary<string, string>();

    // temporary storage for when asking - so we can show
    //  the presentation name back
    Dictionary<string, string> names_presentation = new Dictionary<string, string>();
    // temporary storage for when asking - so we can show
    //  which ones are 'required' vs 'optional'
    Dictionary<string, bool> names_optional = new Dictionary<string, bool>();

    // registered types per name
    Dictionary<string, Type> names_typed = new Dictionary<string, Type>();
    #endregion

    #region Constructors
    public ArgumentStore() {
    }
    public ArgumentStore(string[] cookies) {
      ParseArgs(cookies);
    }
    #endregion

    #region Loading / Importing
    /// <summary>
    /// Returns false when the prompt was printed and true otherwise. Calling it again only adds
    /// names not already stored, since existing entries are never replaced.
    /// </summary>
    public bool ParseArgs(string[] cookies) {
      bool retVal = false;

      // Joining the lines first lets the regex split below find record boundaries across the whole
      // text rather than inside each array element.
      System.Text.StringBuilder sb_cookies = new System.Text.StringBuilder();
      foreach(string cookie_line in cookies) {
        if (sb_cookies.Length > 0) {
          sb_cookies.Append(App2.ResourceStrings.afen());
        }

        sb_cookies.Append(cookie_line);
      }

      string[] sa_cookie1 = System.Text.RegularExpressions.Regex.Split(sb_cookies.ToString(), App2.ResourceStrings.ajqo());

      foreach(string sRecord in sa_cookie1) {
        // Whitespace-only records produced by the split are skipped.
        if (sRecord.Trim() == string.Empty) {
          continue;
        }

        // Leading slashes are stripped, so '//debug' and 'debug' register the same name.
        string cookie_line = sRecord.TrimStart('/');

        int colon_place = cookie_line.IndexOf(App2.ResourceStrings.afbi());

        // A record without the separator is a bare flag: its normalised name is stored with a
        // fixed value from the resources, which GetBool can then read.
        if (colon_place == -1) {
          string _name = cookie_line.Trim().ToLower();
          if (!registry.ContainsKey(_name)) {
            registry.Add(_name, App2.ResourceStrings.agdb());
          }
          continue;
        }

        // Only the first separator divides name from value, so the value may itself contain the
        // separator. The name is trimmed and lower-cased to match GetString's lookup, while the
        // value keeps its case.
        string name = cookie_line.Substring(0, colon_place).Trim().ToLower();
        string data = cookie_line.Substring(colon_place + 1).Trim();

        // never overwrite with an additional match
        if (!registry.ContainsKey(name)) {
          registry.Add(name, data);
        }
      }

      // Prompting depends on whether either of the two trigger names from the resources was
      // parsed.
      bool needs_ask = retVal ||
        registry.ContainsKey(App2.ResourceStrings.agpx()) ||
        registry.ContainsKey(App2.ResourceStrings.ajqp());
      if (needs_ask) {
        PrepareAsk();

        return false;
      }

      return true;
    }
    /// <summary>
    /// Writes a header with the assembly title, then one line per registered name in the
    /// dictionary's enumeration order. Each line uses one of two formats, chosen by the flag that
    /// Register stored, and shows the spelling kept in names_presentation.
    /// </summary>
    void PrepareAsk() {
      // ask for values
      System.Text.StringBuilder sb_ask_again = new System.Text.StringBuilder();

      sb_ask_again.AppendFormat(App2.ResourceStrings.ajqq(), RuntimeInfo.GetAssemblyTitle());
      foreach (string key in names_optional.Keys) {
        bool opt = names_optional[key];
        string val = names_presentation[key];

        if (opt) {
          sb_ask_again.AppendFormat(App2.ResourceStrings.ajqr(), val);
        } else {
          sb_ask_again.AppendFormat(App2.ResourceStrings.ajqs(), val);
        }
      }

      Console.WriteLine(sb_ask_again.ToString());
    }
    #endregion

    #region Searching / Access
    public bool GetBool(string name) {
      bool retVal = GetBool(name, false);

      return retVal;
    }
    /// <summary>
    /// The value is trimmed and lower-cased, then compared with six true spellings and six false
    /// spellings from the resources. Any value matching neither set, including text that is not a
    /// boolean, returns notfound.
    /// </summary>
    public bool GetBool(string name, bool notfound) {
      string ret_val = GetString(name);
      ret_val = ret_val.Trim().ToLower();

      if (ret_val == App2.ResourceStrings.ajqt() ||
        ret_val == App2.ResourceStrings.ajik() ||
        ret_val == App2.ResourceStrings.ahjj() ||
        ret_val == App2.ResourceStrings.agdd() ||
        ret_val == App2.ResourceStrings.ahjl() ||
        ret_val == App2.ResourceStrings.ajqu()) {
        return true;
      }
      if (ret_val == App2.ResourceStrings.ajqv() ||
        ret_val == App2.ResourceStrings.ajqw() ||
        ret_val == App2.ResourceStrings.ajqx() ||
        ret_val == App2.ResourceStrings.ajqy() ||
        ret_val == App2.ResourceStrings.afev() ||
        ret_val == App2.ResourceStrings.ajqz()) {
        return false;
      }
      return notfound;
    }
    /// <summary>
    /// A missing or blank value and text the Guid constructor rejects both give Guid.Empty, so
    /// callers cannot tell absence from bad input.
    /// </summary>
    public Guid GetGuid(string name) {
      string val = GetString(name);

      if (TextHelper.IsNullOrBlank(val)) {
        return Guid.Empty;
      }

      Guid retVal;
      try {
        retVal = new Guid(val);
      } catch {
        retVal = Guid.Empty;
      }

      return retVal;
    }
    public int GetInt(string name) {
      int retVal = GetInt(name, 0);

      return retVal;
    }
    /// <summary>
    /// The empty-string test skips TryParse for missing names. Values that are non-numeric or
    /// outside int range also return errorval; for example, '3000000000' gives errorval.
    /// </summary>
    public int GetInt(string name, int errorval) {
      string val = GetString(name);
      int ret_val = 0;
      bool success = (val != string.Empty) && int.TryParse(val, out ret_val);

      if (success) {
        return ret_val;
      } else {
        return errorval;
      }
    }
    public long GetLong(string name) {
      long retVal = GetLong(name, 0);

      return retVal;
    }
    /// <summary>
    /// Works like GetInt but with long range, so '3000000000' parses here.
    /// </summary>
    public long GetLong(string name, long errorval) {
      string val = GetString(name);
      long ret_val = 0;
      bool success = (val != string.Empty) && long.TryParse(val, out ret_val);

      if (success) {
        return ret_val;
      } else {
        return errorval;
      }
    }

    public string GetString(string name) {
      string retVal = GetString(name, string.Empty);

      return retVal;
    }
    /// <summary>
    /// The lookup name is normalised the same way ParseArgs stores names, so 'Debug ' finds
    /// 'debug'. A null name throws on Trim.
    /// </summary>
    public string GetString(string name, string errorval) {
      name = name.Trim().ToLower();

      bool match = registry.ContainsKey(name);
      string retVal;
      if (match) {
        retVal = registry[name];
      } else {
        retVal = errorval;
      }

      return retVal;
    }
    #endregion

    #region Adding
    // registers a name; throws when the name is already registered
    public void Register(string name, Type type, bool required) {
      // Duplicates are detected after trimming and lower-casing, so 'Out' and ' out' collide.
      bool match = names_optional.ContainsKey(name.Trim().ToLower());
      if (match) {
        throw new ApplicationException(App2.ResourceStrings.ajra() + name + App2.ResourceStrings.ajrb());
      }

      // store name for later asking
      names_presentation.Add(name.Trim().ToLower(), name);

      // names_presentation keeps the caller's spelling under the normalised key, while the other
      // two maps use only the normalised name.
      name = name.Trim().ToLower();
      // store whether name optional for later use
      names_optional.Add(name, required);

      names_typed.Add(name, type);
    }
    #endregion
  }
}
