// Stand-in for Aspose.Email's calendar types (not served, paid): Appointment reads the event text
// that MainWindow.CreateCalendarVcfFile writes (or an iCalendar file) and gives it on as text/calendar.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MimeKit;

namespace Aspose.Email.Calendar
{
    public enum AppointmentStatus
    {
        Confirmed
    }

    public class Appointment
    {
        private Appointment(CalendarData data)
        {
            Data = data;
            Attendees = new MailAddressCollection();
            foreach (string a in data.Attendees)
                Attendees.Add(new MailAddress(a, string.Empty));
        }

        internal CalendarData Data { get; private set; }

        public MailAddressCollection Attendees { get; set; }

        public AppointmentStatus Status { get; set; }

        /// <summary>
        /// Reads an iCalendar file, or the event text of CreateCalendarVcfFile: one property per
        /// line ("UNTIL:", "DTEND", "ORGANIZER:", "UID:", "X-LOCATION:"; a bare "DTSTART" takes
        /// the date and time lines below it). There UNTIL carries the start (the reader's
        /// dtStartDate) and DTSTART is only the fallback; DTEND is the end.
        /// </summary>
        public static Appointment Load(string path)
        {
            string text = File.ReadAllText(path);
            if (text.IndexOf("BEGIN:VEVENT", StringComparison.OrdinalIgnoreCase) >= 0)
                return new Appointment(CalendarData.Parse(text));
            string[] keys = { "X-LOCATION", "DESCRIPTION", "ORGANIZER", "ATTENDEE", "LOCATION", "DTSTART", "SUMMARY", "UNTIL", "DTEND", "UID" };
            string[] lines = text.Replace("\r\n", "\n").Split('\n');
            CalendarData data = new CalendarData();
            DateTime? start = null, until = null, end = null;
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                string key = keys.FirstOrDefault(k => line.StartsWith(k, StringComparison.OrdinalIgnoreCase));
                if (key == null)
                    continue;
                string value = line.Substring(key.Length);
                if (value.StartsWith(";"))
                    value = value.Substring(value.IndexOf(':') + 1);
                else if (value.StartsWith(":"))
                    value = value.Substring(1);
                if (value.Length == 0 && (key == "DTSTART" || key == "UNTIL" || key == "DTEND"))
                {
                    while (i + 1 < lines.Length && Regex.IsMatch(lines[i + 1].Trim(), "^[0-9T:Z -]+$"))
                        value += lines[++i].Trim();
                }
                switch (key)
                {
                    case "DTSTART": start = ContentLine.ParseTime(value); break;
                    case "UNTIL": until = ContentLine.ParseTime(value); break;
                    case "DTEND": end = ContentLine.ParseTime(value); break;
                    case "X-LOCATION":
                    case "LOCATION": data.Location = value; break;
                    case "SUMMARY": data.Summary = value; break;
                    case "DESCRIPTION": data.Description = value; break;
                    case "ORGANIZER": data.Organizer = CalendarData.Mailto(value); break;
                    case "ATTENDEE": data.Attendees.Add(CalendarData.Mailto(value)); break;
                    case "UID": data.Uid = value; break;
                }
            }
            data.Start = until ?? start ?? DateTime.Today;
            data.End = end ?? data.Start;
            return new Appointment(data);
        }

