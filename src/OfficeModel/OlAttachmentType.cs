namespace Microsoft.Office.Interop.Outlook
{
    using System.Runtime.InteropServices;

    [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.OlAttachmentType")]
    public enum OlAttachmentType
    {
        // Summary:
        //     The attachment is a copy of the original file and can be accessed even if
        //     the original file is removed.
        olByValue = 1
    }
}
