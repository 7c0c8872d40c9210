namespace Microsoft.Office.Interop.Outlook
{
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    // Summary:
    //     Represents the attachments in or on an Microsoft Outlook item for a Microsoft
    //     Outlook extended object model. This class cannot be inherited. Note: The Microsoft.Office.Interop.Outlook.Attachments
    //     object is a collection of Microsoft.Office.Interop.Outlook.Attachments objects
    //     that represent a document, file or shortcut located in the body of an Microsoft
    //     Outlook item.
    [Guid("0006303C-0000-0000-C000-000000000046")]
    [DefaultMember("Item")]
    [TypeIdentifier]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface Attachments : IEnumerable
    {
        // Summary:
        //     Creates an Attachment object. The Add method takes effect upon being called.
        //     The Save or Send method is not required.
        //
        // Parameters:
        //   Source:
        //     PathName - A string containing the full file system path to a file
        //     on disk.Embedded Message Object - A Message object to be embedded as an attachment.If
        //     you want to add a message to the Attachments collection, the message needs to
        //     be an Outlook Message object, which is the object that represents e-mail messages
        //     and can be acquired using either the CreateItem or Items.Add methods. Note that
        //     the Microsoft.Office.Interop.Outlook.Folder.Items.Add(System.Object) method can
        //     be used to add items to folders that are not Message objects and the returned
        //     item is not acquired using the Microsoft.Office.Interop.Outlook._Explorer.ActiveInlineItem
        //     or Microsoft.Office.Interop.Outlook.SharingItem.GetSharingItem() methods. ByValue
        //     or ByReference - Object for a linked or embedded document.When Type is set to
        //     olByValue and the embedded attachment is an OLE document then Source specifies
        //     the zero-based offset within the HTMLBody/Body of the object where the character
        //     for the embedded attachment is anchored. If Type is set to olByValue and the embedded
        //     attachment is a file (for example, an file attachment or a Message object), then
        //     Source indicates where an image can replace the attachment to show it inline.ItemObject
        //     - An Outlook Item returned from an Items.Add method.Note: Only Message objects
        //     are valid ItemObjects for Source in Attachments.Add. Other Item objects like
        //     Contact, Task or Appointment objects will not be added as attachments. Their corresponding
        //     VCARD, VTODO or VCALENDAR file attachment will be added if Type is set to olEmbeddeditem.
        //   Type:
        //     (Optional) The type of the attachment as olAttachmentType enum. If not supplied,
        //     the PathName specified for Source is checked. If PathName references a local
        //     file, then the Type defaults to olByValue, if available, or olByReference. If
        //     PathName specifies a URL, then Type defaults to olOLE, if available, or olByReference.
        //     If Source specifies any other object or if the type could not be determined,
        //     then directly embedded Outlook items (like an Outlook Message object) default
        //     to olEmbeddeditem, and all others default to olByValue. Use the class's Message.PostItem
        //     or MeetingItem.Attachments.Add(System.Object,System.Object,System.Object,System.Object,System.Object)
        //     methods to create olEmbeddeditem attachments if the Type is not specified.
        //   Position:
        //     (Optional) The position within the target Outlook item's HTMLBody/Body or RTFBody
        //     at which the attachment is rendered within the Body. If the target Outlook item's
        //     HTMLBody/Body and RTFBody's properties are either empty or NULL, then this parameter
        //     is ignored. The default is 1 (beginning of the item). This parameter is ignored
        //     when Type is set to olByReference, or olOLE or if Type is set to olEmbeddeditem
        //     and the item provided is not an Outlook Message.
        //   DisplayName:
        //     (Optional) The string that appears in place of Source within Body. The default
        //     is the PathName the file on disk, or a string similar to the item Subject, or
        //     an OLE Client Application drive-and-path.
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(101)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Attachment Add([In][MarshalAs(UnmanagedType.Struct)] object Source, [In][MarshalAs(UnmanagedType.Struct)][Optional] object Type, [In][MarshalAs(UnmanagedType.Struct)][Optional] object Position, [In][MarshalAs(UnmanagedType.Struct)][Optional] object DisplayName);
    }
}
