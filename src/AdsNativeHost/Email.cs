/*
 * Data carrier for the email command. SendEmail fills it from the request's JSON and then builds
 * an Outlook mail item from it.
 */
namespace ADS
{
	using System.Collections.Generic;

	class Email
	{
		public string Subject { get; set; }
		public string Body { get; set; }
		public List<string> Recipients { get; set; }
		public string AttachmentDisplayName { get; set; }
		public string FileName { get; set; }
		public string Destination { get; set; }
		public string FolderName { get; set; }
	}
}
