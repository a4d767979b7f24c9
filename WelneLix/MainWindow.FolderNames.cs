using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace WelneLix
{
    public partial class MainWindow : Form
    {
        // Characters no folder or file name may hold, besides control characters.
        private static readonly char[] InvalidNameChars = { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };

        /// <summary>
        /// Replaces every invalid character with '_', except those listed in strKeep.
        /// </summary>
        private static string ReplaceInvalidNameChars(string strName, string strKeep)
        {
            StringBuilder sbName = new StringBuilder(strName.Length);
            foreach (char c in strName)
            {
                if (strKeep.IndexOf(c) == -1 && (char.IsControl(c) || Array.IndexOf(InvalidNameChars, c) != -1))
                    sbName.Append('_');
                else
                    sbName.Append(c);
            }
            return sbName.ToString();
        }

        /// <summary>
        /// Decodes a name kept in IMAP's encoded form ("&amp;AOk-t&amp;AOk-" gives "été") and repairs
        /// the decoded text; any other name comes back unchanged.
        /// </summary>
        private string DecodeFolderName(string strName)
        {
            // Only a closed run ("&...-") is encoded text; "R&D" is a plain name.
            if (!Regex.IsMatch(strName, "&[A-Za-z0-9+,]*-"))
                return strName;
            string strDecoded = Decode(strName);
            FixEncodedText(ref strDecoded);
            return strDecoded;
        }

        /// <summary>
        /// Gives the original name of a folder kept on disk under its IMAP-encoded name, or "" when
        /// the name has no other form. The ref name is left as it is.
        /// </summary>
        private string GetOriginalFolderName(ref string name)
        {
            string strOriginal = string.Empty;
            try
            {
                string strDecoded = DecodeFolderName(name);
                if (strDecoded != name)
                    strOriginal = strDecoded;
            }
            catch
            {
            }
            return strOriginal;
        }

        /// <summary>
        /// Makes a PST folder path valid in place; the "\" separators, a trailing one too, stay.
        /// </summary>
        private void ValidateFolderNames(ref string name)
        {
            try
            {
                name = ReplaceInvalidNameChars(name, "\\");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Makes one folder (or file) name valid on disk: invalid characters become '_', trailing
        /// dots and spaces go.
        /// </summary>
        private void CorrectingFolderName(ref string name)
        {
            try
            {
                name = ReplaceInvalidNameChars(name, "").TrimEnd('.', ' ');
            }
            catch
            {
            }
        }

        /// <summary>
        /// Makes an Exchange folder path valid in place: keeps the "\" separators (and "/", the
        /// client's own separator) and drops a leading "\".
        /// </summary>
        private void CleanFolderName(ref string name)
        {
            try
            {
                name = ReplaceInvalidNameChars(name, "\\/").TrimStart('\\');
            }
            catch
            {
            }
        }

        /// <summary>
        /// Cleans one IMAP folder name: an encoded name is decoded and repaired, the folder
        /// delimiter inside the name becomes '_', control characters and outer spaces go.
        /// </summary>
        private void CleanIndvFullFolderPath(ref string name)
        {
            try
            {
                name = DecodeFolderName(name);
                if (!string.IsNullOrEmpty(MainFolderDelimiter))
                    name = name.Replace(MainFolderDelimiter, "_");
                DeleteControlChars(ref name);
                name = name.Trim();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removes control characters; tabs and line breaks become spaces so words stay apart.
        /// </summary>
        private void DeleteControlChars(ref string text)
        {
            try
            {
                StringBuilder sbText = new StringBuilder(text.Length);
                foreach (char c in text)
                {
                    if (c == '\t' || c == '\r' || c == '\n')
                        sbText.Append(' ');
                    else if (!char.IsControl(c))
                        sbText.Append(c);
                }
                text = sbText.ToString();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Replaces the given special-folder names with the program's own names for those folders
        /// (the folder-name settings), in lower case as the callers compare them, keeping a leading
        /// "\". A name the settings lack keeps its value, or its English default when empty.
        /// </summary>
        private void GetSplFolderNames(ref string deletedItems, ref string inbox, ref string outbox, ref string drafts, ref string sentItems, ref string calendar, ref string contacts)
        {
            deletedItems = GetSplFolderName(deletedItems, strDeletedItemsFolderName, "deleted items");
            inbox = GetSplFolderName(inbox, strInbox, "inbox");
            outbox = GetSplFolderName(outbox, strOutboxFolderName, "outbox");
            drafts = GetSplFolderName(drafts, strDraftsFolderName, "drafts");
            sentItems = GetSplFolderName(sentItems, strSentItemsFolderName, "sent items");
            calendar = GetSplFolderName(calendar, strCalendarFolderName, "calendar");
            contacts = GetSplFolderName(contacts, strContactsFolderName, "contacts");
        }

        private static string GetSplFolderName(string strCurrent, string strSetting, string strDefault)
        {
            string strPrefix = (strCurrent != null && strCurrent.StartsWith("\\")) ? "\\" : "";
            if (strSetting != null && strSetting.Trim().Length > 0)
                return strPrefix + strSetting.Trim().ToLower();
            if (strCurrent != null && strCurrent.Trim(' ', '\\').Length > 0)
                return strCurrent;
            return strPrefix + strDefault;
        }

        /// <summary>
        /// Root of the drive or share that holds path: "D:\Out\x" gives "D:\",
        /// "\\server\share\x" gives "\\server\share\", "\home\x" gives "\".
        /// </summary>
        private string ChangeToRootOfDrive(string path)
        {
            if (path.Length >= 2 && path[1] == ':')
                return path.Substring(0, 2) + "\\";
            if (path.StartsWith("\\\\"))
            {
                int iPos = path.IndexOf('\\', 2);
                if (iPos != -1)
                    iPos = path.IndexOf('\\', iPos + 1);
                return (iPos == -1) ? path + "\\" : path.Substring(0, iPos + 1);
            }
            return path.StartsWith("\\") || path.StartsWith("/") ? path.Substring(0, 1) : path;
        }
    }
}
