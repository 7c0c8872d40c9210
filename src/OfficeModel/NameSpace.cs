namespace Microsoft.Office.Interop.Outlook
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    // Summary:
    //     Represents an abstract root object for any data source (MAPI).
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("00063002-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    public interface NameSpace
    {
        // Summary:
        //     Returns the Folders collection that represents all the folders contained
        //     in the specified NameSpace. Read-only.
        [DispId(8451)]
        Folders Folders { 
        // The result is an IDispatch-based Folders wrapper; looking up folders by index or by name
        // goes through its default member.
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8451)]
        [return: MarshalAs(UnmanagedType.Interface)]
            get; }
    }
}