        /// <summary>
        /// The event as a meeting request (text/calendar, METHOD:REQUEST) with the current
        /// attendees and status.
        /// </summary>
        public AlternateView RequestApointment()
        {
            Data.Attendees = Attendees.Select(a => a.Address).ToList();
            Data.Status = Status.ToString().ToUpperInvariant();
            return new AlternateView(Data.ToText("REQUEST"), "calendar", "REQUEST");
        }
    }

    /// <summary>
    /// One VEVENT or VTODO; times are local wall times (in StartZone / EndZone when set).
    /// </summary>
    internal sealed class CalendarData
    {
        public string Kind = "VEVENT";
        public string Uid, Organizer, Status;
        public string Summary = string.Empty, Location = string.Empty, Description = string.Empty;
        public DateTime Start, End;
        public TimeZoneInfo StartZone, EndZone;
        public DateTime? Created;
        public List<string> Attendees = new List<string>();
        public bool Rsvp = true;

        /// <summary>
        /// The first VEVENT or VTODO of an iCalendar text (sub-components such as VALARM skipped).
        /// </summary>
        public static CalendarData Parse(string text)
        {
            CalendarData d = null;
            int depth = 0;
            foreach (ContentLine l in ContentLine.Read(text))
            {
                string v = l.Value.Trim().ToUpperInvariant();
                if (d == null)
                {
                    if (l.Name == "BEGIN" && (v == "VEVENT" || v == "VTODO"))
                        d = new CalendarData { Kind = v };
                    continue;
                }
                if (l.Name == "BEGIN")
                    depth++;
                else if (l.Name == "END" && depth == 0)
                    break;
                else if (l.Name == "END")
                    depth--;
                if (depth > 0)
                    continue;
                switch (l.Name)
                {
                    case "DTSTART": d.Start = Time(l); break;
                    case "DTEND":
                    case "DUE": d.End = Time(l); break;
                    case "CREATED": d.Created = Time(l); break;
                    case "SUMMARY": d.Summary = l.Text; break;
                    case "LOCATION": d.Location = l.Text; break;
                    case "DESCRIPTION": d.Description = l.Text; break;
                    case "UID": d.Uid = l.Text; break;
                    case "STATUS": d.Status = l.Text; break;
                    case "ORGANIZER": d.Organizer = Mailto(l.Value); break;
                    case "ATTENDEE":
                        d.Attendees.Add(Mailto(l.Value));
                        d.Rsvp = !string.Equals(l.Param("RSVP"), "FALSE", StringComparison.OrdinalIgnoreCase);
                        break;
                }
            }
            if (d == null)
                throw new FormatException("No VEVENT or VTODO in the calendar text.");
            return d;
        }

        // A UTC time becomes local; a TZID time is moved from its zone to the local one.
        private static DateTime Time(ContentLine l)
        {
            DateTime t = ContentLine.ParseTime(l.Value) ?? DateTime.MinValue;
            if (t.Kind == DateTimeKind.Utc)
                return t.ToLocalTime();
            try
            {
                if (l.Param("TZID") != null)
                    return TimeZoneInfo.ConvertTime(t, TimeZoneInfo.FindSystemTimeZoneById(l.Param("TZID")), TimeZoneInfo.Local);
            }
            catch
            {
            }
            return t;
        }

        public static string Mailto(string value)
        {
            value = value.Trim();
            return value.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase) ? value.Substring(7) : value;
        }

        // "Name <a@b>" gives a@b; text that holds no address stays as it is.
        private static string Address(string value)
        {
            MailboxAddress a;
            return MailboxAddress.TryParse(value, out a) && a.Address.Contains("@") ? a.Address : value;
        }

        private static string Utc(DateTime t, TimeZoneInfo zone)
        {
            if (zone != null && t.Kind != DateTimeKind.Utc)
                t = TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(t, DateTimeKind.Unspecified), zone);
            return t.ToUniversalTime().ToString("yyyyMMdd'T'HHmmss'Z'");
        }

        public string ToText(string method)
        {
            StringBuilder sb = new StringBuilder();
            Action<string> add = s => sb.Append(s).Append("\r\n");
            add("BEGIN:VCALENDAR");
            add("VERSION:2.0");
            add("PRODID:-//WelneLix//Calendar stand-in//EN");
            if (method != null)
                add("METHOD:" + method);
            add("BEGIN:" + Kind);
            Uid = Uid ?? Guid.NewGuid().ToString();
            add("UID:" + ContentLine.Escape(Uid));
            add("DTSTAMP:" + Utc(DateTime.Now, null));
            if (Created != null)
                add("CREATED:" + Utc(Created.Value, null));
            if (Start != DateTime.MinValue)
                add("DTSTART:" + Utc(Start, StartZone));
            if (End != DateTime.MinValue)
                add((Kind == "VTODO" ? "DUE:" : "DTEND:") + Utc(End, EndZone ?? StartZone));
            if (Summary.Length > 0)
                add("SUMMARY:" + ContentLine.Escape(Summary));
            if (Location.Length > 0)
                add("LOCATION:" + ContentLine.Escape(Location));
            if (Description.Length > 0)
                add("DESCRIPTION:" + ContentLine.Escape(Description));
            if (!string.IsNullOrEmpty(Organizer))
                add("ORGANIZER:mailto:" + Address(Organizer));
            foreach (string a in Attendees)
                add("ATTENDEE;RSVP=" + (Rsvp ? "TRUE" : "FALSE") + ":mailto:" + Address(a));
            if (!string.IsNullOrEmpty(Status))
                add("STATUS:" + Status);
            add("END:" + Kind);
            add("END:VCALENDAR");
            return sb.ToString();
        }
    }
}
