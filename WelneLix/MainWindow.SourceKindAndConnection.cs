/*
 * Guesses whether a source folder holds contacts, calendar, tasks or notes, and reconnects to
 * Exchange Web Services with a freshly refreshed OAuth token. CheckFileRawLevel reads the caller's
 * four ref flags in place. It first sets one of them from marker phrases near the start of a file,
 * then lets the folder's own name override that guess. ConnectExchangeOnline replaces the shared
 * Client and mailboxRootInfo fields, and it needs publicClientApp to already hold a cached
 * signed-in account.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Exchange.WebService;
using Microsoft.Identity.Client;

namespace WelneLix
{
    public partial class MainWindow : System.Windows.Forms.Form
    {
        /// <summary>
        /// The flags are never reset on entry, so a flag that neither pass touches keeps whatever
        /// value the caller passed in.
        /// </summary>
        public void CheckFileRawLevel(string strFolderPath, string fileName, ref bool blContactsFolder, ref bool blCalendarFolder, ref bool blNotesFolder, ref bool blTaskFolder)
        {
            // Any failure while opening or reading the file is swallowed, so the name-based pass
            // below still runs.
            try
            {
                byte[] buffer = null;
                FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);
                long numBytes = new FileInfo(fileName).Length;
                // Only the first 5000 bytes are scanned: a 12000-byte file yields a 5000-byte
                // buffer, while a 300-byte file is read whole.
                if (numBytes > 5000)
                    numBytes = 5000;
                buffer = br.ReadBytes((int)numBytes);
                string strText = string.Empty;
                try
                {
                    strText = Encoding.UTF8.GetString(buffer);
                    // Markers are tested in priority order, so at most one flag is set here:
                    // contact first, then calendar (which becomes task when the task marker also
                    // appears), then the mail or note phrases, both of which set the notes flag.
                    if (strText.IndexOf("(from a contact folder)", 0, StringComparison.OrdinalIgnoreCase) != -1)
                        blContactsFolder = true;
                    else
                    {
                        if (strText.IndexOf("(from a calendar folder)", 0, StringComparison.OrdinalIgnoreCase) != -1)
                        {
                            if (strText.IndexOf("-- TASK FOLDER --", 0, StringComparison.OrdinalIgnoreCase) != -1)
                                blTaskFolder = true;
                            else
                                blCalendarFolder = true;
                        }
                        else
                        {
                            if (strText.IndexOf("(from a mail folder)", 0, StringComparison.OrdinalIgnoreCase) != -1 || strText.IndexOf("Note folders store", 0, StringComparison.OrdinalIgnoreCase) != -1)
                            {
                                blNotesFolder = true;
                            }
                        }
                    }
                }
                catch { }
                br.Close();
                fs.Close();
            }
            catch { }
            try
            {
                string itemName = "";
                // Takes the last path segment, stepping back one level when the path ends in a
                // backslash: "Root\Contacts\" gives an empty segment, is trimmed to
                // "Root\Contacts", and yields "Contacts". A path with no backslash leaves the name
                // empty, so no rule below matches.
                int lastSeparator = strFolderPath.LastIndexOf('\\');
                if (lastSeparator != -1)
                {
                    itemName = strFolderPath.Substring(lastSeparator + 1);
                    if (itemName.Length == 0)
                    {
                        itemName = strFolderPath.Substring(0, lastSeparator);
                        lastSeparator = itemName.LastIndexOf('\\');
                        if (lastSeparator != -1)
                            itemName = itemName.Substring(lastSeparator + 1);
                    }
                }
                string strFolder = itemName;
                // Names match case-insensitively by suffix, so "Old Inbox" counts as an inbox.
                // Sent items forces the notes flag, while the other mail folders only clear
                // contacts and calendar and keep the scan's notes and task results.
                if (strFolder.ToLower().EndsWith("sent items"))
                {
                    blContactsFolder = false;
                    blCalendarFolder = false;
                    blNotesFolder = true;
                }
                else if (strFolder.ToLower().EndsWith("inbox"))
                {
                    blContactsFolder = false;
                    blCalendarFolder = false;
                }
                else if (strFolder.ToLower().EndsWith("outbox"))
                {
                    blContactsFolder = false;
                    blCalendarFolder = false;
                }
                else if (strFolder.ToLower().EndsWith("drafts"))
                {
                    blContactsFolder = false;
                    blCalendarFolder = false;
                }
                else if (strFolder.ToLower().EndsWith("archive"))
                {
                    blContactsFolder = false;
                    blCalendarFolder = false;
                }
                else if (strFolder.ToLower().EndsWith("archives") || strFolder.ToLower().EndsWith("archived"))
                {
                    blContactsFolder = false;
                    blCalendarFolder = false;
                }
                else if (strFolder.ToLower().EndsWith("junk"))
                {
                    blContactsFolder = false;
                    blCalendarFolder = false;

                }
                else if (strFolder.ToLower().EndsWith("contacts") || strFolder.ToLower().EndsWith("address book") || strFolder.ToLower().EndsWith("addressbook") ||
                    strFolder.ToLower().EndsWith("shared address books") || strFolder.ToLower().EndsWith("people"))
                {
                    blContactsFolder = true;
                    blCalendarFolder = false;
                    blNotesFolder = false;

                }
                else
                {
                    // A name ending in "calendar" or "calendars" forces calendar alone and also
                    // leaves the task flag untouched.
                    if (strFolder.ToLower().EndsWith("calendar") || strFolder.ToLower().EndsWith("calendars"))
                    {
                        blContactsFolder = false;
                        blCalendarFolder = true;
                        blNotesFolder = false;

                    }
                }
            }
            catch { }
        }

        void ConnectExchangeOnline()
        {
            try
            {
                try
                {
                    // Failures are ignored, for instance when no client exists yet.
                    Client.Dispose();
                }
                catch
                {
                }
                string[] scopes = {
                                        "https://outlook.office.com/EWS.AccessAsUser.All"
                           };

                var accounts = publicClientApp.GetAccountsAsync().Result;
                // Blocks on the async calls. WithForceRefresh skips the cached token so a new
                // access token is fetched, and any MSAL failure surfaces here as an exception.
                var result = publicClientApp.AcquireTokenSilent(scopes, accounts.FirstOrDefault()).WithForceRefresh(true).ExecuteAsync().Result;

                string accessToken = result.AccessToken;
                oauthCredential = new OAuthNetworkCredential(accessToken);

                if (oauthCredential != null)
                    Client = EWSClient.GetEWSClient(ewsServiceUrl, oauthCredential);
                else
                    Client = EWSClient.GetEWSClient(ewsServiceUrl, txtLoginName.Text, txtLoginPassword.Text);

                // Folder paths used with this client are then split on '/'.
                Client.UseSlashAsFolderSeparator = true;
                mailboxRootInfo = Client.GetMailboxInfo(txtLoginName.Text);

            }
            catch
            {
                // No disposed client is kept, and the caller reports the failure.
                Client = null;
                // Rethrowing keeps the original exception and stack for the caller.
                throw;
            }
        }
    }
}
