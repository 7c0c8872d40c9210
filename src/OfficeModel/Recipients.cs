namespace Microsoft.Office.Interop.Outlook
{
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    // Summary:
    //     Represents a collection of Microsoft Outlook Recipient objects for a Microsoft
    //     Outlook extended object model.
    [Guid("0006303B-0000-0000-C000-000000000046")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [DefaultMember("Item")]
    [TypeIdentifier]
    public interface Recipients : IEnumerable
    {
        // Summary:
        //     Creates a new recipient and adds it to the Recipients collection.
        //
        // Parameters:
        //   Name:
        //     A recipient name (such as a person's name or a well known alias). If the name
        //     cannot be resolved, you cannot add the recipient to the Recipients collection.
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(111)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Recipient Add([In][MarshalAs(UnmanagedType.BStr)] string Name);
    }
}
