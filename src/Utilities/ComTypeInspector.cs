/*
 * Reads IDispatch type information from COM objects to list their members and build a text
 * description. GetFunctions walks the ITypeInfo the object returns and copies each FUNCDESC's
 * parameter names, documented name and invoke kind into a SourceInfo array. GetTypeName fetches
 * the name of the type itself. GetDispId maps a member name to its DISPID, and InvokeByDispId
 * calls a member as a property get with no arguments. DescribeType combines these: it takes the
 * type name and function list, looks up each member's DISPID and formats one entry per member
 * using resource format strings.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Reflection;
using ComTypes = System.Runtime.InteropServices.ComTypes;

using Utilities;

namespace Utilities {
  public class ComTypeInspector {
    /// <summary>
    /// Locale and dispatch flag values passed to IDispatch.Invoke by InvokeByDispId.
    /// </summary>
    const int LOCALE_SYSTEM_DEFAULT = 0x0800;
    const System.UInt16 DISPATCH_METHOD = 0x1;
    const System.UInt16 DISPATCH_PROPERTYGET = 0x2;

    /// <summary>
    /// Returns null, with guidReference empty, when the object is not IComDispatch or has no type
    /// info. Otherwise it returns one entry per function, in type-info order.
    /// </summary>
    public static SourceInfo[] GetFunctions(object rcw, out Guid guidReference) {
      IComDispatch dispatch = null;

      try {
        dispatch = (IComDispatch)rcw;
      } catch (InvalidCastException) {
        guidReference = Guid.Empty;
        return null;
      }

      ITypeInfo typeInfo = null;
      // Index 0 and locale 0 request the object's own type info.
      dispatch.GetTypeInfo(0, 0, out typeInfo);

      if (typeInfo == null) {
        guidReference = Guid.Empty;
        return null;
      }

      IntPtr ptr = IntPtr.Zero;
      typeInfo.GetTypeAttr(out ptr);
      // PtrToStructure copies the native TYPEATTR into a managed struct, so the native block can
      // be released immediately while its guid and function count are still read afterwards.
      ComTypes.TYPEATTR typeAttr =
          (ComTypes.TYPEATTR)Marshal.PtrToStructure(ptr, typeof(ComTypes.TYPEATTR));

      typeInfo.ReleaseTypeAttr(ptr);
      ptr = IntPtr.Zero;

      guidReference = typeAttr.guid;
      int functions = typeAttr.cFuncs;

      // cFuncs sets the array size. Entries whose invoke kind matches none of the four cases below
      // keep their default Kind.
      SourceInfo[] result = new SourceInfo[functions];
      for (int functionCount = 0; functionCount < functions; functionCount++)
      {
        IntPtr ips = IntPtr.Zero;
        typeInfo.GetFuncDesc(functionCount, out ips);
        ComTypes.FUNCDESC fd = (ComTypes.FUNCDESC)Marshal.PtrToStructure(ips, typeof(ComTypes.FUNCDESC));
        // Tags is filled only for members with parameters; for others it stays at its default,
        // which DescribeType checks for null.
        if ((fd.cParams > 0) || (fd.cParamsOpt > 0)) {
          int pcNamesReturned = 0;
          // GetNames returns the member name first and then its parameter names, so the buffer
          // needs one slot more than the parameter count. For example, two required and one
          // optional parameter need four slots.
          string[] methodParameters = new string[fd.cParams + fd.cParamsOpt + 1];
          typeInfo.GetNames(fd.memid, methodParameters, (fd.cParams + fd.cParamsOpt + 1),
                  out pcNamesReturned);

          result[functionCount].Tags = methodParameters;
        }

        string name;
        string description;
        int helpcontext;
        string helpFile;
        // Passing the member's memid returns that member's name and doc string; the doc string is
        // stored in Path.
        typeInfo.GetDocumentation(fd.memid, out name, out description, out helpcontext, out helpFile);
        result[functionCount].Name = name;
        result[functionCount].Path = description;

        if (fd.invkind == ComTypes.INVOKEKIND.INVOKE_FUNC) {
          result[functionCount].Kind = SourceKind.Method;
        } else if (fd.invkind == ComTypes.INVOKEKIND.INVOKE_PROPERTYGET) {
          result[functionCount].Kind = SourceKind.PropertyGet;
        } else if (fd.invkind == ComTypes.INVOKEKIND.INVOKE_PROPERTYPUT) {
          result[functionCount].Kind = SourceKind.PropertyPut;
        } else if (fd.invkind == ComTypes.INVOKEKIND.INVOKE_PROPERTYPUTREF) {
          result[functionCount].Kind = SourceKind.PropertyPutRef;
        }

        // Each FUNCDESC is released after its fields are copied, one per iteration.
        typeInfo.ReleaseFuncDesc(ips);
        ips = IntPtr.Zero;
      }

      return result;
    }

    /// <summary>
    /// Returns an empty string for null, non-COM or non-IComDispatch objects, and when either COM
    /// call below fails.
    /// </summary>
    public static string GetTypeName(object rcw) {
      if (rcw == null) {
        return string.Empty; ;
      }

      if (!Marshal.IsComObject(rcw)) {
        return string.Empty; ;
      }

      IComDispatch dispatch = rcw as IComDispatch;
      if (dispatch == null) {
        return string.Empty;
      }

      ITypeInfo typeInfo = null;
      try {
        try {
          // returns the name of the "class" within the tlb that this IDispatch object represents
          dispatch.GetTypeInfo(0, 0, out typeInfo);
        } catch (Exception) {
          return string.Empty;
        }

        string strTypeName = App2.ResourceStrings.afav();
        int typeNameFileOffset = -1;
        try {
          // A memid of -1 asks ITypeInfo for the documentation of the type itself rather than of a
          // member.
          typeInfo.GetDocumentation(-1, out strTypeName,
                                               out _,
                                               out typeNameFileOffset,
                                               out _);
        } catch (Exception) {
          return string.Empty;
        }

        return strTypeName;
      } catch (Exception) {
        return string.Empty;
      } finally {
        if (typeInfo != null) {
          // The type-info RCW is released in finally, so the COM reference is dropped on every
          // return path once it has been obtained.
          Marshal.ReleaseComObject(typeInfo);
        }
      }
    }

    /// <summary>
    /// IDispatch.GetIDsOfNames requires the null GUID as riid. One name is looked up with locale 0,
    /// and the first DISPID in the output array is returned widened to long.
    /// </summary>
    public static long GetDispId(object obj, string strName) {
      string[] getIDsOfNamesInputs = new string[1] { strName };
      IComDispatch dispatch = (IComDispatch)obj;

      int[] getIDsOfNamesOutput = new int[1];

      System.Guid riid = System.Guid.Empty;

      dispatch.GetIdsOfNames(
        ref riid,
        getIDsOfNamesInputs, 1,
        0,
        getIDsOfNamesOutput
        );

      return (getIDsOfNamesOutput != null) ? getIDsOfNamesOutput[0] : 0;
    }

    /// <summary>
    /// Invokes memId as a property get with no arguments. A non-zero HRESULT or any exception
    /// returns null, so a null result can also mean the member's value is null.
    /// </summary>
    public static object InvokeByDispId(object obj, int memId) {
      object result = null;
      try {
        // With zero arguments, both argument pointers stay null.
        System.Runtime.InteropServices.ComTypes.DISPPARAMS dp = new System.Runtime.InteropServices.ComTypes.DISPPARAMS {
          cArgs = 0,
          cNamedArgs = 0,
          rgdispidNamedArgs = IntPtr.Zero,
          rgvarg = IntPtr.Zero
        };
        Guid empty = new Guid(App2.ResourceStrings.ajqe());
        IntPtr[] intPtr = null;
        System.Runtime.InteropServices.ComTypes.EXCEPINFO exceptionInformation = new System.Runtime.InteropServices.ComTypes.EXCEPINFO();
        int num = ((IComDispatch)obj).Invoke(memId, ref empty, LOCALE_SYSTEM_DEFAULT,
                             DISPATCH_PROPERTYGET, ref dp, out result, ref exceptionInformation, intPtr);

        if (num != 0) {
          return null;
        }
      } catch {
        // ignore, just don't return a value
      }

      return result;
    }

    /// <summary>
    /// Requires an object exposing IComDispatch type info, because GetFunctions returns null for
    /// other objects.
    /// </summary>
    public static void ResolveDispIds(object obj) {
      string typeName = GetTypeName(obj);
      Guid guid;
      SourceInfo[] functions = GetFunctions(obj, out guid);

      foreach (SourceInfo function in functions) {
        long memberID = GetDispId(obj, function.Name);
      }
    }

    public static string DescribeType(object rcw) {
      string strTypeName = GetTypeName(rcw);
      // One resource-defined substring of the type name is replaced before the name goes into the
      // header next to the upper-cased type GUID.
      strTypeName = strTypeName.Replace(App2.ResourceStrings.ajqf(), App2.ResourceStrings.airj());

      Guid guid;
      // As in ResolveDispIds, the object must expose IComDispatch type info for this list to be
      // non-null.
      SourceInfo[] functions = GetFunctions(rcw, out guid);
      StringBuilder sbReturn = new StringBuilder();

      sbReturn.AppendFormat(App2.ResourceStrings.ajqg(), guid.ToString().ToUpper(), strTypeName);

      foreach (SourceInfo function in functions) {
        long memberID = GetDispId(rcw, function.Name);

        // Members are classified by comparing the name of their SourceKind with two resource
        // strings. All other kinds take the third branch, which also lists the parameters.
        if (function.Kind.ToString() == App2.ResourceStrings.ajqh()) {
          sbReturn.AppendFormat(App2.ResourceStrings.ajqi(), memberID, function.Name);
        }
        else if (function.Kind.ToString() == App2.ResourceStrings.ajqj()) {
          sbReturn.AppendFormat(App2.ResourceStrings.ajqk(), memberID, function.Name);
        }
        else {
          sbReturn.AppendFormat(App2.ResourceStrings.ajql(), memberID, function.Name);
          if (function.Tags != null) {
            // Counting from 1 skips the member name that GetNames put in slot 0. A separator
            // follows every parameter except the last; for example, three slots give two
            // parameters and one separator.
            for (int count = 1; count < function.Tags.Length; count++) {
              string parameter = function.Tags[count];
              sbReturn.AppendFormat(App2.ResourceStrings.afrx(), parameter);

              if (count != (function.Tags.Length - 1)) {
                sbReturn.AppendFormat(App2.ResourceStrings.agqr());
              }
            }
          }
          sbReturn.AppendFormat(App2.ResourceStrings.ajqm(), memberID, function.Name);
        }
      }

      // The closing text is appended once, after all members.
      sbReturn.AppendFormat(App2.ResourceStrings.ajqn());

      string strReturn = sbReturn.ToString();

      return strReturn;
    }
  }
}
