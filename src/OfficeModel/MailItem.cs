namespace Microsoft.Office.Interop.Outlook
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    // Summary:
    //     Represents a mail message.
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("00063034-0000-0000-C000-000000000046")]
    [TypeIdentifier]
    public interface MailItem
    {
        // Summary:
        //     Returns an Attachments object that represents all the attachments for the
        //     specified item. Read-only.
        [DispId(63509)]
        Attachments Attachments { 
        // The returned COM interface pointer is wrapped as Attachments; the DispId must match the
        // one on the property.
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(63509)]
        [return: MarshalAs(UnmanagedType.Interface)]
            get; }

        // Summary:
        //     Returns or sets the clear-text body of the Outlook item. Read/write.
        [DispId(37120)]
        string Body { 
        // The text crosses as a BSTR and comes back as a managed string.
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(37120)]
        [return: MarshalAs(UnmanagedType.BStr)]
            get; 
        // The setter shares the getter's DispId; a managed string goes in as a BSTR, so Outlook
        // receives a copy it does not hand back.
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(37120)]
        [param: In][param: MarshalAs(UnmanagedType.BStr)]
            set; }

        // Summary:
        //     Returns or sets the subject for the Outlook item. Read/write.
        [DispId(55)]
        string Subject { 
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(55)]
        [return: MarshalAs(UnmanagedType.BStr)]
            get; 
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(55)]
        [param: In][param: MarshalAs(UnmanagedType.BStr)]
            set; }

        // Summary:
        //     Moves a Microsoft Outlook item to a new folder.
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(61492)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object Move([In][MarshalAs(UnmanagedType.Interface)] MAPIFolder DestFldr);

        // Summary:
        //     Returns a Recipients collection that represents all the recipients for the
        //     Outlook item. Read-only.
        [DispId(63508)]
        Recipients Recipients { 
        // Recipients is read-only here; recipients are changed through the returned collection,
        // not by setting this property.
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(63508)]
        [return: MarshalAs(UnmanagedType.Interface)]
            get; }

        // Summary:
        //     Sends the e-mail message.
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(61557)]
        void Send();

        // Summary:
        //     Returns or sets the HTML body of the specified item. Read/write.
        [DispId(62468)]
        string HTMLBody { 
        // The HTML body uses its own DispId; the getter and setter must both keep 62468, or the
        // call goes to another Outlook member.
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(62468)]
        [return: MarshalAs(UnmanagedType.BStr)]
            get; 
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(62468)]
        [param: In][param: MarshalAs(UnmanagedType.BStr)]
            set; }

        // Summary:
        //     Returns or sets the Internet code page used by the item. Read/write.
        [DispId(16350)]
        int InternetCodepage { 
        // A plain int without MarshalAs crosses as a 4-byte integer in both directions.
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(16350)]
            get; 
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(16350)]
        [param: In]
            set; }
    }
}
