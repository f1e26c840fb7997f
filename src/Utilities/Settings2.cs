/*
 * Keeps a keyed store of loosely typed values, fills it from XML or from other maps, and reads
 * entries back as bool, date, number, Guid or string. Each reader takes a caller-given default,
 * which it returns when the key is absent or the value will not convert. LoadXml walks the element
 * tree through ReadNode, turning leaf elements into key/value pairs and repeated siblings into
 * lists of nested Settings2 instances. Static helpers cache loaded assemblies and per-type field
 * descriptors under locks, and use them to build an object from a dictionary of field values or to
 * flatten an object's public fields back into one. The file also holds a product-info holder, a
 * regex-based tag stripper and a queue that drops its oldest items to stay under a capacity.
 */
using System;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Web.UI;
using System.Resources;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Collections;
using System.Xml.XPath;
using System.Diagnostics;
using App.Xml;
using App2;
namespace Utilities {
 /// <summary>
 /// Values live in Store, and every typed getter goes through ContainsKey and then GetObject, so a
 /// stored DBNull reads back as null and falls through to the getter's default.
 /// </summary>
 [Serializable] public class Settings2 {
 protected NormalizedDictionary<object> Store;
 private EmptyMarker attributes;
 /// <summary>
 /// Both caches are static and shared by all instances and threads; each is read and filled only
 /// inside its own lock, so a key is added once.
 /// </summary>
 private static object assemblyLock = new object();
 private static Dictionary<string, Assembly> assemblyCache = new Dictionary<string, Assembly>();
 private static object descriptorLock = new object();
 private static Dictionary<string, TypeDescriptor2> descriptorCache = new Dictionary<string, TypeDescriptor2>();
  public EmptyMarker GetAttributes() {
  return attributes;
  }
  public int GetCount() {
  return Store.Count();
  }
  private object GetItem(string theKey) {
  object oKey = GetObject(theKey);
  return oKey;
  }
  /// <summary>
  /// Keys matching ResourceStrings.akqg(), compared ignoring case, are dropped without notice; all
  /// other keys go through SetNormalized.
  /// </summary>
  public void SetValue(string theKey, object theValue) {
  bool prop1 = string.Compare(ResourceStrings.akqg(),theKey,true)== 0;
  if (true == prop1) {
  return;
  }
  this.SetNormalized(theKey, theValue);
  }
  public Dictionary<string, object>.KeyCollection GetKeys() {
  return Store.Keys();
  }
 /// <summary>
 /// Passes false for bAddEmptys, the same flag the dictionary merge paths use.
 /// </summary>
 public void MergeFrom(Settings2 oValue) {
 MergeFromWithFlag(oValue, false);
 }
 public void MergeFromWithFlag(Settings2 oValue, bool bAddEmptys) {
 }
 public void MergeFromAttributes(EmptyMarker oValue) {
 }
 /// <summary>
 /// Unwraps the store's underlying map through EntryMap and merges it like a plain dictionary.
 /// </summary>
 public void MergeFromStore(NormalizedDictionary<object> htbValues) {
 this.MergeFromDictionary(htbValues.EntryMap(), false);
 }
 public void MergeFromDictionary(Dictionary<string, object> htbValues) {
 this.MergeFromDictionary(htbValues, false);
 }
 private void MergeFromDictionary(Dictionary<string, object> htbValues, bool bAddEmptys) {
 }
 /// <summary>
 /// Rejects the reserved akqg key, compared ignoring case, by throwing ApplicationException instead
 /// of ignoring it as SetValue does.
 /// </summary>
 public void SetStringGuarded(string theKey, string theValue) {
 bool prop1 = string.Compare(ResourceStrings.akqg(), theKey, true) == 0;
 if (true == prop1) {
 throw new System.ApplicationException(ResourceStrings.akqh());
 }
 }
 /// <summary>
 /// Any parse or read failure is swallowed by the empty catch, so malformed XML leaves the instance
 /// holding whatever ReadNode stored before the exception.
 /// </summary>
 public void LoadXml(string sXML) {
  try {
  using (StringReader oSR = new StringReader(sXML))
  {
  using (XmlReader oXR = XmlReader.Create(oSR))
  {
  XPathDocument oXD = new XPathDocument(oXR);
  XPathNavigator oXN = oXD.CreateNavigator();
  XmlNamespaceManager oXNM = new XmlNamespaceManager(oXN.NameTable);
  oXNM.AddNamespace(string.Empty, ResourceStrings.akqi());
  // Reading starts with this instance as the target and the document root as the node, so the
  // root's children populate this object.
  this.ReadNode(this, oXN);
  }}}
  catch {
  }
 }
 /// <summary>
 /// Recursively reads oXN's element children into htbValues. Each child is parsed into its own
 /// Settings2 and grouped by element name. After all children are seen, a name with one entry is
 /// merged into htbValues and a name seen several times is stored as a List&lt;Settings2&gt; under
 /// that name. A node without element children is stored as one pair of its name and text value.
 /// </summary>
 private void ReadNode(Settings2 htbValues, XPathNavigator oXN) {
 NormalizedDictionary<List<Settings2>> htbChilds = new NormalizedDictionary<List<Settings2>>();
 XPathNodeIterator oXNI = oXN.SelectChildren(XPathNodeType.Element);
 while (oXNI.MoveNext())
 {
 XPathNavigator oChild = oXNI.Current;
 string sChildName = oChild.Name;
 // Runs only while the target is still empty, so the first child's element name is recorded under
 // the akqj key before any other value for this node.
 if (0 == htbValues.GetCount())
 {
 htbValues.SetValue(ResourceStrings.akqj(), sChildName);
 }
 // Children named like the reserved akqg key are skipped entirely: they are neither parsed nor
 // grouped.
 bool prop1 = string.Compare(ResourceStrings.akqg(),sChildName,true) == 0;
 if (true == prop1) {
 continue;
 }
 Settings2 oTmp = new Settings2();
 this.ReadNode(oTmp, oChild);
 List<Settings2> lstChilds = null;
 // The first occurrence of a name creates its list, and later siblings with the same name append
 // to it.
 bool prop2 = false == htbChilds.TryGetValue(sChildName, out lstChilds);
 if (true == prop2) {
 htbChilds[sChildName] = new List<Settings2>();
 lstChilds = htbChilds[sChildName];
 }
 lstChilds.Add(oTmp);
 }
 // No element children means a leaf; for example, <port>80</port> yields the pair port = "80" in
 // htbValues.
 bool prop3 = 0 == htbChilds.Count();
 if (true == prop3) {
 htbValues.SetValue(oXN.Name, oXN.Value);
 }
 else {
 foreach (string sNodeName in htbChilds.Keys())
 {
 List<Settings2> lstChilds = htbChilds[sNodeName];
 // A single child is handed to MergeFrom rather than stored under its element name; only repeated
 // names keep the list form.
 bool prop4 = 1 == lstChilds.Count;
 if (true == prop4) {
 htbValues.MergeFrom(lstChilds[0]);
 }
 else {
 htbValues.SetValue(sNodeName, lstChilds);
 }
 }}
 }
 public void Clear()
 {
 Store.Clear();
 }
 /// <summary>
 /// Every other constructor chains here first, so Store and attributes exist before any load or
 /// merge runs.
 /// </summary>
 public Settings2() {
 Store = new NormalizedDictionary<object>();
 attributes = new EmptyMarker();
 }
 public Settings2(string sXML) : this() {
 this.LoadXml(sXML);
 }
 public Settings2(Settings2 htbValues) : this() {
 this.MergeFrom(htbValues);
 }
 public Settings2(EmptyMarker htbValues) : this() {
 this.MergeFromAttributes(htbValues);
 }
 public Settings2(NormalizedDictionary<object> htbValues) : this() {
 this.MergeFromStore(htbValues);
 }
 public Settings2(Dictionary<string, object> htbValues) : this() {
 this.MergeFromDictionary(htbValues);
 }
 public bool GetBool(string sKey) {
 bool bRet = this.GetBoolOrDefault(sKey, false);
 return bRet;
 }
 /// <summary>
 /// Returns bRet when the key is missing or holds null. A real bool is returned as is, and anything
 /// else goes to TextHelper.ToBoolOrDefault with bRet as its fallback.
 /// </summary>
 public bool GetBoolOrDefault(string sVar, bool bRet) {
 bool retVal = bRet;
 bool prop1 = this.ContainsKey(sVar);
 if (true == prop1) {
 object oTmp = this.GetObject(sVar);
 if (oTmp is bool) {
 retVal = (bool)oTmp;
 }
 else if (null != oTmp) {
 retVal = TextHelper.ToBoolOrDefault(oTmp, bRet);
 }
 }
 bool return1 = retVal;
 return return1;
 }
 public DateTime GetDateTime(string sKey) {
 DateTime dtRet = this.GetDateTimeOrDefault(sKey, DateTime.MinValue);
 return dtRet;
 }
 /// <summary>
 /// A stored DateTime comes back directly. Other values are converted through their text with
 /// DateTimeFormatter.TryParseNaturalDate, and a failed parse keeps dtRet.
 /// </summary>
 public DateTime GetDateTimeOrDefault(string sVar, DateTime dtRet) {
 DateTime retVal = dtRet;
 bool prop1 = this.ContainsKey(sVar);
 if (true == prop1) {
 object oTmp = this.GetObject(sVar);
 if (oTmp is DateTime) {
 retVal = (DateTime)oTmp;
 }
 else if (null != oTmp && DateTimeFormatter.TryParseNaturalDate(oTmp.ToString(), out DateTime dtOut)) {
 retVal = dtOut;
 }
 }
 DateTime return1 = retVal;
 return return1;
 }
 public decimal GetDecimal(string sKey) {
 decimal dcRet = this.GetDecimalOrDefault(sKey, 0.0m);
 return dcRet;
 }
 /// <summary>
 /// Non-decimal values are parsed from their ToString text with decimal.TryParse under the current
 /// culture; for example, a stored int 5 gives "5" and then 5m, while "abc" keeps dcRet.
 /// </summary>
 public decimal GetDecimalOrDefault(string sVar, decimal dcRet) {
 decimal retVal = dcRet;
 bool prop1 = this.ContainsKey(sVar);
 if (true == prop1) {
 object oTmp = this.GetObject(sVar);
 if (oTmp is decimal) {
 retVal = (decimal)oTmp;
 }
 else if (null != oTmp && decimal.TryParse(oTmp.ToString(), out decimal decOut)) {
 retVal = decOut;
 }
 }
 decimal return1 = retVal;
 return return1;
 }
 public double GetDouble(string sKey) {
 double dbRet = this.GetDoubleOrDefault(sKey, 0d);
 return dbRet;
 }
 /// <summary>
 /// Same pattern as the decimal reader: a stored double is returned as is, and other values are
 /// parsed from their text with the current culture.
 /// </summary>
 public double GetDoubleOrDefault(string sVar, double dbRet) {
 double retVal = dbRet;
 bool prop1 = this.ContainsKey(sVar);
 if (true == prop1) {
 object oTmp = this.GetObject(sVar);
 if (oTmp is double) {
 retVal = (double)oTmp;
 }
 else if (null != oTmp && double.TryParse(oTmp.ToString(), out double dbOut)) {
 retVal = dbOut;
 }
 }
 double return1 = retVal;
 return return1;
 }
 public Guid GetGuid(string sKey) {
 Guid gGuid = this.GetGuidOrDefault(sKey, Guid.Empty);
 return gGuid;
 }
 /// <summary>
 /// Any non-null value is turned into text and parsed with the Guid constructor. An empty string
 /// keeps gGuid, and a format error is caught and also yields gGuid, so bad text gives the default
 /// instead of an exception.
 /// </summary>
 public Guid GetGuidOrDefault(string sKey, Guid gGuid) {
 Guid retVal = gGuid;
 bool prop1 = this.ContainsKey(sKey);
 if (true == prop1) {
 object oGuid = this.GetObject(sKey);
 bool prop2 = oGuid != null;
 if (true == prop2) {
 try
 {
 string sGuid = oGuid.ToString();
 bool prop3 = sGuid != string.Empty;
 if (true == prop3) {
 retVal = new Guid(sGuid);
 }
 }
 catch {
 retVal = gGuid;
 }
 }
 }
 Guid return1 = retVal;
 return return1;
 }
 public long GetLong(string sKey) {
 long lInt64 = this.GetLongOrDefault(sKey, 0L);
 return lInt64;
 }
 /// <summary>
 /// Delegates to ParseLong, which does the lookup and the conversion.
 /// </summary>
 public long GetLongOrDefault(string sKey, long lInt64) {
 long lRet = this.ParseLong(sKey, lInt64);
 return lRet;
 }
 public int GetInt(string sKey) {
 int lInt32 = this.GetIntOrDefault(sKey, 0);
 return lInt32;
 }
 /// <summary>
 /// A stored int is returned as is and other values go through int.TryParse on their text, so a
 /// stored long 5000000000 yields lInt32 because it does not fit in an int.
 /// </summary>
 public int GetIntOrDefault(string sVar, int lInt32) {
 int iRet = lInt32;
 bool prop1 = this.ContainsKey(sVar);
 if (true == prop1) {
 object oTmp = this.GetObject(sVar);
 if (oTmp is int) {
 iRet = (int)oTmp;
 }
 else if (null != oTmp && int.TryParse(oTmp.ToString(), out int lOut)) {
 iRet = lOut;
 }
 }
 int return1 = iRet;
 return return1;
 }
 public long GetLongValue(string sKeyName) {
 long lInt64 = this.ParseLong(sKeyName, 0L);
 return lInt64;
 }
 /// <summary>
 /// A stored long is returned directly; other values are parsed from text, and null, missing or
 /// unparsable values give lInt64.
 /// </summary>
 public long ParseLong(string sVar, long lInt64) {
 long lRet = lInt64;
 bool prop1 = this.ContainsKey(sVar);
 if (true == prop1) {
 object oTmp = this.GetObject(sVar);
 if (oTmp is long) {
 lRet = (long)oTmp;
 }
 else if (null != oTmp && long.TryParse(oTmp.ToString(), out long lOut)) {
 lRet = lOut;
 }
 }
 long return1 = lRet;
 return return1;
 }
 public Guid GetGuidDefault(string sKeyName) {
 Guid gGuid = this.GetGuidOrDefault(sKeyName, Guid.Empty);
 return gGuid;
 }
 public Guid GetGuidOrFallback(string sKeyName, Guid gGuid) {
 Guid retVal = this.GetGuidOrDefault(sKeyName, gGuid);
 return retVal;
 }
 public object GetObject(string sKeyName) {
 object retVal = this.GetObjectOrDefault(sKeyName, null);
 return retVal;
 }
 /// <summary>
 /// A missing key yields oRef and a stored DBNull.Value is turned into null; a missing key with
 /// oRef set to DBNull.Value therefore also comes back as null.
 /// </summary>
 public object GetObjectOrDefault(string sKeyName, object oRef) {
 object oKey;
 bool prop1 = false == Store.TryGetValue(sKeyName, out oKey);
 if (true == prop1) {
 oKey = oRef;
 }
 bool prop2 = oKey == DBNull.Value;
 if (true == prop2) {
 oKey = null;
 }
 object return1 = oKey;
 return return1;
 }
 public string GetString(string sKeyName) {
 string sRet = this.GetStringOrDefault(sKeyName, string.Empty);
 return sRet;
 }
 /// <summary>
 /// Uses oValue's text as a key and returns that key's string value, not oValue's own text; a null
 /// oValue gives an empty string.
 /// </summary>
 public string ToStringValue(object oValue) {
 bool prop1 = oValue == null;
 string return1;
 if (true == prop1) {
 return1 = string.Empty;
 }
 else {
 return1 = this.GetStringOrDefault(oValue.ToString(), string.Empty);
 }
 return return1;
 }
 /// <summary>
 /// DateTime values are formatted with DateTimeFormatter.FormatLongDate. Any result that
 /// TextHelper.IsNullOrBlank rejects is replaced by sRef, so a stored blank string reads as the
 /// default.
 /// </summary>
 public string GetStringOrDefault(string sVar, string sRef) {
 string retVal = sRef;
 bool prop1 = this.ContainsKey(sVar);
 if (true == prop1) {
 object oTmp = this.GetObject(sVar);
 bool prop2 = oTmp != null;
 if (true == prop2) {
 string sOutput = (oTmp is DateTime) ? DateTimeFormatter.FormatLongDate((DateTime)oTmp) : oTmp.ToString();
 bool prop3 = false == TextHelper.IsNullOrBlank(sOutput);
 if (true == prop3) {
 retVal = sOutput;
 }
 }
 }
 string return1 = retVal;
 return return1;
 }
 public bool HasText(string sKeyName) {
 string sOut = GetString(sKeyName);
 bool refVal = false == TextHelper.IsNullOrBlank(sOut);
 return refVal;
 }
 public object GetRawValue(string sKeyName) {
 object oData = this.GetObject(sKeyName);
 return oData;
 }
 /// <summary>
 /// Runs enum normalization on the value, then stores it under sKeyName, replacing any earlier
 /// value for that key.
 /// </summary>
 protected void SetNormalized(string sKeyName, object oValue) {
 this.NormalizeEnumValue(oValue);
 Store[sKeyName] = oValue;
 }
 public bool ContainsKey(string sKeyName) {
 bool bVal = Store.ContainsKey(sKeyName);
 return bVal;
 }
 /// <summary>
 /// A missing key gives false. A string counts only when not blank, while any other stored value,
 /// including null, counts as present.
 /// </summary>
 public bool HasNonEmptyString(string sKeyName) {
 object oKey = null;
 bool prop1 = false == Store.TryGetValue(sKeyName, out oKey);
 bool return1;
 if (true == prop1) {
 return1 = false;
 }
 else {
 bool prop2 = oKey is string;
 if (true == prop2) {
 return1 = false == TextHelper.IsNullOrBlank((string)oKey);
 }
 else {
 return1 = true;
 }
 }
 return return1;
 }
 /// <summary>
 /// Returns false at the first key that is missing or whose ToString text is blank; with no keys
 /// passed it returns true.
 /// </summary>
 public bool HasAllKeys(params string[] keys) {
 foreach (string sKeyName in keys)
 {
 bool prop1 = false == Store.ContainsKey(sKeyName) || TextHelper.IsNullOrBlank(Store[sKeyName].ToString());
 if (true == prop1) {
 return false;
 }
 }
 return true;
 }
 /// <summary>
 /// Matching uses string.StartsWith, which is culture-sensitive and case-sensitive, over every
 /// stored key.
 /// </summary>
 public bool HasKeyPrefix(string sPrefix) {
 foreach (string sKeyName in this.GetKeys())
 {
 bool prop1 = sKeyName.StartsWith(sPrefix);
 if (true == prop1) {
 return true;
 }
 }
 return false;
 }
 public void RemoveKey(string sKeyName) {
 Store.Remove(sKeyName);
 }
 /// <summary>
 /// Assembly.Load runs at most once per name string, and later calls with the same text get the
 /// cached Assembly. A load failure throws out of the lock, and nothing is cached for that name.
 /// </summary>
 public static Assembly LoadAssembly(string theAssembly) {
 Assembly types;
 lock (assemblyLock) {
 bool prop1 = assemblyCache.ContainsKey(theAssembly);
 if (true == prop1) {
 types = assemblyCache[theAssembly];
 }
 else {
 types = Assembly.Load(theAssembly);
 assemblyCache.Add(theAssembly, types);
 }}
 Assembly ret = types;
 return ret;
 }
 /// <summary>
 /// Converters used by FieldBinding: getGuid turns a value's text into a Guid and maps bad text to
 /// Guid.Empty, while setGuid goes the other way and produces the Guid's string form.
 /// </summary>
 static object getGuid(object theValue) {
 try
 {
 return new Guid(theValue.ToString());
 }
 catch {
 return Guid.Empty;
 }
 }
 static object setGuid(object theValue) {
 Guid theGuid = (Guid)theValue;
 object myObject = theGuid.ToString();
 return myObject;
 }
 /// <summary>
 /// Numeric converters parse the value's text and return 0 of the matching width when conversion
 /// fails; for example, "12x" becomes 0.
 /// </summary>
 static object getInt64(object theValue) {
 try
 {
 return Convert.ToInt64(theValue.ToString());
 }
 catch {
 return (Int64)0;
 }
 }
 static object getInt32(object theValue) {
 try
 {
 return Convert.ToInt32(theValue.ToString());
 }
 catch {
 return (Int32)0;
 }
 }
 static object getInt32WithError(object theValue) {
 try
 {
 return Convert.ToInt32(theValue.ToString());
 }
 catch {
 return (Int32)0;
 }
 }
 /// <summary>
 /// Pass-through converters return the value unchanged; FieldBinding starts with these before
 /// picking type-specific ones.
 /// </summary>
 static object Int32Set(object theValue) {
 object myObject = theValue;
 return myObject;
 }
 static object Int64Set(object theValue) {
 object myObject = theValue;
 return myObject;
 }
 /// <summary>
 /// Descriptors are cached by the type's FullName. The first call for a type builds one through
 /// BuildDescriptor inside the lock, and every later call reuses it.
 /// </summary>
 public static TypeDescriptor2 GetTypeDescriptor(object theEntity) {
 Type thistype = theEntity.GetType();
 TypeDescriptor2 fInfo;
 lock (descriptorLock) {
 bool prop1 = descriptorCache.ContainsKey(thistype.FullName);
 if (true == prop1) {
 fInfo = descriptorCache[thistype.FullName];
 }
 else {
 fInfo = BuildDescriptor(thistype);
 descriptorCache.Add(thistype.FullName, fInfo);
 }}
 TypeDescriptor2 retInfo = fInfo;
 return retInfo;
 }
 /// <summary>
 /// Creates a sample instance of the type and records a FieldBinding for each public field, holding
 /// that field's initial value. ToDictionary later compares against these values to skip unchanged
 /// fields. A repeated field name is written to the debug output and then throws
 /// ApplicationException.
 /// </summary>
 private static TypeDescriptor2 BuildDescriptor(Type thistype) {
 TypeDescriptor2 retInfo = new TypeDescriptor2();
 retInfo.AssemblyName = thistype.Assembly.GetName().Name;
 retInfo.FullName = thistype.FullName;
 retInfo.Instance = thistype.Assembly.CreateInstance(thistype.FullName);
 FieldInfo[] fields = thistype.GetFields();
 FieldInfo[] infos = fields;
 foreach (FieldInfo thisField in infos)
 {
 bool prop1 = retInfo.FieldMappings.ContainsKey(thisField.Name);
 if (true == prop1) {
 string error = ResourceStrings.akqk() + thisField.Name + ResourceStrings.akql();
 Debug.WriteLine(error);
 throw new System.ApplicationException(error);
 }
 object thisValue = thisField.GetValue(retInfo.Instance);
 FieldBinding newField = new FieldBinding(thisField, thisValue);
 retInfo.FieldMappings.Add(thisField.Name, newField);
 }
 return retInfo;
 }
 /// <summary>
 /// Needs both the assembly key and the type key present with string values; otherwise it returns
 /// null. The type is created from the cached assembly, and a creation failure is logged with every
 /// entry of htbItem and also yields null. Entries whose keys match public field names are written
 /// through each field's binding, and other keys are ignored.
 /// </summary>
 public static object CreateFromDictionary(Dictionary<string, object> htbItem) {
 bool prop1 = false == htbItem.ContainsKey(ResourceStrings.akqm());
 object instance;
 if (true == prop1) {
 return null;
 }
 string sAssembly = htbItem[ResourceStrings.akqm()] as string;
 bool prop2 = null == sAssembly;
 if (true == prop2) {
 return null;
 }
 bool prop3 = false == htbItem.ContainsKey(ResourceStrings.akqn());
 if (true == prop3) {
 return null;
 }
 string sType = htbItem[ResourceStrings.akqn()] as string;
 bool prop4 = null == sType;
 if (true == prop4) {
 return null;
 }
 instance = null;
 // LoadAssembly sits outside the try, so an assembly that fails to load throws to the caller
 // instead of producing null.
 Assembly SIAssembly = LoadAssembly(sAssembly);
 try
 {
 instance = SIAssembly.CreateInstance(sType);
 }
 catch (Exception ex) {
 Debug.WriteLine(ex.ToString());
 foreach (string sKey in htbItem.Keys)
 {
 Debug.WriteLine(string.Format(ResourceStrings.akqo(), sKey, htbItem[sKey]));
 }}
 bool prop5 = instance == null;
 if (true == prop5) {
 return null;
 }
 TypeDescriptor2 fInfo = GetTypeDescriptor(instance);
 foreach (var item in htbItem)
 {
 bool prop6 = fInfo.FieldMappings.ContainsKey(item.Key);
 if (true == prop6) {
 FieldBinding aField = fInfo.FieldMappings[item.Key];
 aField.WriteValue(instance, item.Value);
 }
 }
 return instance;
 }
 /// <summary>
 /// Writes the type and assembly names first, then adds only the fields whose current value differs
 /// from the descriptor's sample value, so default-valued fields are left out. The result carries
 /// the same two keys that CreateFromDictionary looks up.
 /// </summary>
 public static Dictionary<string, object> ToDictionary(object theData) {
 Dictionary<string, object> result = new Dictionary<string, object>();
 TypeDescriptor2 cInfo = GetTypeDescriptor(theData);
 result[ResourceStrings.akqn()] = cInfo.FullName;
 result[ResourceStrings.akqm()] = cInfo.AssemblyName;
 foreach (var aField in cInfo.FieldMappings.Values)
 {
 object itm;
 bool prop1 = aField.ReadValue(theData, out itm);
 if (true == prop1) {
 result[aField.Name] = itm;
 }
 }
 return result;
 }
 protected void NormalizeEnumValue(object theData) {
 bool prop1 = theData is System.Enum;
 if (true == prop1) {
 theData = theData.ToString();
 bool prop2 = string.Compare(ResourceStrings.akis(), (string)theData, true) == 0;
 if (true == prop2) {
 theData = string.Empty;
 }
 else {
 bool prop3 = string.Compare(ResourceStrings.agyc(), (string)theData, true) == 0;
 if (true == prop3) {
 theData = string.Empty;
 }}}
 }
 /// <summary>
 /// Binds one public field to a SetConverter used when writing into it and a GetConverter used when
 /// reading from it; Value is the field's value on the descriptor's sample instance.
 /// </summary>
 public class FieldBinding {
 public string Name;
 public FieldInfo Field;
 public object Value;
 public ValueConverter SetConverter;
 public ValueConverter GetConverter;
 internal FieldBinding(FieldInfo theField, object theValue) {
 SetConverter = Int32Set;
 GetConverter = Int64Set;
 Name = theField.Name;
 Field = theField;
 Value = theValue;
 // Guid fields convert text to a Guid on write and a Guid to a string on read; long and int fields
 // parse on write; every other field type keeps the pass-through converters.
 bool prop1 = theField.FieldType == typeof(Guid);
 if (true == prop1) {
 SetConverter = getGuid;
 GetConverter = setGuid;
 }
 else {
 bool prop2 = theField.FieldType == typeof(long);
 if (true == prop2) {
 SetConverter = getInt64;
 GetConverter = Int64Set;
 }
 else {
 bool prop3 = theField.FieldType == typeof(int);
 if (true == prop3) {
 SetConverter = getInt32WithError;
 }
 }}
 }
 /// <summary>
 /// Returns true when the field's current value differs from Value, comparing with Equals and
 /// treating two nulls as equal. theValue is then passed through GetConverter, so a Guid field
 /// comes out as its string.
 /// </summary>
 public bool ReadValue(object theEntity, out object theValue) {
 bool bEqual = false;
 theValue = Field.GetValue(theEntity);
 bool prop1 = theValue == null && Value == null;
 if (true == prop1) {
 bEqual = true;
 }
 else {
 bool prop2 = theValue != null;
 if (true == prop2) {
 bEqual = theValue.Equals(Value);
 }
 else {
 bool prop3 = Value != null;
 if (true == prop3) {
 bEqual = Value.Equals(theValue);
 }
 }}
 theValue = GetConverter(theValue);
 bool bChanged = false == bEqual;
 return bChanged;
 }
 /// <summary>
 /// Null values are skipped. A value whose runtime type differs from the field type is converted
 /// first; for example, the string "42" bound to an int field becomes 42 through getInt32WithError.
 /// A value whose type already matches is set directly.
 /// </summary>
 public void WriteValue(object theEntity, object theValue) {
 bool prop1 = theValue != null;
 if (true == prop1) {
 bool prop2 = Field.FieldType != theValue.GetType();
 if (true == prop2) {
 theValue = SetConverter(theValue);
 }
 bool prop3 = theValue != null;
 if (true == prop3) {
 Field.SetValue(theEntity, theValue);
 }
 }
 }
 }
 /// <summary>
 /// Cached per-type data: the names used to re-create the type, the sample instance, and the public
 /// field bindings keyed by field name.
 /// </summary>
 public class TypeDescriptor2 {
 public string AssemblyName;
 public string FullName;
 public object Instance;
 public Dictionary<string, FieldBinding> FieldMappings = new Dictionary<string, FieldBinding>();
 }
 public delegate object ValueConverter(object p0);
 }
 /// <summary>
 /// Holds product text values read from ResourceStrings; productName and Title are reached only
 /// through their getters.
 /// </summary>
 internal class ProductInfo
 {
  public string GetProductName()
  {
  return productName;
  }
  public string GetTitle()
  {
  return Title;
  }
  private string productName = ResourceStrings.akqp();
  protected string Title = ResourceStrings.akqq();
  public string Version = ResourceStrings.akqr();
  public string Channel = ResourceStrings.akqs();
 }
 /// <summary>
 /// Joins four pattern pieces with the akjg separator into one expression, matched in Singleline
 /// mode so '.' also spans newlines. Each match starting with regexSTW or regexETW is removed, and
 /// every other match is kept as it was.
 /// </summary>
 public class TagStripper {
 public static string StripTags(string theXML) {
 string regexString = regexSTA + ResourceStrings.akjg() + regexCFO + ResourceStrings.akjg() + regexCFI + ResourceStrings.akjg() + regexEND;
 string ret = Regex.Replace(theXML, regexString, ReplaceMatch, RegexOptions.Singleline);
 return ret;
 }
 static string ReplaceMatch(Match m)
 {
 bool prop1 = m.Value.StartsWith(regexSTW) || m.Value.StartsWith(regexETW);
 string theStr;
 if (true == prop1)
 {
 theStr = string.Empty;
 }
 else
 {
 theStr = m.Value;
 }
 return theStr;
 }
 static string regexSTA = ResourceStrings.akqt();
 static string regexCFO = ResourceStrings.akqu();
 static string regexCFI = ResourceStrings.akqv();
 static string regexEND = ResourceStrings.akqw();
 static string regexSTW = ResourceStrings.akqx();
 static string regexETW = ResourceStrings.ajrv();
 }
 /// <summary>
 /// Trim dequeues from the front while Count is at or above the capacity, and EnqueueBounded trims
 /// before adding. For example, with capacity 3 holding A, B and C, EnqueueBounded(D) drops A and
 /// leaves B, C, D. The inherited Enqueue does not trim.
 /// </summary>
 public class BoundedQueue<T> : Queue<T> {
  public int GetCapacity() {
  int nLimit = capacity;
  return nLimit;
  }
  /// <summary>
  /// Lowering the limit drops the oldest items at once and leaves fewer items than the new
  /// capacity; for example, 5 items and SetCapacity(3) leave the newest 2.
  /// </summary>
  public void SetCapacity(int theLimit) {
  capacity = theLimit;
  Trim();
  }
 private int capacity = -1;
 public BoundedQueue(int qLimit) {
   this.SetCapacity(qLimit);
 }
 public void EnqueueBounded(T theObject) {
 Trim();
 this.Enqueue(theObject);
 }
 private void Trim()
 {
 while (this.Count >= this.GetCapacity())
 {
 this.Dequeue();
 }
 }
 /// <summary>
 /// Enumeration runs from oldest to newest, so inserting each item at index 0 yields a newest-first
 /// list.
 /// </summary>
 public List<T> ToReversedList()
 {
 List<T> stkRet = new List<T>(this.Count);
 IEnumerator<T> it = this.GetEnumerator();
 while (it.MoveNext())
 {
 stkRet.Insert(0,it.Current);
 }
 List<T> return1 = stkRet;
 return return1;
 }
 }
}
