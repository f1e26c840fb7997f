/*
 * Declares a COM interface for late binding. GetIdsOfNames maps member names to numeric dispatch
 * IDs, which are then passed to Invoke, and GetTypeCount and GetTypeInfo expose type information.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ComTypes = System.Runtime.InteropServices.ComTypes;

namespace Utilities
{
    /// <summary>
    /// Because the interface is IUnknown-based, declaration order fixes each method's vtable slot
    /// after the three IUnknown slots.
    /// </summary>
    [ComImport]
    [Guid("00020400-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IComDispatch
    {
        /// <summary>
        /// Each method here is PreserveSig, so failures come back as negative HRESULTs instead of
        /// exceptions.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetTypeCount(out int count);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetTypeInfo([MarshalAs(UnmanagedType.U4)] int index, [MarshalAs(UnmanagedType.U4)] int localeId, out ComTypes.ITypeInfo typeInfo);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetIdsOfNames(ref Guid interfaceId, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] names, int nameCount, int localeId, [MarshalAs(UnmanagedType.LPArray)] int[] dispatchIds);

        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Invoke(int dispatchId, ref Guid interfaceId, uint localeId, ushort flags, ref ComTypes.DISPPARAMS parameters, out object result, ref ComTypes.EXCEPINFO exceptionInfo, IntPtr[] argumentErrors);
    }
}
