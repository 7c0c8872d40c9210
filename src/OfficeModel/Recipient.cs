namespace Microsoft.Office.Interop.Outlook
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    // Summary:
    //     Represents a recipient for a Microsoft Outlook extended object model.
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("00063045-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    public interface Recipient
    {
        // Summary:
        //     Instructs the display name provider to display a dialog box to help resolve
        //     the name of this Recipient object.
        //
        // Returns:
        //     True if the display name provider has resolved the name unambiguously, False
        //     if not.
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(113)]
        bool Resolve();
    }

}
