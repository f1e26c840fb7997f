/*
 * Builds and normalises identifier strings made from a job id, the formatted machine name and the
 * runtime label suffix, and lists the machine's network hardware addresses. BuildFullName and
 * NormalizeName treat a job id equal to a particular resource value as meaning this machine and
 * substitute the machine name. NormalizeHostPair applies the same substitution to both parts of a
 * pair and collapses the pair to a single name when the parts agree. GetMacAddresses does not
 * depend on the other methods and writes the list it returns to the debug log.
 */
#define DEBUG
#define DebugHelper
using System;
using System.Net.NetworkInformation;

using App.Xml;
using Theme;

namespace Utilities {
  public class MachineIdentity {
    /// <summary>
    /// Arguments are converted with ToString, so a null argument throws. When jobid matches the
    /// resource value, ignoring case, the result starts with the machine name and item source id;
    /// the item source name is appended only if iseh is false and the name is not one of two
    /// excluded values. Otherwise the result is jobid followed by the label suffix. In both cases
    /// one of two prefixes, chosen by iseh, is put in front.
    /// </summary>
    public static string BuildFullName(object jobid, object itemsourceid, object itemsourcename, bool iseh) {
      string result = jobid.ToString().Trim();
      string iid = itemsourceid.ToString().Trim();
      string isname = itemsourcename.ToString().Trim();

      if (string.Compare(App2.ResourceStrings.ajrc(), result, true) == 0) {
        result = RuntimeInfo.GetFormattedMachineName() + App2.ResourceStrings.afps() + iid;

        if (!iseh && isname != App2.ResourceStrings.ajrd() && isname != App2.ResourceStrings.ajre()) {
          result = result + App2.ResourceStrings.afbi() + isname;
        }
      } else {
        result = result + App2.ResourceStrings.afps() + RuntimeInfo.LabelSuffix;
      }

      string retVal = (iseh) ?
        App2.ResourceStrings.ahhd() + result :
        App2.ResourceStrings.ahhc() + result;

      return retVal;
    }

    /// <summary>
    /// A blank input is treated as the resource job id, which the branch chain below maps to the
    /// machine name.
    /// </summary>
    public static string NormalizeName(object hashfull) {
      bool success = TextHelper.IsNullOrBlank(hashfull.ToString());
      if (success) {
        hashfull = App2.ResourceStrings.ajrc();
      }

      string work = hashfull.ToString();
      string jobid = work;
      string jobsubid = string.Empty;

      work = work.Trim();
      // Only the first '.' divides id from sub id, so 'a.b.c' gives id 'a' and sub id 'b.c'. A
      // trailing '.' leaves the sub id empty.
      int idname = work.IndexOf('.');
      if (idname > -1) {
        jobid = work.Substring(0, idname);
        if (work.Length > (idname + 1)) {
          jobsubid = work.Substring(idname + 1);
        }
      }

      string retVal;
      // Order matters: a sub id that differs from the label suffix returns the whole trimmed text
      // before any machine-name substitution. For example, with suffix 'x', 'host.y' is returned
      // as is, while 'host.x' or 'host' falls through and becomes 'host' plus separator plus 'x',
      // unless host matches the machine name or one of the two resource ids.
      if (jobsubid != string.Empty &&
        string.Compare(RuntimeInfo.LabelSuffix, jobsubid, true) != 0) {
        retVal = work;
      } else if (string.Compare(RuntimeInfo.GetFormattedMachineName(), jobid, true) == 0) {
        retVal = RuntimeInfo.GetFormattedMachineName();
      } else if (string.Compare(App2.ResourceStrings.ajrc(), jobid, true) == 0) {
        retVal = RuntimeInfo.GetFormattedMachineName();
      } else if (string.Compare(App2.ResourceStrings.ajrf(), jobid, true) == 0) {
        retVal = RuntimeInfo.GetFormattedMachineName();
      } else {
        retVal = jobid + App2.ResourceStrings.afps() + RuntimeInfo.LabelSuffix;
      }

      return retVal;
    }

