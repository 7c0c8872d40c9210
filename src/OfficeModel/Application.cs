namespace Microsoft.Office.Interop.Outlook
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    // Summary:
    //     Represents the entire Microsoft Outlook application.
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("00063001-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    public interface Application
    {
        // Summary:
        //     Returns the NameSpace object for the current session. Read-only.
        [DispId(61451)]
        NameSpace Session {
        // Calls go through IDispatch by DispId 61451, so the id picks the Outlook member, not the
        // name or order here; the result is wrapped as NameSpace.
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(61451)]
        [return: MarshalAs(UnmanagedType.Interface)]
            get; }

        // Summary:
        //     Creates and returns a new Microsoft Outlook item.
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(266)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object CreateItem([In] OlItemType ItemType);
    }
}
