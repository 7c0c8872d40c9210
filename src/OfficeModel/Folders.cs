namespace Microsoft.Office.Interop.Outlook
{
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    // Summary:
    //     Contains a set of Folder objects that represent all the available Outlook
    //     folders in a specific subset at one level of the folder tree.
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("00063040-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    public interface Folders : IEnumerable
    {
        // Summary:
        //     Returns a Folder object from the collection, by index number or by name.
        [DispId(0)]
        MAPIFolder this[object Index] {
        // DispId 0 is the collection's default member; Index is an object, so a number or a folder
        // name can be passed as a VARIANT.
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
            get; }

        // Summary:
        //     Returns the first object in the Folders collection.
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(86)]
        [return: MarshalAs(UnmanagedType.Interface)]
        MAPIFolder GetFirst();
    }
}
