// Part of the stand-ins for services that can't be had here (Exchange, Gmail): their local store
// of folders of .eml files, and the escaping of folder names into file names.
using System;
using System.IO;
using System.Text;

namespace WelneLix.Stubs
{
    internal static class LocalStore
    {
        /// <summary>
        /// The folder an environment variable names, else one under the temp folder.
        /// </summary>
        public static string Root(string variable, string defaultName)
        {
            string root = Environment.GetEnvironmentVariable(variable);
            return string.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), defaultName) : root;
        }

        /// <summary>
        /// A name as one file name: '%', separators and characters no file system takes become %XX.
        /// </summary>
        public static string Escape(string name)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in name)
            {
                if (c < 32 || "%/\\:*?\"<>|".IndexOf(c) >= 0)
                    sb.Append('%').Append(((int)c).ToString("X2"));
                else
                    sb.Append(c);
            }
            return name == "." || name == ".." ? sb.Replace(".", "%2E").ToString() : sb.ToString();
        }

        public static string Unescape(string fileName)
        {
            return Uri.UnescapeDataString(fileName);
        }
    }
}
