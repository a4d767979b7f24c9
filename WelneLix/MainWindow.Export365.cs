/*
 * Finds or creates, in an Exchange mailbox reached over EWS, the folder that items from one source
 * folder path should go into, and hands it back through the ref parameter newFolder. Each call
 * rebuilds the shared Client with a freshly refreshed MSAL token and loads the shared
 * mailboxRootInfo field. That field may switch to an impersonated target mailbox first. Form
 * checkboxes then choose one of three paths: flatten the path under the mailbox root, map it onto
 * a well-known folder such as Inbox or Calendar, or only look up an existing prefixed folder.
 * Failed creates fall back to a folder named by strDefaultFolder, and any other failure is
 * swallowed.
 */
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using Microsoft.Identity.Client;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Aspose.Email.Clients;

namespace WelneLix
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Finds or creates the Exchange folder for one source folder and returns it through
        /// newFolder. Every failure is swallowed by the outer catch, so when it fails newFolder
        /// keeps whatever value it held before (it may be null), and callers must check it. The
        /// method reconnects on every call, so each folder costs a token refresh plus one or more
        /// mailbox-info round trips.
        /// </summary>
        private void CreateRootFolder365(int imapType, string destMailbox, ref ExchangeFolderInfo newFolder, string fullName, string strRootFolderName, bool isMail, bool isContact, bool isCalendar, bool isNote, bool isTask, bool doNotMapSystemFolders)
        {
            // The outer try covers token work, client setup and every folder call. Because out
            // arguments write straight into the caller's variable, a throw can leave newFolder
            // holding a value that an earlier FolderExists in this same call wrote.
            try
            {
                // Dispose gets its own try so that a dispose failure cannot stop the reconnect
                // that follows.
                try
                {
                    // Any earlier client is disposed first so that each call starts a fresh
                    // session. A failure here is ignored, because Client may not have been built
                    // yet.
                    Client.Dispose();
                }
                catch
                {
                }
                // The scope array goes only to the silent token request below and is built again
                // on each call.
                string[] scopes = new[] { "https://graph.microsoft.com/.default" };
                // Blocking on Result keeps the method synchronous. When the cache holds no
                // account, FirstOrDefault gives null for the account passed below.
                var accounts = publicClientApp.GetAccountsAsync().Result;
                // The token is refreshed every time, because long runs can otherwise outlast its
                // lifetime. This blocks on async calls, so it runs on the calling thread, and it
                // throws if there is no cached account, which the outer catch swallows.
                var result = publicClientApp.AcquireTokenSilent(scopes, accounts.FirstOrDefault()).WithForceRefresh(true).ExecuteAsync().Result;
                // Only the token string is kept. Nothing from result is reused across calls,
                // because the next call asks MSAL again.
                string accessToken = result.AccessToken;

                // The shared credential field is overwritten on each call, so any other code that
                // reads oauthCredential sees the token from the latest folder call.
                oauthCredential = new OAuthNetworkCredential(accessToken);

                // The credential was just assigned from a constructor, so it is never null here
                // and the username and password path is not reached.
                if (oauthCredential != null)
                    Client = EWSClient.GetEWSClient(ewsServiceUrl, oauthCredential);
                else
                    Client = EWSClient.GetEWSClient(ewsServiceUrl, txtLoginName.Text, txtLoginPassword.Text);

                // A slash is used as the path separator for folder calls. Typed creates below turn
                // it off for a moment so that a name is treated as one folder.
                Client.UseSlashAsFolderSeparator = true;


                // By default, folders are resolved in the signed-in user's own mailbox.
                mailboxRootInfo = Client.GetMailboxInfo(txtLoginName.Text);
                // Impersonation is considered only when the target-platform option is checked and
                // imapType equals the Exchange365 or IMAP enum value cast to int. In every other
                // case mailboxRootInfo stays on the signed-in user's mailbox.
                if ((rbTargetPlatform.Checked && (imapType == (int)MailStorageType.Exchange365 || imapType == (int)MailStorageType.IMAP)))
                {

                    // The literal "Administrator Mailbox" is the choice that means no
                    // impersonation.
                    if (destMailbox != "Administrator Mailbox")
                    {
                        // This try turns a failed look-up of the target mailbox into an early
                        // return, before any folder is searched or created.
                        try
                        {
                            try
                            {
                                // If impersonation fails, the error is ignored and the mailbox
                                // info is still requested for destMailbox. If that request also
                                // fails, no folder is made, so nothing lands in the signed-in
                                // user's mailbox.
                                Client.ImpersonateUser(ItemChoice.SmtpAddress, destMailbox);
                            }
                            catch (Exception)
                            {
                            }

                            // The mailbox info supplies the well-known folder URIs (root, Inbox,
                            // Calendar, Contacts and the rest) that every branch below uses as the
                            // parent folder.
                            ExchangeMailboxInfo userMailBoxInfo = Client.GetMailboxInfo(destMailbox);
                            // Replacing the shared field points the rest of this call, and
                            // anything that reads mailboxRootInfo afterwards, at destMailbox.
                            mailboxRootInfo = userMailBoxInfo;
                        }
                        catch
                        {
                            // The impersonation set on Client stays in place after this return,
                            // until the next call disposes the client.
                            return;
                        }
                    }
                }
                // Checked means the source structure is recreated by finding or creating folders.
                // Unchecked means an existing prefixed folder is only looked up and nothing is
                // ever created.
                if (cbCreateFolderAttr.Checked)
                {
                    // At least one item-kind flag is needed for the standard-folder logic. With
                    // none set, the else branch near the end flattens the whole path under the
                    // root.
                    if (isMail || isCalendar || isContact || isTask || isNote)
                    {
                        // An empty root name skips the strip. Replace removes every occurrence of
                        // the root name plus a backslash, matching case exactly, and not only one
                        // at the start. With root "Archive", "Old\Archive\X" also becomes "Old\X".
                        if (strRootFolderName.Length > 0)
                        {
                            // The selected root folder name is removed from the path so that it is
                            // not repeated as a level in the target. For example, with a root of
                            // "Archive", "Archive\Inbox\X" becomes "Inbox\X".
                            fullName = fullName.Replace(strRootFolderName + @"\", "");
                        }

                        // These markers are lowercase with a leading backslash and are matched
                        // with OrdinalIgnoreCase below, so the case of the source path does not
                        // matter. Where one is stripped, its Length plus one also removes the
                        // trailing backslash: "\inbox" is 6 characters, so 7 are removed.
                        string strTopLevelFolderInbox = @"\inbox";
                        string strTopLevelFolderDeletedItems = @"\deleted items";
                        string strTopLevelFolderDrafts = @"\drafts";
                        string strTopLevelFolderSentItems = @"\sent items";
                        string strTopLevelFolderOutBox = @"\outbox";
                        string strTopLevelFolderCalendar = @"\calendar";
                        string strTopLevelFolderContacts = @"\contacts";

                        // When this option is unchecked, the default markers above are used
                        // unchanged.
                        if (cbChangeSplFolder.Checked)
                        {
                            // This may rewrite these marker strings through ref before any path
                            // matching below uses them.
                            GetSplFolderNames(ref strTopLevelFolderDeletedItems, ref strTopLevelFolderInbox, ref strTopLevelFolderOutBox, ref strTopLevelFolderDrafts, ref strTopLevelFolderSentItems, ref strTopLevelFolderCalendar, ref strTopLevelFolderContacts);
                        }

                        // A throw anywhere in the flat-root mode or in the mapping ends in this
                        // try's empty catch. The method then returns with newFolder as last
                        // written.
                        try
                        {
                            // The mapping to standard folders checks the unmodified path, because
                            // fullName may already have lost its "\Top of " prefix.
                            string origFullName = fullName;
                            // The flag stays false unless the flat-root branch below finishes
                            // without an exception. While it is false, the path goes through the
                            // standard-folder mapping.
                            bool bAttrFolderCreated = false;

                            // With the option set, the Top-of prefix is dropped and every folder
                            // goes under the root. When this branch throws, the mapping below runs
                            // for the same path.
                            if (doNotMapSystemFolders)
                            {
                                try
                                {
                                    // Source paths from a store can start with a "\Top of ..."
                                    // segment. Eight characters are dropped, which covers only the
                                    // literal "\Top of " prefix. For "\Top of Information
                                    // Store\Projects" the result is "Information Store\Projects",
                                    // not "Projects". A path of eight characters or fewer returns
                                    // with no folder at all.
                                    if (fullName.IndexOf(@"\Top of", 0, StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        // The prefix test is case-insensitive but looks only at
                                        // index 0, so a "\Top of" segment later in the path is
                                        // left alone.
                                        if (fullName.Length > 8)
                                        {
                                            // Example: "\Top of X" has 9 characters, so removing 8
                                            // leaves "X".
                                            fullName = fullName.Remove(0, 8);
                                        }
                                        else
                                            return;
                                    }


                                    // This flag is set before any server call. If anything below
                                    // throws, the catch resets it to false, and the
                                    // standard-folder mapping further down then runs as the
                                    // fallback for the same path.
                                    bAttrFolderCreated = true;
                                    // With doNotMapSystemFolders set, every folder is created flat
                                    // directly under the mailbox root. It is never placed under
                                    // Inbox, Calendar and the rest, even when its name matches a
                                    // standard folder.
                                    ExchangeFolderInfo folderInfo = Client.GetFolderInfo(@"root");

                                    // Plain mail folders, meaning none of the calendar, contact,
                                    // note or task flags is set, are created with no folder type.
                                    // The typed kinds go to the else branch.
                                    if (isCalendar == false && isContact == false && isNote == false && isTask == false)
                                    {
                                        // Backslashes become dashes, so nested source folders turn
                                        // into a single flat folder name. For example,
                                        // "Projects\2020\Q1" becomes "Projects-2020-Q1".
                                        // FolderExists is called with that name, and a folder is
                                        // created only when no match comes back.
                                        string newFullName = fullName.Replace(@"\", "-");
                                        try
                                        {
                                            // The bool that FolderExists returns is ignored. Only
                                            // the out value, written straight into the caller's
                                            // newFolder, decides whether a create follows.
                                            Client.FolderExists(folderInfo.Uri, newFullName, out newFolder);
                                            // Null means no folder of that name sits under the
                                            // root yet. A folder that already exists is reused, so
                                            // calling again for the same path finds the same
                                            // folder instead of making another.
                                            if (newFolder == null)
                                            {
                                                // This untyped create runs with
                                                // UseSlashAsFolderSeparator still true, unlike the
                                                // typed creates below, which turn it off first.
                                                newFolder = Client.CreateFolder(folderInfo.Uri, newFullName);
                                            }
                                        }
                                        catch
                                        {
                                            // If the look-up or create fails for the derived name,
                                            // items go to the shared fallback folder instead of
                                            // being dropped. If this attempt fails as well, the
                                            // exception reaches the outer catch and
                                            // bAttrFolderCreated goes back to false.
                                            Client.FolderExists(folderInfo.Uri, strDefaultFolder, out newFolder);
                                            // strDefaultFolder is one shared field, so every
                                            // failed create under the root in this mode collects
                                            // its items into the same fallback folder.
                                            if (newFolder == null)
                                                newFolder = Client.CreateFolder(folderInfo.Uri, strDefaultFolder);
                                        }
                                    }
                                    else
                                    {
                                        // The kinds are tested in the order contact, calendar,
                                        // note, task. If more than one flag is true, the first
                                        // match decides the folder type.
                                        if (isContact)
                                        {
                                            // The same backslash-to-dash flattening is used as for
                                            // mail. For example, "Team\Vendors" becomes
                                            // "Team-Vendors".
                                            string newFullName = fullName.Replace(@"\", "-");
                                            try
                                            {
                                                // The existence check runs with the slash separator
                                                // still on. Only the create is wrapped in the off
                                                // and on toggle.
                                                Client.FolderExists(folderInfo.Uri, newFullName, out newFolder);
                                                if (newFolder == null)
                                                {
                                                    // The slash separator is turned off around typed
                                                    // creates so that the name is taken as a single
                                                    // folder, then turned back on. If CreateFolder
                                                    // throws, the flag stays false until the catch
                                                    // branch restores it or the next call sets it again.
                                                    Client.UseSlashAsFolderSeparator = false;
                                                    // Passing ExchangeFolderType.Contacts creates a
                                                    // contacts folder rather than a mail folder, so
                                                    // contact items can be stored in it.
                                                    newFolder = Client.CreateFolder(folderInfo.Uri, newFullName, ExchangeFolderType.Contacts);
                                                    Client.UseSlashAsFolderSeparator = true;
                                                }

                                            }
                                            catch
                                            {
                                                // If a folder named strDefaultFolder already exists
                                                // under the root, it is reused whatever type an
                                                // earlier call gave it, and no Contacts-typed create
                                                // runs.
                                                Client.FolderExists(folderInfo.Uri, strDefaultFolder, out newFolder);
                                                if (newFolder == null)
                                                {
                                                    Client.UseSlashAsFolderSeparator = false;
                                                    // This typed create of the fallback folder runs only
                                                    // when the look-up above found nothing.
                                                    newFolder = Client.CreateFolder(folderInfo.Uri, strDefaultFolder, ExchangeFolderType.Contacts);
                                                    Client.UseSlashAsFolderSeparator = true;
                                                }
                                            }
                                        }
                                        else if (isCalendar)
                                        {
                                            // The calendar branch repeats the contacts pattern
                                            // step for step. Only ExchangeFolderType.Calendar
                                            // differs.
                                            string newFullName = fullName.Replace(@"\", "-");
                                            try
                                            {
                                                Client.FolderExists(folderInfo.Uri, newFullName, out newFolder);
                                                if (newFolder == null)
                                                {
                                                    Client.UseSlashAsFolderSeparator = false;
                                                    // A calendar-typed folder is needed so that
                                                    // appointments can be written to it.
                                                    newFolder = Client.CreateFolder(folderInfo.Uri, newFullName, ExchangeFolderType.Calendar);
                                                    Client.UseSlashAsFolderSeparator = true;
                                                }


                                            }
                                            catch
                                            {
                                                Client.FolderExists(folderInfo.Uri, strDefaultFolder, out newFolder);
                                                if (newFolder == null)
                                                {
                                                    Client.UseSlashAsFolderSeparator = false;
                                                    newFolder = Client.CreateFolder(folderInfo.Uri, strDefaultFolder, ExchangeFolderType.Calendar);
                                                    Client.UseSlashAsFolderSeparator = true;
                                                }
                                            }
                                        }
                                        else if (isNote)
                                        {
                                            // The notes branch follows the same look-up, create
                                            // and fallback steps, with ExchangeFolderType.Notes.
                                            string newFullName = fullName.Replace(@"\", "-");
                                            try
                                            {


                                                Client.FolderExists(folderInfo.Uri, newFullName, out newFolder);
                                                if (newFolder == null)
                                                {
                                                    Client.UseSlashAsFolderSeparator = false;
                                                    newFolder = Client.CreateFolder(folderInfo.Uri, newFullName, ExchangeFolderType.Notes);
                                                    Client.UseSlashAsFolderSeparator = true;
                                                }

                                            }
                                            catch
                                            {
                                                Client.FolderExists(folderInfo.Uri, strDefaultFolder, out newFolder);
                                                if (newFolder == null)
                                                {
                                                    Client.UseSlashAsFolderSeparator = false;
                                                    newFolder = Client.CreateFolder(folderInfo.Uri, strDefaultFolder, ExchangeFolderType.Notes);
                                                    Client.UseSlashAsFolderSeparator = true;
                                                }
                                            }
                                        }
                                        else if (isTask)
                                        {
                                            // The tasks branch is the last typed case in this mode
                                            // and uses ExchangeFolderType.Tasks. It mirrors the
                                            // three branches above.
                                            string newFullName = fullName.Replace(@"\", "-");
                                            try
                                            {


                                                Client.FolderExists(folderInfo.Uri, newFullName, out newFolder);
                                                if (newFolder == null)
                                                {
                                                    Client.UseSlashAsFolderSeparator = false;
                                                    newFolder = Client.CreateFolder(folderInfo.Uri, newFullName, ExchangeFolderType.Tasks);
                                                    Client.UseSlashAsFolderSeparator = true;
                                                }

                                            }
                                            catch
                                            {
                                                Client.FolderExists(folderInfo.Uri, strDefaultFolder, out newFolder);
                                                if (newFolder == null)
                                                {
                                                    Client.UseSlashAsFolderSeparator = false;
                                                    newFolder = Client.CreateFolder(folderInfo.Uri, strDefaultFolder, ExchangeFolderType.Tasks);
                                                    Client.UseSlashAsFolderSeparator = true;
                                                }
                                            }
                                        }
                                    }
                                }
                                catch
                                { bAttrFolderCreated = false; }
                            }

                            // This runs when flat-root mode is off or has thrown. origFullName was
                            // captured before the Top-of strip, so the suffix tests below see the
                            // path as it arrived, after only the root-name removal.
                            if (!bAttrFolderCreated)
                            {

                                // Names ending in a standard folder name map to that folder itself
                                // rather than to a new subfolder. The order matters, because the
                                // first suffix that matches wins. The Calendar and Contacts
                                // exclusions can never be true alongside their own suffix, so they
                                // change nothing.
                                if (origFullName.ToLower().EndsWith(@"\notes"))
                                    newFolder = Client.GetFolderInfo(mailboxRootInfo.NotesUri);
                                else if (origFullName.ToLower().EndsWith(@"\tasks"))
                                    newFolder = Client.GetFolderInfo(mailboxRootInfo.TasksUri);
                                else if (origFullName.ToLower().EndsWith(@"\inbox"))
                                    newFolder = Client.GetFolderInfo(mailboxRootInfo.InboxUri);
                                else if (origFullName.ToLower().EndsWith(@"\deleted items"))
                                    newFolder = Client.GetFolderInfo(mailboxRootInfo.DeletedItemsUri);
                                else if (origFullName.ToLower().EndsWith(@"\drafts"))
                                    newFolder = Client.GetFolderInfo(mailboxRootInfo.DraftsUri);
                                else if (origFullName.ToLower().EndsWith(@"\sent items") || origFullName.ToLower().EndsWith(@"\sentmail"))
                                    newFolder = Client.GetFolderInfo(mailboxRootInfo.SentItemsUri);
                                else if (origFullName.ToLower().EndsWith(@"\outbox"))
                                    newFolder = Client.GetFolderInfo(mailboxRootInfo.OutboxUri);
                                else if (origFullName.ToLower().EndsWith(@"\journal"))
                                    newFolder = Client.GetFolderInfo(mailboxRootInfo.JournalUri);
                                else if (origFullName.ToLower().EndsWith(@"\junk e-mail"))
                                    newFolder = Client.GetFolderInfo(mailboxRootInfo.JunkeMailsUri);
                                else if (origFullName.ToLower().EndsWith(@"\calendar") && !origFullName.ToLower().EndsWith(@"\action items"))
                                    newFolder = Client.GetFolderInfo(mailboxRootInfo.CalendarUri);
                                else if (origFullName.ToLower().EndsWith(@"\contacts") && !origFullName.ToLower().EndsWith(@"\recipient cache"))
                                    newFolder = Client.GetFolderInfo(mailboxRootInfo.ContactsUri);
                                else
                                {

                                    // From here on, subfolders of a standard folder are created
                                    // under the matching mailbox folder, with the standard-folder
                                    // part removed from the path. The tests use IndexOf, not
                                    // EndsWith, so a matching name anywhere in the path decides
                                    // which branch is taken.
                                    if (fullName.IndexOf(strNotesFolderName, StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        // The branch test used strNotesFolderName, but this search
                                        // uses strTopLevelFolderNotes. When the search finds
                                        // nothing, nothing is removed here, and only the Replace
                                        // below can still change the path.
                                        int idxPos = fullName.IndexOf(strTopLevelFolderNotes + @"\", StringComparison.OrdinalIgnoreCase);
                                        if (idxPos != -1)
                                        {
                                            // The characters removed are the length of "Notes"
                                            // plus one for the separator, starting at the match.
                                            // For "\Notes\Ideas", six characters are removed at
                                            // index 0, which leaves "Ideas".
                                            fullName = fullName.Remove(idxPos, "Notes".Length + 1);
                                        }


                                        // This Replace, unlike the IndexOf above, matches case
                                        // exactly. It removes any further copies of the marker
                                        // that the single Remove did not reach.
                                        fullName = fullName.Replace(strTopLevelFolderNotes + @"\", "");
                                        // For example, what remains as "Ideas\2021" becomes the
                                        // Notes subfolder "Ideas-2021".
                                        string strneWFolderName = fullName.Replace(@"\", "-");
                                        // The search looks only directly under NotesUri. The out
                                        // value is null when no child of that name exists there.
                                        bool bNotesFolderExists = Client.FolderExists(mailboxRootInfo.NotesUri, strneWFolderName, out newFolder);
                                        // Notes subfolders are created without a folder type,
                                        // unlike the Calendar and Contacts subfolders further
                                        // down.
                                        if (newFolder == null)
                                            newFolder = Client.CreateFolder(mailboxRootInfo.NotesUri, strneWFolderName);
                                    }
                                    else if (fullName.IndexOf(strTasksFolderName, StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        // The Tasks branch mirrors Notes, with TasksUri as the
                                        // parent.
                                        int idxPos = fullName.IndexOf(strTopLevelFolderTasks + @"\", StringComparison.OrdinalIgnoreCase);
                                        if (idxPos != -1)
                                        {
                                            // The count is fixed at six, the length of "Tasks"
                                            // plus the backslash, whatever the length of the field
                                            // that was matched.
                                            fullName = fullName.Remove(idxPos, "Tasks".Length + 1);
                                        }


                                        fullName = fullName.Replace(strTopLevelFolderTasks + @"\", "");
                                        string strneWFolderName = fullName.Replace(@"\", "-");
                                        // The look-up and create both use TasksUri, so task
                                        // subfolders sit under the mailbox's Tasks folder.
                                        bool bNotesFolderExists = Client.FolderExists(mailboxRootInfo.TasksUri, strneWFolderName, out newFolder);
                                        if (newFolder == null)
                                            newFolder = Client.CreateFolder(mailboxRootInfo.TasksUri, strneWFolderName);
                                    }
                                    else if (fullName.IndexOf(strInbox + @"\", StringComparison.OrdinalIgnoreCase) != -1 || fullName.IndexOf(strTopLevelFolderInbox + @"\", StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        // Two forms are stripped here: the top-level "\inbox\"
                                        // form, and then the plain Inbox name. For
                                        // "\inbox\Clients\Acme" the result is "Clients\Acme",
                                        // which becomes the Inbox subfolder "Clients-Acme".
                                        int idxPos = fullName.IndexOf(strTopLevelFolderInbox + @"\", StringComparison.OrdinalIgnoreCase);
                                        // No match means the path has no top-level Inbox marker.
                                        // The second search below then handles the plain name.
                                        if (idxPos != -1)
                                        {
                                            fullName = fullName.Remove(idxPos, strTopLevelFolderInbox.Length + 1);
                                        }

                                        // The second search runs on the already shortened path and
                                        // removes six characters, "Inbox" plus its separator, at
                                        // the match.
                                        idxPos = fullName.IndexOf(strInbox + @"\", StringComparison.OrdinalIgnoreCase);
                                        if (idxPos != -1)
                                        {
                                            fullName = fullName.Remove(idxPos, "Inbox".Length + 1);
                                        }


                                        // Any leftover store-root text is removed so that it never
                                        // shows up in the flat folder name.
                                        fullName = fullName.Replace(@"Top of Information Store", "");
                                        // Any backslash still left, including a leading one,
                                        // becomes a dash, so a remainder of "\X" gives the name
                                        // "-X".
                                        string strneWFolderName = fullName.Replace(@"\", "-");
                                        bool bInBoxFolderExists = Client.FolderExists(mailboxRootInfo.InboxUri, strneWFolderName, out newFolder);
                                        // Inbox subfolders are created untyped, as ordinary mail
                                        // folders under InboxUri.
                                        if (newFolder == null)
                                            newFolder = Client.CreateFolder(mailboxRootInfo.InboxUri, strneWFolderName);
                                    }
                                    else if (fullName.IndexOf(strDeletedItemsFolderName, StringComparison.OrdinalIgnoreCase) != -1 || fullName.IndexOf(strTopLevelFolderDeletedItems + @"\", StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        // The marker can have been rewritten by GetSplFolderNames,
                                        // so its own Length is used here rather than a fixed
                                        // number.
                                        int idxPos = fullName.IndexOf(strTopLevelFolderDeletedItems + @"\", StringComparison.OrdinalIgnoreCase);
                                        if (idxPos != -1)
                                        {
                                            fullName = fullName.Remove(idxPos, strTopLevelFolderDeletedItems.Length + 1);
                                        }

                                        idxPos = fullName.IndexOf(strDeletedItemsFolderName + @"\", StringComparison.OrdinalIgnoreCase);
                                        if (idxPos != -1)
                                        {
                                            // The second Remove uses the literal length of
                                            // "Deleted Items", 13, plus one, so it removes 14
                                            // characters at the match.
                                            fullName = fullName.Remove(idxPos, "Deleted Items".Length + 1);
                                        }

                                        // This removes the bare name wherever it is still left,
                                        // matching case exactly. That covers a path ending in the
                                        // name with no backslash after it.
                                        fullName = fullName.Replace(strDeletedItemsFolderName, "");
                                        string strneWFolderName = fullName.Replace(@"\", "-");
                                        // The Deleted Items subfolder is found or created directly
                                        // under DeletedItemsUri, using the flattened name.
                                        bool bDeletedItemsFolderExists = Client.FolderExists(mailboxRootInfo.DeletedItemsUri, strneWFolderName, out newFolder);
                                        if (newFolder == null)
                                            newFolder = Client.CreateFolder(mailboxRootInfo.DeletedItemsUri, strneWFolderName);

                                    }
                                    else if (fullName.IndexOf(strDraftsFolderName, StringComparison.OrdinalIgnoreCase) != -1 || fullName.IndexOf(strTopLevelFolderDrafts + @"\", StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        // The Drafts branch works like Deleted Items: the
                                        // top-level marker is removed first, then the plain name.
                                        int idxPos = fullName.IndexOf(strTopLevelFolderDrafts + @"\", StringComparison.OrdinalIgnoreCase);
                                        if (idxPos != -1)
                                        {
                                            fullName = fullName.Remove(idxPos, strTopLevelFolderDrafts.Length + 1);
                                        }

                                        idxPos = fullName.IndexOf(strDraftsFolderName + @"\", StringComparison.OrdinalIgnoreCase);
                                        if (idxPos != -1)
                                        {
                                            // "Drafts" plus the separator is seven characters,
                                            // removed at the match.
                                            fullName = fullName.Remove(idxPos, "Drafts".Length + 1);
                                        }

                                        fullName = fullName.Replace(strDraftsFolderName, "");
                                        string strneWFolderName = fullName.Replace(@"\", "-");
                                        bool bDraftsFolderExists = Client.FolderExists(mailboxRootInfo.DraftsUri, strneWFolderName, out newFolder);
                                        if (newFolder == null)
                                            newFolder = Client.CreateFolder(mailboxRootInfo.DraftsUri, strneWFolderName);

                                    }
                                    else if (fullName.IndexOf(strSentItemsFolderName, StringComparison.OrdinalIgnoreCase) != -1 || fullName.IndexOf(strSentmailFolderName + @"\", StringComparison.OrdinalIgnoreCase) != -1 || fullName.IndexOf(strTopLevelFolderSentItems + @"\", StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        // Three forms lead into this branch: the top-level marker,
                                        // strSentItemsFolderName and strSentmailFolderName. Each
                                        // form is stripped in turn below.
                                        int idxPos = fullName.IndexOf(strTopLevelFolderSentItems + @"\", StringComparison.OrdinalIgnoreCase);
                                        if (idxPos != -1)
                                        {
                                            fullName = fullName.Remove(idxPos, strTopLevelFolderSentItems.Length + 1);
                                        }

                                        idxPos = fullName.IndexOf(strSentItemsFolderName + @"\", StringComparison.OrdinalIgnoreCase);
                                        if (idxPos != -1)
                                        {
                                            // "Sent Items" plus the separator is 11 characters.
                                            fullName = fullName.Remove(idxPos, "Sent Items".Length + 1);
                                        }

                                        idxPos = fullName.IndexOf(strSentmailFolderName + @"\", StringComparison.OrdinalIgnoreCase);
                                        if (idxPos != -1)
                                        {
                                            // Five characters are removed at the match. This does
                                            // not depend on the length of strSentmailFolderName,
                                            // so it depends on that name staying the same length.
                                            fullName = fullName.Remove(idxPos, 5);
                                        }

                                        // Only strSentItemsFolderName is removed here. A leftover
                                        // Sentmail name without a backslash after it stays in the
                                        // folder name.
                                        fullName = fullName.Replace(strSentItemsFolderName, "");
                                        string strneWFolderName = fullName.Replace(@"\", "-");
                                        // Subfolders from both Sent Items and Sentmail paths go
                                        // under SentItemsUri.
                                        bool bSentItemsFolderExists = Client.FolderExists(mailboxRootInfo.SentItemsUri, strneWFolderName, out newFolder);
                                        if (newFolder == null)
                                            newFolder = Client.CreateFolder(mailboxRootInfo.SentItemsUri, strneWFolderName);

                                    }
                                    else if (fullName.IndexOf(strOutboxFolderName, StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        // The Outbox branch tests only strOutboxFolderName and
                                        // removes seven characters, "Outbox" plus the separator,
                                        // at the match.
                                        int idxPos = fullName.IndexOf(strOutboxFolderName + @"\", StringComparison.OrdinalIgnoreCase);
                                        if (idxPos != -1)
                                        {
                                            fullName = fullName.Remove(idxPos, "Outbox".Length + 1);
                                        }

                                        fullName = fullName.Replace(strOutboxFolderName, "");
                                        string strneWFolderName = fullName.Replace(@"\", "-");
                                        // Outbox subfolders are created untyped under OutboxUri.
                                        bool bOutboxFolderExists = Client.FolderExists(mailboxRootInfo.OutboxUri, strneWFolderName, out newFolder);
                                        if (newFolder == null)
                                            newFolder = Client.CreateFolder(mailboxRootInfo.OutboxUri, strneWFolderName);
                                    }
                                    else if (fullName.IndexOf(strJournalFolderName, StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        // The Journal branch removes eight characters, "Journal"
                                        // plus the separator, and then any bare copies of the
                                        // name.
                                        int idxPos = fullName.IndexOf(strJournalFolderName + @"\", StringComparison.OrdinalIgnoreCase);
                                        if (idxPos != -1)
                                        {
                                            fullName = fullName.Remove(idxPos, "Journal".Length + 1);
                                        }

                                        fullName = fullName.Replace(strJournalFolderName, "");
                                        string strneWFolderName = fullName.Replace(@"\", "-");
                                        // The Journal subfolder is created without a type, as a
                                        // plain folder under JournalUri.
                                        bool bJournalFolderExists = Client.FolderExists(mailboxRootInfo.JournalUri, strneWFolderName, out newFolder);
                                        if (newFolder == null)
                                            newFolder = Client.CreateFolder(mailboxRootInfo.JournalUri, strneWFolderName);

                                    }
                                    else if (fullName.IndexOf(strJunkEMailFolderName, StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        // "Junk E-mail" is 11 characters, so 12 are removed with
                                        // the separator. The dash in the name survives the later
                                        // backslash-to-dash step unchanged.
                                        int idxPos = fullName.IndexOf(strJunkEMailFolderName + @"\", StringComparison.OrdinalIgnoreCase);
                                        if (idxPos != -1)
                                        {
                                            fullName = fullName.Remove(idxPos, "Junk E-mail".Length + 1);
                                        }

                                        fullName = fullName.Replace(strJunkEMailFolderName, "");
                                        string strneWFolderName = fullName.Replace(@"\", "-");
                                        // Junk E-mail subfolders are found or created under
                                        // JunkeMailsUri.
                                        bool bJunkeMailsFolderExists = Client.FolderExists(mailboxRootInfo.JunkeMailsUri, strneWFolderName, out newFolder);
                                        if (newFolder == null)
                                            newFolder = Client.CreateFolder(mailboxRootInfo.JunkeMailsUri, strneWFolderName);

                                    }
                                    else if (fullName.IndexOf(strCalendarFolderName, StringComparison.OrdinalIgnoreCase) != -1 || fullName.IndexOf(strTopLevelFolderCalendar + @"\", StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        // With the default marker "\calendar", 9 characters plus 1
                                        // for the separator are removed. If GetSplFolderNames
                                        // changed the marker, its new length is used.
                                        int idxPos = fullName.IndexOf(strTopLevelFolderCalendar + @"\", StringComparison.OrdinalIgnoreCase);
                                        if (idxPos != -1)
                                        {
                                            fullName = fullName.Remove(idxPos, strTopLevelFolderCalendar.Length + 1);
                                        }

                                        idxPos = fullName.IndexOf(strCalendarFolderName + @"\", StringComparison.OrdinalIgnoreCase);
                                        if (idxPos != -1)
                                        {
                                            // "Calendar" plus the separator is nine characters.
                                            fullName = fullName.Remove(idxPos, "Calendar".Length + 1);
                                        }

                                        fullName = fullName.Replace(strCalendarFolderName, "");
                                        string strneWFolderName = fullName.Replace(@"\", "-");
                                        bool bCalendarFolderExists = Client.FolderExists(mailboxRootInfo.CalendarUri, strneWFolderName, out newFolder);
                                        // Calendar and Contacts subfolders are created with their
                                        // item type, so that appointments and contacts can be
                                        // stored there. Ordinary mail folders do not pass a type.
                                        if (newFolder == null)
                                        {
                                            Client.UseSlashAsFolderSeparator = false;
                                            // Calendar subfolders are the first typed creates in
                                            // this mapping. The slash separator is off only for
                                            // this call.
                                            newFolder = Client.CreateFolder(mailboxRootInfo.CalendarUri, strneWFolderName, ExchangeFolderType.Calendar);
                                            Client.UseSlashAsFolderSeparator = true;
                                        }
                                    }
                                    else if (fullName.IndexOf(strContactsFolderName, StringComparison.OrdinalIgnoreCase) != -1 || fullName.IndexOf(strTopLevelFolderContacts + @"\", StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        // With the default marker "\contacts", 10 characters are
                                        // removed. The plain "Contacts" form that follows removes
                                        // 9.
                                        int idxPos = fullName.IndexOf(strTopLevelFolderContacts + @"\", StringComparison.OrdinalIgnoreCase);
                                        if (idxPos != -1)
                                        {
                                            fullName = fullName.Remove(idxPos, strTopLevelFolderContacts.Length + 1);
                                        }

                                        idxPos = fullName.IndexOf(strContactsFolderName + @"\", StringComparison.OrdinalIgnoreCase);
                                        if (idxPos != -1)
                                        {
                                            fullName = fullName.Remove(idxPos, "Contacts".Length + 1);
                                        }

                                        fullName = fullName.Replace(strContactsFolderName, "");
                                        string strneWFolderName = fullName.Replace(@"\", "-");
                                        // The look-up runs under ContactsUri with the separator
                                        // on. Only the create toggles it.
                                        bool bContactsFolderExists = Client.FolderExists(mailboxRootInfo.ContactsUri, strneWFolderName, out newFolder);
                                        if (newFolder == null)
                                        {
                                            Client.UseSlashAsFolderSeparator = false;
                                            // A contacts-typed folder is needed so that contact
                                            // items can be written to it.
                                            newFolder = Client.CreateFolder(mailboxRootInfo.ContactsUri, strneWFolderName, ExchangeFolderType.Contacts);
                                            Client.UseSlashAsFolderSeparator = true;
                                        }
                                    }
                                    else
                                    {
                                        // Paths that match no standard folder go under the mailbox
                                        // root. The folder type comes from the item-kind flags,
                                        // and the same fallback-folder rule applies as above.
                                        if (isCalendar == false && isContact == false && isNote == false && isTask == false)
                                        {
                                            // A mail path that matches no standard folder becomes
                                            // one flat folder under RootUri. For example,
                                            // "Clients\Acme" becomes "Clients-Acme".
                                            string strneWFolderName = fullName.Replace(@"\", "-");
                                            try
                                            {
                                                Client.FolderExists(mailboxRootInfo.RootUri, strneWFolderName, out newFolder);
                                                if (newFolder == null)
                                                    newFolder = Client.CreateFolder(mailboxRootInfo.RootUri, strneWFolderName);
                                            }
                                            catch
                                            {
                                                // This fallback finds or creates the same
                                                // strDefaultFolder under RootUri that the flat-root
                                                // mode uses.
                                                Client.FolderExists(mailboxRootInfo.RootUri, strDefaultFolder, out newFolder);
                                                if (newFolder == null)
                                                    newFolder = Client.CreateFolder(mailboxRootInfo.RootUri, strDefaultFolder);
                                            }
                                        }
                                        else
                                        {
                                            // The order is the same as in flat-root mode: contact,
                                            // then calendar, note and task. The first flag that is
                                            // true decides the folder type.
                                            if (isContact)
                                            {
                                                string strneWFolderName = fullName.Replace(@"\", "-");
                                                try
                                                {
                                                    Client.FolderExists(mailboxRootInfo.RootUri, strneWFolderName, out newFolder);
                                                    if (newFolder == null)
                                                    {
                                                        Client.UseSlashAsFolderSeparator = false;
                                                        // The typed create under the root keeps the contacts
                                                        // type even though the folder is not below the
                                                        // mailbox's Contacts folder.
                                                        newFolder = Client.CreateFolder(mailboxRootInfo.RootUri, strneWFolderName, ExchangeFolderType.Contacts);
                                                        Client.UseSlashAsFolderSeparator = true;
                                                    }
                                                }
                                                catch
                                                {
                                                    Client.FolderExists(mailboxRootInfo.RootUri, strDefaultFolder, out newFolder);
                                                    if (newFolder == null)
                                                    {
                                                        Client.UseSlashAsFolderSeparator = false;
                                                        newFolder = Client.CreateFolder(mailboxRootInfo.RootUri, strDefaultFolder, ExchangeFolderType.Contacts);
                                                        Client.UseSlashAsFolderSeparator = true;
                                                    }
                                                }
                                            }
                                            else if (isCalendar)
                                            {
                                                string strneWFolderName = fullName.Replace(@"\", "-");
                                                try
                                                {
                                                    Client.FolderExists(mailboxRootInfo.RootUri, strneWFolderName, out newFolder);
                                                    if (newFolder == null)
                                                    {
                                                        Client.UseSlashAsFolderSeparator = false;
                                                        // Unmatched calendar paths get a calendar-typed
                                                        // folder under the root, not under CalendarUri.
                                                        newFolder = Client.CreateFolder(mailboxRootInfo.RootUri, strneWFolderName, ExchangeFolderType.Calendar);
                                                        Client.UseSlashAsFolderSeparator = true;
                                                    }
                                                }
                                                catch
                                                {
                                                    Client.FolderExists(mailboxRootInfo.RootUri, strDefaultFolder, out newFolder);
                                                    if (newFolder == null)
                                                    {
                                                        Client.UseSlashAsFolderSeparator = false;
                                                        newFolder = Client.CreateFolder(mailboxRootInfo.RootUri, strDefaultFolder, ExchangeFolderType.Calendar);
                                                        Client.UseSlashAsFolderSeparator = true;
                                                    }
                                                }
                                            }
                                            else if (isNote)
                                            {
                                                string strneWFolderName = fullName.Replace(@"\", "-");
                                                try
                                                {
                                                    Client.FolderExists(mailboxRootInfo.RootUri, strneWFolderName, out newFolder);
                                                    if (newFolder == null)
                                                    {
                                                        Client.UseSlashAsFolderSeparator = false;
                                                        // Unmatched note paths get a notes-typed folder
                                                        // directly under RootUri.
                                                        newFolder = Client.CreateFolder(mailboxRootInfo.RootUri, strneWFolderName, ExchangeFolderType.Notes);
                                                        Client.UseSlashAsFolderSeparator = true;
                                                    }
                                                }
                                                catch
                                                {
                                                    Client.FolderExists(mailboxRootInfo.RootUri, strDefaultFolder, out newFolder);
                                                    if (newFolder == null)
                                                    {
                                                        Client.UseSlashAsFolderSeparator = false;
                                                        newFolder = Client.CreateFolder(mailboxRootInfo.RootUri, strDefaultFolder, ExchangeFolderType.Notes);
                                                        Client.UseSlashAsFolderSeparator = true;
                                                    }
                                                }
                                            }
                                            else if (isTask)
                                            {
                                                string strneWFolderName = fullName.Replace(@"\", "-");
                                                try
                                                {
                                                    Client.FolderExists(mailboxRootInfo.RootUri, strneWFolderName, out newFolder);
                                                    if (newFolder == null)
                                                    {
                                                        Client.UseSlashAsFolderSeparator = false;
                                                        // Unmatched task paths get a tasks-typed folder
                                                        // directly under RootUri, with the same
                                                        // strDefaultFolder fallback.
                                                        newFolder = Client.CreateFolder(mailboxRootInfo.RootUri, strneWFolderName, ExchangeFolderType.Tasks);
                                                        Client.UseSlashAsFolderSeparator = true;
                                                    }
                                                }
                                                catch
                                                {
                                                    Client.FolderExists(mailboxRootInfo.RootUri, strDefaultFolder, out newFolder);
                                                    if (newFolder == null)
                                                    {
                                                        Client.UseSlashAsFolderSeparator = false;
                                                        newFolder = Client.CreateFolder(mailboxRootInfo.RootUri, strDefaultFolder, ExchangeFolderType.Tasks);
                                                        Client.UseSlashAsFolderSeparator = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }
                        catch
                        { }
                    }
                    else
                    {
                        // When the folder structure is being recreated but the item kind is none
                        // of the five, the whole path is flattened under the root with no
                        // standard-folder mapping.
                        string strneWFolderName = fullName.Replace(@"\", "-");
                        // This try catches only a failure of the derived name. If the fallback
                        // look-up or create throws too, the outer catch swallows it.
                        try
                        {
                            // The name is used as it is, apart from dashes. The root-name strip
                            // above already ran, but no Top-of strip does on this path.
                            Client.FolderExists(mailboxRootInfo.RootUri, strneWFolderName, out newFolder);
                            if (newFolder == null)
                                newFolder = Client.CreateFolder(mailboxRootInfo.RootUri, strneWFolderName);
                        }
                        catch
                        {
                            Client.FolderExists(mailboxRootInfo.RootUri, strDefaultFolder, out newFolder);
                            if (newFolder == null)
                                newFolder = Client.CreateFolder(mailboxRootInfo.RootUri, strDefaultFolder);
                        }
                    }
                }
                else
                {
                    // When folder creation is turned off, the existing folder named
                    // prefix-dash-path is only looked up, never created. For example, with the
                    // prefix "PST" and the path "Work\Old", the name looked up is "PST-Work-Old".
                    // If no folder matches, newFolder is left as FolderExists returns it.
                    if (isContact)
                    {
                        // The lookup mode only reads. The prefixed, flattened name has to match a
                        // folder that already exists under the typed parent.
                        string strneWFolderName = fullName.Replace(@"\", "-");
                        // The prefix keeps folders from this tool apart from the user's own
                        // folders under the same parent.
                        string ContactFolderName = strFolderNamePrefix + "-" + strneWFolderName;
                        // The separator is off during the look-up, so a name is matched as one
                        // folder rather than split into a path.
                        Client.UseSlashAsFolderSeparator = false;
                        Client.FolderExists(mailboxRootInfo.ContactsUri, ContactFolderName, out newFolder);
                        Client.UseSlashAsFolderSeparator = true;
                    }
                    else if (isCalendar)
                    {
                        string strneWFolderName = fullName.Replace(@"\", "-");
                        // Calendar look-ups go under CalendarUri with the same prefix-dash-name
                        // form.
                        string CalendarFolderName = strFolderNamePrefix + "-" + strneWFolderName;
                        Client.UseSlashAsFolderSeparator = false;
                        Client.FolderExists(mailboxRootInfo.CalendarUri, CalendarFolderName, out newFolder);
                        Client.UseSlashAsFolderSeparator = true;
                    }
                    else if (isNote)
                    {
                        string strneWFolderName = fullName.Replace(@"\", "-");
                        // Notes look-ups search only directly under NotesUri.
                        string NotesFolderName = strFolderNamePrefix + "-" + strneWFolderName;
                        Client.UseSlashAsFolderSeparator = false;
                        Client.FolderExists(mailboxRootInfo.NotesUri, NotesFolderName, out newFolder);
                        Client.UseSlashAsFolderSeparator = true;
                    }
                    else if (isTask)
                    {
                        string strneWFolderName = fullName.Replace(@"\", "-");
                        // Task look-ups search only directly under TasksUri.
                        string TaskFolderName = strFolderNamePrefix + "-" + strneWFolderName;
                        Client.UseSlashAsFolderSeparator = false;
                        Client.FolderExists(mailboxRootInfo.TasksUri, TaskFolderName, out newFolder);
                        Client.UseSlashAsFolderSeparator = true;
                    }
                    else
                    {
                        // Any kind without a typed flag, mail included, is looked up under the
                        // root.
                        string strneWFolderName = fullName.Replace(@"\", "-");
                        string rootFolderName = strFolderNamePrefix + "-" + strneWFolderName;
                        // Unlike the typed look-ups, this one leaves the slash separator on.
                        Client.FolderExists(mailboxRootInfo.RootUri, rootFolderName, out newFolder);
                    }
                }
            }
            catch
            { }

        }
    }
}
