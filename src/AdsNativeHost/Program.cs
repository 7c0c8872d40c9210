/*
 * Native host that reads one length-prefixed JSON request from standard input, dispatches on its
 * command and answers with length-prefixed JSON replies on standard output. Replies are strings
 * whose tilde-separated leading fields come before the payload, and one command may emit several
 * replies, with progress updates first. SelectCertificate shows the current user's personal
 * certificates in a picker, and SignXml uses the chosen key to add an enveloped signature. The
 * document commands fetch XML from the given server address, sign it and post it back, authorised
 * by the ticket in the same request. The email command drives a running Outlook through COM.
 */
namespace ADS
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Net;
    using System.IO;
    using System.Xml;
    using System.Security.Cryptography.X509Certificates;
    using System.Security.Cryptography.Xml;
    using System.Security.Cryptography;
    using System.Web.Script.Serialization;
    using System.Diagnostics;
    using NLog;
    using System.Security.Principal;
    using System.Xml.Serialization;
    using System.Xml.Linq;
    using System.Xml.Schema;
    using System.Linq.Expressions;
    using System.Runtime.InteropServices;
    using Microsoft.Office.Interop.Outlook;
    using Newtonsoft.Json;

	class Program
    {
        /// <summary>
        /// Last parsed request, set by OpenStandardStreamIn. GetXml and GetManifestXml read its
        /// ticket for their Authorization headers, so it must be parsed before they run.
        /// </summary>
        static Message message;
        /// <summary>
        /// COM handle to the running Outlook, obtained only in SendEmail and kept afterwards.
        /// </summary>
        static Application outlookApp = null;
		/// <summary>
		/// Raw JSON text of the last request, stored as a side effect of reading it.
		/// </summary>
		static string result = string.Empty;
		public static Logger logger = LogManager.GetCurrentClassLogger();

        static void Main(string[] args)
        {
            // The body runs once per process: the return at its end exits after a single request
            // has been dispatched.
            while (OpenStandardStreamIn() != null || OpenStandardStreamIn() != "") 
            {
                logger.Log(NLog.LogLevel.Info, message.command);

                // A command not listed here falls through, and no reply is sent.
                switch (message.command)
                {
                    case "user":
                        // The account name is sent upper-cased in the form "[DOMAIN]USER" after
                        // the fixed prefix.
                        SendMessage("5~1~" + GetUserName());
                        break;
                    case "outlook":
                        CheckOutlook();
                        break;
                    case "test":
                        SendMessage("test");
                        break;
                    case "ticket":
                        // address is used as a base URL, and endpoint paths such as "api/ticket/"
                        // are appended to it directly, so it has to end with a slash.
                        GetTicket(message.address);
                        break;
                    case "sign":
                        // value carries the document identifier that is appended to the documents
                        // URL.
                        GetXml(message.value, message.address);
                        break;
                    case "signmanifest":
                        GetManifestXml(message.value, message.address);
                        break;
                    case "read":
                        ReadCertificate();
                        break;
                    case "email":
                        SendEmail(message.data);
                        break;
                    case "login":
                        Login();
                        break;
                }

				return;
			}
        }

		/// <summary>
		/// Checks a picked certificate for expiry, archiving, a chain built with online revocation
		/// checking and an accessible private key. It then signs a throwaway document to show the
		/// key can sign, and replies with the certificate's DER bytes in Base64. Every failure path
		/// sends an error reply and returns.
		/// </summary>
		static void Login()
		{
			try
			{
				X509Certificate2 certificate = SelectCertificate();

				if (certificate == null)
				{
					SendMessage("0~1~Niste izabrali sertifikat");
					return;
				}

				// GetExpirationDateString gives local time formatted in the current culture, and
				// Convert.ToDateTime parses it back with the same culture before the comparison
				// with DateTime.Now.
				DateTime expirationDate = Convert.ToDateTime(certificate.GetExpirationDateString());

				if (expirationDate < DateTime.Now)
				{
					SendMessage("0~1~Ovaj sertifikat je istekao");

					return;
				}
				if (certificate.Archived)
				{
					SendMessage("0~1~Ovaj sertifikat je arhiviran");

					return;
				}

				X509Chain chain = new X509Chain();
				// In online mode Build fetches revocation data over the network, so without
				// network access revocation cannot be confirmed and the chain fails here.
				chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;

				bool chainIsValid = chain.Build(certificate);

				if (!chainIsValid)
				{
					// Only the first chain status is reported, although ChainStatus holds one
					// entry for each problem found.
					SendMessage("0~1~Niste izabrali kvalifikovani sertifikat-" + chain.ChainStatus[0].StatusInformation);
					return;

				}

				if (certificate.PrivateKey == null)
				{
					SendMessage("0~1~Greška pri izboru sertifikata");
					return;
				}

				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.LoadXml("<Test></Test>");
				
				// The <Test> document exists only so that a signing operation runs with the chosen
				// key.
				System.Security.Cryptography.Xml.SignedXml signedXml = new System.Security.Cryptography.Xml.SignedXml(xmlDocument);
				signedXml.SigningKey = certificate.PrivateKey;

				System.Security.Cryptography.Xml.Reference reference = new System.Security.Cryptography.Xml.Reference();
				reference.Uri = "";

				System.Security.Cryptography.Xml.XmlDsigEnvelopedSignatureTransform xmlDsigEnvelopedSignatureTransform = new System.Security.Cryptography.Xml.XmlDsigEnvelopedSignatureTransform();
				reference.AddTransform(xmlDsigEnvelopedSignatureTransform);
				signedXml.AddReference(reference);

				System.Security.Cryptography.Xml.KeyInfo keyInfo = new System.Security.Cryptography.Xml.KeyInfo();
				keyInfo.AddClause(new KeyInfoX509Data(certificate));
				signedXml.KeyInfo = keyInfo;

				// The computed signature is discarded. A key that cannot sign throws here, and the
				// catch reports the exception message.
				signedXml.ComputeSignature();

				// GetRawCertData returns the whole DER-encoded certificate, not only its public
				// key, before Base64 encoding.
				byte[] publicKey = certificate.GetRawCertData();
                string codedPublicKey = Convert.ToBase64String(publicKey);

                SendMessage("1~15~" + codedPublicKey);
            }
			catch (System.Exception ex)
			{
				SendMessage("0~1~" + ex.Message);

				logger.Log(NLog.LogLevel.Error, ex.Message);
			}
		}

		static void CheckOutlook()
        {
            // Detection is by process name only, and no COM connection is attempted here.
            Process[] procs = Process.GetProcessesByName("OUTLOOK");
            int db = procs.Length;

            if (db != 0)
            {
                SendMessage("1~11~Microsoft Outlook je pokrenut");
            }
            else
            {
                SendMessage("0~10~Pokrenite Microsoft Outlook");
            }
        }

		/// <summary>
		/// Builds a mail item in the running Outlook from the JSON in data and attaches an optional
		/// local file. It then either sends the item or moves it into a folder directly under the
		/// first root folder, and finally deletes the local file. A failure at any step, such as a
		/// missing folder or file, is caught and reported with the exception message, and the file
		/// is then left in place.
		/// </summary>
		static void SendEmail(string data)
		{
			try
			{
				Process[] procs = Process.GetProcessesByName("OUTLOOK");
				int db = procs.Length;

				if (db != 0)
				{
					// GetActiveObject attaches to the Outlook instance already running. The
					// process check above only decides whether this call is attempted.
					outlookApp = Marshal.GetActiveObject("Outlook.Application") as Application;
				}
				else
				{
					SendMessage("0~10~Pokrenite Microsoft Outlook");
					return;
				}

				var email = JsonConvert.DeserializeObject<Email>(data);

				// Without a Destination the item is filed in the folder named Drafts.
				if(String.IsNullOrEmpty(email.Destination))
					email.Destination = "Drafts";
				// An empty recipient list is rejected before any Outlook item is created.
				if(email.Recipients == null || email.Recipients.Count == 0)
				{
					SendMessage("0~11~Ne postoji primalac poruke");
					return;
				}

				Microsoft.Office.Interop.Outlook.MailItem mailItem = (Microsoft.Office.Interop.Outlook.MailItem)(outlookApp.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olMailItem));
				// The body is set as HTML, so mailItem.Body, read later for the attachment
				// position, returns Outlook's plain-text form of it.
				mailItem.HTMLBody = email.Body;
				mailItem.InternetCodepage = 65001;
				mailItem.Subject = email.Subject;
				Microsoft.Office.Interop.Outlook.Recipients mailRecipients = mailItem.Recipients;
				Microsoft.Office.Interop.Outlook.Recipient mailRecipient = null;

				// Each address is added as a separate recipient and then resolved by Outlook.
				foreach (var recipient in email.Recipients)
				{
					mailRecipient = mailRecipients.Add(recipient);
					mailRecipient.Resolve();
				}
				
				string filePath = String.Empty;

				if (!String.IsNullOrEmpty(email.FileName))
				{
					if (String.IsNullOrEmpty(email.FolderName))
					{
                        // Without FolderName the file is taken from the Downloads folder of the
                        // user profile. For example, FileName "a.pdf" gives
                        // %USERPROFILE%\Downloads\a.pdf.
                        filePath = Environment.GetEnvironmentVariable("USERPROFILE") + "\\Downloads\\" + email.FileName;
                    }
					else
					{
						// FolderName is used as given and joined to FileName with one backslash.
						filePath = email.FolderName + "\\" + email.FileName;
					}
					
					// The position is one past the plain-text body length, which places the
					// attachment after the body text. For example, a 40-character body gives
					// position 41.
					int position = mailItem.Body.Length + 1;
					int attachType = (int)Microsoft.Office.Interop.Outlook.OlAttachmentType.olByValue;

					Microsoft.Office.Interop.Outlook.Attachment attachment = mailItem.Attachments.Add(filePath, attachType, position, email.AttachmentDisplayName);
				}

				// Only the exact string "Sent" sends the item. Any other value, including the
				// default "Drafts", is treated as a folder name.
				if(email.Destination == "Sent")
				{
					mailItem.Send();
				}
				else
				{
                    // GetFirst returns the first store's root folder, and Folders[name] looks up a
                    // direct child by name, so Destination must name a folder directly under that
                    // root.
                    Microsoft.Office.Interop.Outlook.MAPIFolder rootFolder = outlookApp.Session.Folders.GetFirst();
                    Microsoft.Office.Interop.Outlook.MAPIFolder folder = rootFolder.Folders[email.Destination];

                    mailItem.Move(folder);
                }

				// Clearing these references lets the COM wrappers be released. The application
				// handle stays in the static field.
				mailRecipient = null;
				mailRecipients = null;
				mailItem = null;

				// The local file is deleted only after the send or move succeeded. The by-value
				// attachment holds its own copy of the file.
				if (!String.IsNullOrEmpty(filePath))
					File.Delete(filePath);

				SendMessage("1~12~Poslato Outlook-u");
			}
			catch(System.Exception ex)
			{
				SendMessage("0~1~" + ex.Message);
			}
		}

        /// <summary>
        /// Turns each pair of hex digits into one char; for example, "4142" becomes "AB". A null or
        /// odd-length input throws ArgumentException, and a non-hex pair throws FormatException
        /// from Convert.ToByte.
        /// </summary>
        static string HexStringToString(string hexString)
        {
            if (hexString == null || (hexString.Length & 1) == 1)
            {
                throw new ArgumentException();
            }
            var sb = new StringBuilder();
            for (var i = 0; i < hexString.Length; i += 2)
            {
                var hexChar = hexString.Substring(i, 2);
                sb.Append((char)Convert.ToByte(hexChar, 16));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Replies with fields of a chosen certificate joined by colons: Base64 of the UTF-8
        /// subject, the issuer as plain text, and the Base64 public key value. When any of three
        /// specific extensions is present, a fourth field holds Base64 of text assembled from their
        /// bytes.
        /// </summary>
        static void ReadCertificate()
		{
			try
			{
                X509Certificate2 certificate = SelectCertificate();

                if (certificate == null)
                {
                    SendMessage("0~1~Niste izabrali sertifikat");
                    return;
                }

                DateTime expirationDate = Convert.ToDateTime(certificate.GetExpirationDateString());

                if (expirationDate < DateTime.Now)
                {
                    SendMessage("0~1~Ovaj sertifikat je istekao");

                    return;
                }
                if (certificate.Archived)
                {
                    SendMessage("0~1~Ovaj sertifikat je arhiviran");

                    return;
                }
				
                if (certificate.PrivateKey == null)
                {
                    SendMessage("0~1~Greška pri izboru sertifikata");
                    return;
                }

                string algorithm = certificate.PrivateKey.SignatureAlgorithm;

                string s = certificate.Subject;
                var b = Encoding.UTF8.GetBytes(s);
                // Base64 text contains no colons, so the encoded subject cannot split the
                // colon-joined reply.
                string attribute = Convert.ToBase64String(b);
                string issuer = certificate.Issuer;
                // EncodedKeyValue holds only the key itself, without the algorithm identifier of
                // the full public key structure.
                string publicKey = Convert.ToBase64String(certificate.PublicKey.EncodedKeyValue.RawData);

                string ext = string.Empty;

                // Collects text from the three recognised extensions. Each match first adds a
                // separator: ":" for the first OID and "," for the other two.
                StringBuilder jmbg = new StringBuilder();
                long tmp = 0;

                X509ExtensionEnumerator eee = certificate.Extensions.GetEnumerator();
                while (eee.MoveNext())
                {
                    System.Security.Cryptography.X509Certificates.X509Extension extension = eee.Current;

                    if(extension.Oid.Value == "1.3.6.1.0.1")
                    {
                        jmbg.Append(":");

                        AsnEncodedData asndata = new AsnEncodedData(extension.Oid, extension.RawData);
                        // The loop below treats the Format(false) output as space-separated hex
                        // byte values and converts each one back to a number.
                        ext = asndata.Format(false);

                        string[] tokens = ext.Split(' ');
                        foreach (var tok in tokens)
                        {
                            tmp = Convert.ToInt32(tok, 16);
                            // Values of 32 or less, which covers space and all control characters,
                            // are dropped. For example, tokens 0C 02 41 42 add only "AB".
                            if(tmp > 32)
                            {
                                jmbg.Append((char)tmp);
                            }
                        }
                    }

                    if (extension.Oid.Value == "1.3.6.1.0.2")
                    {
                        jmbg.Append(",");
                        AsnEncodedData asndata = new AsnEncodedData(extension.Oid, extension.RawData);
                        ext = asndata.Format(false);

                        string[] tokens = ext.Split(' ');
                        foreach (var tok in tokens)
                        {
                            tmp = Convert.ToInt64(tok, 16);
                            if (tmp > 32)
                            {
                                jmbg.Append((char)tmp);
                            }
                        }
                    }

                    if (extension.Oid.Value == "1.3.6.1.0.3")
                    {
                        jmbg.Append(",");
                        AsnEncodedData asndata = new AsnEncodedData(extension.Oid, extension.RawData);
                        ext = asndata.Format(false);

                        string[] tokens = ext.Split(' ');
                        foreach (var tok in tokens)
                        {
                            tmp = Convert.ToInt32(tok, 16);
                            if (tmp > 32)
                            {
                                jmbg.Append((char)tmp);
                            }
                        }
                    }
                }

                // The fourth field is added only when at least one recognised extension was found,
                // because each match adds at least its separator.
                if (jmbg.ToString().Length > 0)
                {
                    var bt = Encoding.UTF8.GetBytes(jmbg.ToString());
                    string jm = Convert.ToBase64String(bt);
                    SendMessage("1~1~" + attribute + ":" + issuer + ":" + publicKey + ":" + jm);
                }
                else
                {
                    SendMessage("1~1~" + attribute + ":" + issuer + ":" + publicKey);
                }
			}
			catch(System.Exception ex)
			{
				SendMessage("0~1~Greška-" + ex.Message);
			}
		}
		
		/// <summary>
		/// Reads one request: a 4-byte length in the machine's byte order, then that many UTF-8
		/// bytes. The text is stored in result and deserialized into message as side effects, and
		/// the raw text is returned.
		/// </summary>
		static string OpenStandardStreamIn()
        {
            Stream stdin = Console.OpenStandardInput();
            int length = 0;
            byte[] bytes = new byte[4];
            stdin.Read(bytes, 0, 4);
            length = System.BitConverter.ToInt32(bytes, 0);

            bytes = new byte[length];
            int read = 0, count;
            // Read may return fewer bytes than asked, so this loops until the length is reached or
            // the stream ends. If the stream ends early, only the bytes read so far are decoded.
            while (read < length && (count = stdin.Read(bytes, read, length - read)) > 0)
                read += count;

            char[] chars = Encoding.UTF8.GetChars(bytes, 0, read);
            System.Text.StringBuilder readResult = new System.Text.StringBuilder();
            for (int i = 0; i < chars.Length; i++)
            {
                char character = chars[i];
                if (character == '"')
                {
                    readResult.Append("\"");
                }
                else
                {
                    readResult.Append(chars[i]);
                }
            }

            result = readResult.ToString();

            // Malformed JSON throws here, and since Main has no handler the exception ends the
            // process.
            message = new JavaScriptSerializer().Deserialize<Message>(result);

            return result;
        }

        /// <summary>
        /// Wraps the text as {"text": ...} so every reply is JSON, then writes its UTF-8 byte count
        /// as four little-endian bytes followed by the bytes themselves. For example, a 300-byte
        /// reply is prefixed 2C 01 00 00.
        /// </summary>
        static void OpenStandardStreamOut(string stringData)
        {
            string result = JsonConvert.SerializeObject(new { text = stringData });

            // Find the length of the message
            byte[] bytes = Encoding.UTF8.GetBytes(result);
            int length = bytes.Length;

            // Get a stream for the standard output
            Stream stdout = Console.OpenStandardOutput();

            // Send the length as 4 bytes before the data
            stdout.WriteByte((byte)(length & 0xFF));
            stdout.WriteByte((byte)((length >> 8) & 0xFF));
            stdout.WriteByte((byte)((length >> 16) & 0xFF));
            stdout.WriteByte((byte)((length >> 24) & 0xFF));

            // Then write the string
            stdout.Write(bytes, 0, length);
        }

        /// <summary>
        /// Single path for all replies. Commands call it once per status update, so one request can
        /// produce several framed replies in sequence.
        /// </summary>
        static void SendMessage(string message)
        {
            OpenStandardStreamOut(message);
        }

        static string GetUserName()
        {
            // Splits the account name on the backslash and upper-cases both parts, so "dom\abc"
            // becomes "[DOM]ABC". A name without a backslash makes zpp[1] throw.
            string[] zpp = WindowsIdentity.GetCurrent().Name.Split('\\');
            string zpname = "[" + zpp[0].ToUpper() + "]" + zpp[1].ToUpper();
            return zpname;
        }

        /// <summary>
        /// Posts the user name as JSON to the ticket endpoint. When Status.ID is 1 it replies with
        /// the first result's value; any other ID gets an error reply, and an HTTP or parse failure
        /// is caught and reported.
        /// </summary>
        static void GetTicket(string address)
        {
            try
            {
                string userNameZpName = GetUserName();

                HttpWebRequest httpTicketRequest = (HttpWebRequest)WebRequest.Create(address + "api/ticket/");

                httpTicketRequest.ContentType = "application/json";
                httpTicketRequest.Method = "POST";

                User user = new User();
                user.UserName = userNameZpName;

                using (var streamWriter = new StreamWriter(httpTicketRequest.GetRequestStream()))
                {
                    streamWriter.Write(Newtonsoft.Json.JsonConvert.SerializeObject(user));
                }

                using (var httpTicketResponse = (HttpWebResponse)httpTicketRequest.GetResponse())
                {
                    using (var streamReader = new StreamReader(httpTicketResponse.GetResponseStream()))
                    {
                        var result = streamReader.ReadToEnd();

                        Response response = Newtonsoft.Json.JsonConvert.DeserializeObject<Response>(result);

                        if (response.Status.ID == 1)
                        {
                            // With an empty Results list this index throws, and the catch sends
                            // the error reply.
                            SendMessage("4~1~" + response.Status.Results[0].Value);
                        }
                        else
                        {
                            SendMessage("0~6~Greška");
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                SendMessage("0~6~Greška-" + ex.Message);
            }
        }

        /// <summary>
        /// Downloads a document by identifier and makes sure its root is a Document element. It
        /// then signs the document with a user-chosen certificate and posts the signed XML back,
        /// sending a progress reply between steps. The ticket in message authorises both requests.
        /// </summary>
        static void GetXml(string guid, string address)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlDocument xbrlXml = new XmlDocument();
                xbrlXml.PreserveWhitespace = false;

                HttpWebRequest httpXmlRequest = (HttpWebRequest)WebRequest.Create(address + "api/documents/" + guid);
                httpXmlRequest.ContentType = "application/xml";
                // The ticket is placed after "Basic " exactly as received, with no further
                // encoding.
                httpXmlRequest.Headers.Add("Authorization", "Basic " + message.ticket);
                httpXmlRequest.Method = "GET";

                bool extractDocument = false;

                using (var httpXmlResponse = (HttpWebResponse)httpXmlRequest.GetResponse())
                {
                    using (var streamReader = new StreamReader(httpXmlResponse.GetResponseStream()))
                    {
                        var result = streamReader.ReadToEnd();

                        Response response = Newtonsoft.Json.JsonConvert.DeserializeObject<Response>(result);

                        if (response.Status.ID == 1)
                        {
                            // An ID of 1 with no results is reported as a wrong document type.
                            if (response.Status.Results.Count == 0)
                            {
                                SendMessage("0~3~Pogrešan tip dokumenta");
                                return;
                            }

                            // This is a plain text-prefix test: a Document root with attributes, a
                            // leading declaration or leading whitespace also fails it and gets
                            // wrapped.
                            if (!response.Status.Results[0].Value.StartsWith("<Document>"))
                                extractDocument = true;

                            // LoadXml throws on malformed XML, and the outer catch reports it.
                            doc.LoadXml(response.Status.Results[0].Value);

                            SendMessage("2~6~Dokument uspešno preuzet");
                        }
                        else
                        {
                            SendMessage("0~6~Greška");
                            return;
                        }
                    }
                }

                // Wrapping nests the downloaded root inside a new root; for example, <A/> becomes
                // <Document><A/></Document>.
                if (extractDocument)
                {
                    xbrlXml.LoadXml("<Document></Document>");

                    // ImportNode with deep set to true copies the whole tree into xbrlXml, because
                    // a node can only be appended to the document that created it.
                    XmlNode importNode = xbrlXml.ImportNode(doc.DocumentElement, true);

                    xbrlXml.DocumentElement.AppendChild(importNode);
                }
                else
                {
                    xbrlXml = doc;
                }

                // SignXml shows the certificate picker itself and sends its own error reply before
                // returning null, so a signing failure produces two error replies.
                var signedXml = SignXml(xbrlXml);
                logger.Log(NLog.LogLevel.Info, "6");
                if (signedXml == null)
                {
                    SendMessage("0~2~Greška pri potpisivanju dokumenta");
                }
                else
                {
                    SendMessage("2~8~Započet upload potpisanog dokumenta");

                    HttpWebRequest httpXmlSaveRequest = (HttpWebRequest)WebRequest.Create(address + "api/documents/save-signed");
                    httpXmlSaveRequest.ContentType = "application/xml";
                    httpXmlSaveRequest.Headers.Add("Authorization", "Basic " + message.ticket);
                    httpXmlSaveRequest.Method = "POST";

                    using (var streamWriter = new StreamWriter(httpXmlSaveRequest.GetRequestStream()))
                    {
                        // InnerXml starts at the root element, because SignXml has already removed
                        // any XML declaration.
                        streamWriter.Write(signedXml.InnerXml);
                    }

                    using (var httpXmlSaveResponse = (HttpWebResponse)httpXmlSaveRequest.GetResponse())
                    {
                        using (var streamReader = new StreamReader(httpXmlSaveResponse.GetResponseStream()))
                        {
                            var result = streamReader.ReadToEnd();

                            Response response = Newtonsoft.Json.JsonConvert.DeserializeObject<Response>(result);

                            if (response.Status.ID == 1)
                            {
                                SendMessage("1~2~Potpisani dokument uspešno uploadovan");
                            }
                            else
                            {
                                SendMessage("0~3~Greška pri uploadu potpisanog dokumenta");
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                SendMessage("0~3~Greška-" + ex.Message);
            }
        }

        /// <summary>
        /// Signs the whole document with an enveloped signature. It returns a new document holding
        /// a copy of the input with the Signature element added as the last child of its root. When
        /// no certificate was chosen, the certificate has expired or its private key is
        /// unavailable, it sends an error reply and returns null.
        /// </summary>
        static XmlDocument SignXml(XmlDocument xmlDoc)
        {
            X509Certificate2 certificate = SelectCertificate();

            if (certificate == null)
            {
                SendMessage("0~1~Niste izabrali sertifikat");
                return null;
            }

            DateTime expirationDate = Convert.ToDateTime(certificate.GetExpirationDateString());

            if (expirationDate < DateTime.Now)
            {
                SendMessage("0~1~Ovaj sertifikat je istekao");
                return null;
            }

            if (certificate.PrivateKey == null)
            {
                SendMessage("0~1~Greška pri izboru sertifikata");
                return null;
            }

            XmlDocument secondXmlDoc = new XmlDocument();
            // Reloading from OuterXml gives an independent copy to receive the signature, so
            // xmlDoc itself gains no Signature element.
            secondXmlDoc.LoadXml(xmlDoc.OuterXml);

            SignedXml signedXml = new SignedXml(xmlDoc);
            signedXml.SigningKey = certificate.PrivateKey;

            Reference xbrlReference = new Reference();
            // An empty Uri references the whole containing document. The enveloped transform
            // leaves the Signature element out when the digest is checked, so appending it
            // afterwards keeps the digest valid.
            xbrlReference.Uri = "";

            XmlDsigEnvelopedSignatureTransform env = new XmlDsigEnvelopedSignatureTransform();
            xbrlReference.AddTransform(env);

            signedXml.AddReference(xbrlReference);

            KeyInfo keyInfo = new KeyInfo();
            // KeyInfoX509Data embeds the signer's certificate, so a verifier can take the key from
            // the signature itself.
            keyInfo.AddClause(new KeyInfoX509Data(certificate));

            signedXml.KeyInfo = keyInfo;

            signedXml.ComputeSignature();

            // Get the XML representation of the signature and save
            // it to an XmlElement object.
            XmlElement xmlDigitalSignature = signedXml.GetXml();

            // Append the element to the XML document.
            secondXmlDoc.DocumentElement.AppendChild(secondXmlDoc.ImportNode(xmlDigitalSignature, true));


            // Canonicalization ignores the XML declaration, so removing it does not affect the
            // signed content, and it keeps the declaration out of the uploaded InnerXml.
            if (secondXmlDoc.FirstChild is XmlDeclaration)
            {
                secondXmlDoc.RemoveChild(secondXmlDoc.FirstChild);
            }

            return secondXmlDoc;
        }

        /// <summary>
        /// Works like GetXml but against the manifest endpoints. The downloaded XML is signed as
        /// is, without wrapping, and the result is posted as JSON that pairs the identifier with
        /// the signed XML as an XElement.
        /// </summary>
        static void GetManifestXml(string guid, string address)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                HttpWebRequest httpXmlRequest = (HttpWebRequest)WebRequest.Create(address + "api/manifest/xml/" + guid);
                httpXmlRequest.ContentType = "application/xml";
                httpXmlRequest.Headers.Add("Authorization", "Basic " + message.ticket);
                httpXmlRequest.Method = "GET";

                using (var httpXmlResponse = (HttpWebResponse)httpXmlRequest.GetResponse())
                {
                    using (var streamReader = new StreamReader(httpXmlResponse.GetResponseStream()))
                    {
                        var result = streamReader.ReadToEnd();

                        Response response = Newtonsoft.Json.JsonConvert.DeserializeObject<Response>(result);

                        if (response.Status.ID == 1)
                        {
                            if(response.Status.Results.Count == 0)
                            {
                                SendMessage("0~3~Pogrešan tip dokumenta");
                                return;
                            }

                            doc.LoadXml(response.Status.Results[0].Value);

                            SendMessage("2~6~Dokument uspešno preuzet");
                        }
                        else
                        {
                            SendMessage("0~6~Greška");
                            return;
                        }
                    }
                }

                var signedXml = SignXml(doc);

                if (signedXml == null)
                {
                    SendMessage("0~2~Greška pri potpisivanju dokumenta");
                }
                else
                {
                    ManifestSigned manifestSigned = new ManifestSigned();
                    manifestSigned.IDDocument = guid;

                    using (XmlNodeReader reader = new XmlNodeReader(signedXml))
                    {
                        reader.MoveToContent();
                        // MoveToContent moves the reader onto the root element so that
                        // XElement.Load reads the signed tree. The upload then runs inside the
                        // reader's using block.
                        manifestSigned.Xml = XElement.Load(reader);

                        SendMessage("2~8~Započet upload potpisanog dokumenta");

                        HttpWebRequest httpXmlSaveRequest = (HttpWebRequest)WebRequest.Create(address + "api/manifest/save-signed");
                        httpXmlSaveRequest.ContentType = "application/json";
                        httpXmlSaveRequest.Headers.Add("Authorization", "Basic " + message.ticket);
                        httpXmlSaveRequest.Method = "POST";

                        using (var streamWriter = new StreamWriter(httpXmlSaveRequest.GetRequestStream()))
                        {
                            streamWriter.Write(Newtonsoft.Json.JsonConvert.SerializeObject(manifestSigned));
                        }

                        using (var httpXmlSaveResponse = (HttpWebResponse)httpXmlSaveRequest.GetResponse())
                        {
                            using (var streamReader = new StreamReader(httpXmlSaveResponse.GetResponseStream()))
                            {
                                var result = streamReader.ReadToEnd();

                                Response response = Newtonsoft.Json.JsonConvert.DeserializeObject<Response>(result);

                                if (response.Status.ID == 1)
                                {
                                    SendMessage("1~2~Potpisani dokument uspešno uploadovan");
                                }
                                else
                                {
                                    SendMessage("0~3~Greška pri uploadu potpisanog dokumenta");
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                logger.Log(NLog.LogLevel.Info, ex.Message);
                SendMessage("0~3~Greška-" + ex.Message);
            }
        }

        /// <summary>
        /// Opens the current user's personal store, which must already exist, and shows a
        /// single-selection picker. It returns the chosen certificate, or null if the user cancels;
        /// on an error it sends an error reply and also returns null.
        /// </summary>
        static X509Certificate2 SelectCertificate()
        {
            X509Certificate2 certificate = null;
            try
            {
                // This progress reply is sent before the picker dialog opens.
                SendMessage("2~2~Izbor sertifikata");

                X509Store store = new X509Store("MY", StoreLocation.CurrentUser);
                store.Open(OpenFlags.OpenExistingOnly);
                X509Certificate2Collection certs = store.Certificates;
                X509Certificate2Collection selectCert = X509Certificate2UI.SelectFromCollection(certs, "Izaberite kvalifikovani digitalni sertifikat", "", X509SelectionFlag.SingleSelection);

                // With SingleSelection the collection holds at most one entry, so certificate ends
                // up as that entry or stays null.
                foreach (X509Certificate2 cert in selectCert)
                    certificate = cert;

                store.Close();
            }
            catch(System.Exception ex)
            {
                SendMessage("0~3~Greška-" + ex.Message);
            }

            return certificate;
        }
    }
}
