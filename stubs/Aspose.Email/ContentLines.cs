// Part of the Aspose.Email stand-in (not served, paid): reader of vCard / iCalendar content
// lines ("NAME;PARAM=V:value"), shared by the contact and calendar stand-ins.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Aspose.Email
{
    internal sealed class ContentLine
    {
        public string Name;
        public List<string> Params = new List<string>();
        public string Value;

        /// <summary>
        /// Unfolds the text (folded lines, quoted-printable soft breaks) and splits each line.
        /// </summary>
        public static List<ContentLine> Read(string text)
        {
            List<string> logical = new List<string>();
            foreach (string raw in text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n'))
            {
                int last = logical.Count - 1;
                if (last >= 0 && (raw.StartsWith(" ") || raw.StartsWith("\t")))
                    logical[last] += raw.Substring(1);
                else if (last >= 0 && logical[last].EndsWith("=") && Head(logical[last]).ToUpperInvariant().Contains("QUOTED-PRINTABLE"))
                    logical[last] = logical[last].Substring(0, logical[last].Length - 1) + raw;
                else if (raw.Trim().Length > 0)
                    logical.Add(raw);
            }
            List<ContentLine> lines = new List<ContentLine>();
            foreach (string l in logical)
            {
                string head = Head(l);
                string[] parts = head.Split(';');
                ContentLine line = new ContentLine();
                line.Name = parts[0].Substring(parts[0].LastIndexOf('.') + 1).Trim().ToUpperInvariant();
                line.Params.AddRange(parts.Skip(1));
                line.Value = head.Length < l.Length ? l.Substring(head.Length + 1) : string.Empty;
                if (head.ToUpperInvariant().Contains("QUOTED-PRINTABLE"))
                    line.Value = DecodeQp(line.Value, line.Param("CHARSET"));
                lines.Add(line);
            }
            return lines;
        }

        // The part before the first colon that is not inside quotes.
        private static string Head(string line)
        {
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                if (line[i] == '"')
                    quoted = !quoted;
                else if (line[i] == ':' && !quoted)
                    return line.Substring(0, i);
            }
            return line;
        }

        private static string DecodeQp(string value, string charset)
        {
            List<byte> bytes = new List<byte>();
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '=' && i + 2 < value.Length && Uri.IsHexDigit(value[i + 1]) && Uri.IsHexDigit(value[i + 2]))
                {
                    bytes.Add(Convert.ToByte(value.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else
                    bytes.Add((byte)value[i]);
            }
            Encoding encoding = Encoding.UTF8;
            try
            {
                if (charset != null)
                    encoding = Encoding.GetEncoding(charset);
            }
            catch
            {
            }
            return encoding.GetString(bytes.ToArray());
        }

        public string Param(string key)
        {
            foreach (string p in Params)
            {
                int eq = p.IndexOf('=');
                if (eq > 0 && string.Equals(p.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return p.Substring(eq + 1).Trim('"');
            }
            return null;
        }

        /// <summary>
        /// True when the line carries the type, as "WORK" (vCard 2.1) or "TYPE=work,fax".
        /// </summary>
        public bool Has(string type)
        {
            foreach (string p in Params)
            {
                int eq = p.IndexOf('=');
                string types = eq < 0 ? p : (p.Substring(0, eq).Trim().ToUpperInvariant() == "TYPE" ? p.Substring(eq + 1) : string.Empty);
                if (types.Trim('"').Split(',').Any(t => string.Equals(t.Trim(), type, StringComparison.OrdinalIgnoreCase)))
                    return true;
            }
            return false;
        }

        public string Text
        {
            get { return Unescape(Value); }
        }

        /// <summary>
        /// The components of a structured value (N, ADR, ORG), split at unescaped semicolons.
        /// </summary>
        public string[] Parts
        {
            get
            {
                List<string> parts = new List<string>();
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < Value.Length; i++)
                {
                    if (Value[i] == '\\' && i + 1 < Value.Length)
                        sb.Append(Value[i]).Append(Value[++i]);
                    else if (Value[i] == ';')
                    {
                        parts.Add(Unescape(sb.ToString()));
                        sb.Clear();
                    }
                    else
                        sb.Append(Value[i]);
                }
                parts.Add(Unescape(sb.ToString()));
                return parts.ToArray();
            }
        }

        public static string Unescape(string value)
        {
            return Regex.Replace(value, @"\\([nN,;:\\])", m => m.Groups[1].Value.ToLowerInvariant() == "n" ? "\n" : m.Groups[1].Value);
        }

        public static string Escape(string value)
        {
            return value.Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n");
        }

        /// <summary>
        /// "2021-03-04 09:15:30", "20210304T091530Z" or "20210304": a UTC time ends in Z, any
        /// other is the wall time as written (Unspecified).
        /// </summary>
        public static DateTime? ParseTime(string value)
        {
            Match m = Regex.Match(value ?? string.Empty, @"^\s*(\d{4})-?(\d{1,2})-?(\d{1,2})(?:[ T](\d{1,2}):?(\d{2})(?::?(\d{2}))?)?(Z)?");
            if (!m.Success)
                return null;
            Func<int, int> n = g => m.Groups[g].Success ? int.Parse(m.Groups[g].Value) : 0;
            try
            {
                return new DateTime(n(1), n(2), n(3), n(4), n(5), n(6), m.Groups[7].Success ? DateTimeKind.Utc : DateTimeKind.Unspecified);
            }
            catch (ArgumentException)
            {
                return null;
            }
        }
    }
}
