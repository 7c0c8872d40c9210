namespace Microsoft.Office.Interop.Outlook
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    // Summary:
    //     Representes a Message Application Programming Interface (MAPI) folder for in
    //     Microsoft Outlook.
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("00063006-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    public interface MAPIFolder
    {
        // Summary:
        //     Represents all of the Folder objects contained in the specified Folder. Read-only.
        //     A Folders collection.
        [DispId(8451)]
        Folders Folders { 
        // SendEmail looks up the destination here by name under the first root folder, so the name
        // must match a direct child of that folder.
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(8451)]
        [return: MarshalAs(UnmanagedType.Interface)]
            get; }
    }
}