    /// <summary>
    /// Blank parts default to the machine name. A blank pair therefore yields the machine name, up
    /// to any '.', because both parts then compare equal.
    /// </summary>
    public static string NormalizeHostPair(string jobid, string jobsubid) {
      string ljobsubid = jobsubid;
      string ljobid = jobid;

      bool success = TextHelper.IsNullOrBlank(ljobid);
      if (success) {
        ljobid = RuntimeInfo.GetFormattedMachineName();
      }

      success = TextHelper.IsNullOrBlank(ljobsubid);
      if (success) {
        ljobsubid = RuntimeInfo.GetFormattedMachineName();
      }
      string jobIdInDb = ljobid.Trim();
      string jobSubIdInDb = ljobsubid.Trim();
      string version_in_db = string.Empty;

      // The sub id keeps only its text before the first '.', while the job id's text after its
      // first '.' is kept as the version.
      int idname = ljobsubid.IndexOf('.');
      if (idname > -1) {
        jobSubIdInDb = ljobsubid.Substring(0, idname);
      }

      idname = ljobid.IndexOf('.');
      if (idname > -1) {
        jobIdInDb = ljobid.Substring(0, idname);
        if (ljobid.Length > (idname + 1)) {
          version_in_db = ljobid.Substring(idname + 1);
        }
      }

      // Both parts map either of two resource ids to the machine name, so a pair that names this
      // machine in different ways still compares equal below.
      bool database_jobidall = string.Compare(App2.ResourceStrings.ajrc(), jobSubIdInDb, true) == 0;
      if (database_jobidall) {
        jobSubIdInDb = RuntimeInfo.GetFormattedMachineName();
      }

      bool database_jobidtaskschedulercurrentuser = string.Compare(App2.ResourceStrings.ajrf(), jobSubIdInDb, true) == 0;
      if (database_jobidtaskschedulercurrentuser) {
        jobSubIdInDb = RuntimeInfo.GetFormattedMachineName();
      }

      bool source_jobidall = string.Compare(App2.ResourceStrings.ajrc(), jobIdInDb, true) == 0;
      if (source_jobidall) {
        jobIdInDb = RuntimeInfo.GetFormattedMachineName();
      }

      bool source_jobidtaskschedulercurrentuser = string.Compare(App2.ResourceStrings.ajrf(), jobIdInDb, true) == 0;
      if (source_jobidtaskschedulercurrentuser) {
        jobIdInDb = RuntimeInfo.GetFormattedMachineName();
      }

      // Parts that are equal, ignoring case, return the id with no version. For example,
      // ('alpha.2','beta') gives 'alpha' plus separator plus '2', ('alpha.2','ALPHA') gives
      // 'alpha', and ('alpha','beta') uses the label suffix as the version.
      if (string.Compare(jobIdInDb, jobSubIdInDb, true) == 0) {
        return jobIdInDb;
      }

      if (version_in_db == string.Empty) {
        version_in_db = RuntimeInfo.LabelSuffix;
      }

      string _ret_val = jobIdInDb + App2.ResourceStrings.afps() + version_in_db;

      return _ret_val;
    }

    /// <summary>
    /// Returns a resource fallback value when there are no interfaces. Interfaces with a blank
    /// physical address are skipped.
    /// </summary>
    public static string GetMacAddresses() {
      NetworkInterface[] allNics = NetworkInterface.GetAllNetworkInterfaces();

      if (allNics == null || allNics.Length < 1) {
        return App2.ResourceStrings.afav();
      }

      System.Collections.Generic.List<string> collection = new System.Collections.Generic.List<string>();

      foreach (NetworkInterface nic in allNics) {
        string macAddr_nic = nic.GetPhysicalAddress().ToString();
        if (TextHelper.IsNullOrBlank(macAddr_nic)) {
          continue;
        }

        // Each address byte is formatted with a resource format, with a separator between bytes
        // only. An address shared by several interfaces is listed once, in first-seen order.
        macAddr_nic = string.Empty;
        PhysicalAddress adr = nic.GetPhysicalAddress();
        byte[] addressBytes = adr.GetAddressBytes();

        for (int bytecount = 0; bytecount < addressBytes.Length; bytecount++) {
          macAddr_nic += addressBytes[bytecount].ToString(App2.ResourceStrings.agdf());

          if (bytecount != (addressBytes.Length - 1)) {
            macAddr_nic += App2.ResourceStrings.afem();
          }
        }

        if (!collection.Contains(macAddr_nic)) {
          collection.Add(macAddr_nic);
        }
      }

      // Addresses are joined with the same resource separator that ArgumentStore uses between
      // lines, and the result is also written to the debug log.
      string retVal = string.Join(App2.ResourceStrings.afen(), collection.ToArray());

      DebugLogger.wyp(App2.ResourceStrings.ainp(), App2.ResourceStrings.ajrg(), new object[] { retVal });

      return retVal;
    }
  }
}
