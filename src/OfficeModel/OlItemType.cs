namespace Microsoft.Office.Interop.Outlook
{
    using System.Runtime.InteropServices;

    [TypeIdentifier("00062fff-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Outlook.OlItemType")]
    public enum OlItemType
    {
        // Summary:
        //     Mail item.
        olMailItem = 0,
        //
        // Summary:
        //     Appointment item.
        olAppointmentItem = 1,
        //
        // Summary:
        //     Contact item.
        olContactItem = 2,
        //
        // Summary:
        //     Task item.
        olTaskItem = 3,
        //
        // Summary:
        //     Journal item.
        olJournalItem = 4,
        //
        // Summary:
        //     Note item.
        olNoteItem = 5,
        //
        // Summary:
        //     Post item.
        olPostItem = 6,
        //
        // Summary:
        //     Distribution list item.
        olDistributionListItem = 7,
        //
        // Summary:
        //     SMS mobile item.
        olMobileItemSMS = 11,
        //
        // Summary:
        //     MMS mobile item.
        olMobileItemMMS = 12
    }
}
