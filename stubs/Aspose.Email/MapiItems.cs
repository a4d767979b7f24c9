// Stand-in for Aspose.Email's MAPI contact, calendar and task items (not served, paid): a contact
// is read from vCard text, a calendar item or task from iCalendar text, and given back as such.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aspose.Email.Calendar;

namespace Aspose.Email.Mapi
{
    public enum BodyContentType
    {
        PlainText,
        Html
    }

    public class MapiContact : IMapiMessageItem
    {
        private readonly string card;

        private MapiContact(string card)
        {
            this.card = card;
            NameInfo = new MapiContactNameInfo();
            ProfessionalInfo = new MapiContactProfessionalInfo();
            PhysicalAddresses = new MapiContactPhysicalAddresses();
            ElectronicAddresses = new MapiContactElectronicAddresses();
            Telephones = new MapiContactTelephones();
            Body = BodyHtml = string.Empty;
            // The first value of each kind counts.
            foreach (ContentLine l in ContentLine.Read(card))
            {
                string[] p = l.Parts;
                string text = l.Text.Trim();
                bool fax = l.Has("FAX");
                if (l.Name == "FN" && NameInfo.DisplayName.Length == 0)
                    NameInfo.DisplayName = text;
                else if (l.Name == "N" && NameInfo.Surname.Length == 0 && NameInfo.GivenName.Length == 0)
                {
                    NameInfo.Surname = p[0];
                    NameInfo.GivenName = p.Length > 1 ? p[1] : string.Empty;
                }
                else if (l.Name == "ORG" && ProfessionalInfo.CompanyName.Length == 0)
                {
                    ProfessionalInfo.CompanyName = p[0];
                    ProfessionalInfo.DepartmentName = p.Length > 1 ? p[1] : string.Empty;
                }
                else if (l.Name == "TITLE" && ProfessionalInfo.Title.Length == 0)
                    ProfessionalInfo.Title = text;
                else if (l.Name == "NOTE" && Body.Length == 0)
                    Body = l.Text;
                else if (l.Name == "EMAIL" && ElectronicAddresses.Email1.EmailAddress.Length == 0)
                    ElectronicAddresses.Email1.EmailAddress = text.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase) ? text.Substring(7) : text;
                else if (l.Name == "TEL")
                {
                    if (text.StartsWith("tel:", StringComparison.OrdinalIgnoreCase))
                        text = text.Substring(4);
                    if (fax && l.Has("WORK") && ElectronicAddresses.BusinessFax.FaxNumber.Length == 0)
                        ElectronicAddresses.BusinessFax.FaxNumber = text;
                    else if (fax && l.Has("HOME") && ElectronicAddresses.HomeFax.FaxNumber.Length == 0)
                        ElectronicAddresses.HomeFax.FaxNumber = text;
                    else if (!fax && l.Has("WORK") && Telephones.BusinessTelephoneNumber.Length == 0)
                        Telephones.BusinessTelephoneNumber = text;
                    else if (!fax && l.Has("HOME") && Telephones.HomeTelephoneNumber.Length == 0)
                        Telephones.HomeTelephoneNumber = text;
                }
                else if (l.Name == "ADR" && l.Has("WORK") && p.Length > 2 && PhysicalAddresses.WorkAddress.Street.Length == 0)
                {
                    MapiContactPhysicalAddress a = PhysicalAddresses.WorkAddress;
                    a.Street = p[2];
                    a.City = p.Length > 3 ? p[3] : string.Empty;
                    a.StateOrProvince = p.Length > 4 ? p[4] : string.Empty;
                    a.Country = p.Length > 6 ? p[6] : string.Empty;
                }
            }
            if (NameInfo.DisplayName.Length == 0)
                NameInfo.DisplayName = (NameInfo.GivenName + " " + NameInfo.Surname).Trim();
        }

        /// <summary>
        /// Every card of a .vcf file (vCard 2.1, 3.0 or 4.0).
        /// </summary>
        public static List<MapiContact> LoadAllFromVCard(string path)
        {
            return FromVCardText(File.ReadAllText(path));
        }

        internal static List<MapiContact> FromVCardText(string text)
        {
            List<MapiContact> contacts = new List<MapiContact>();
            List<string> lines = null;
            foreach (string line in text.Replace("\r\n", "\n").Split('\n'))
            {
                string tag = line.Trim().ToUpperInvariant();
                if (tag == "BEGIN:VCARD")
                    lines = new List<string>();
                if (lines != null)
                    lines.Add(line.TrimEnd('\r'));
                if (tag == "END:VCARD" && lines != null)
                {
                    contacts.Add(new MapiContact(string.Join("\r\n", lines) + "\r\n"));
                    lines = null;
                }
            }
            return contacts;
        }

        public string Subject
        {
            get { return NameInfo.DisplayName; }
        }

        public string MessageClass
        {
            get { return "IPM.Contact"; }
        }

        public BodyContentType BodyType
        {
            get { return BodyHtml.Length > 0 ? BodyContentType.Html : BodyContentType.PlainText; }
        }

        public string Body { get; private set; }
        public string BodyHtml { get; private set; }
        public MapiContactNameInfo NameInfo { get; private set; }
        public MapiContactProfessionalInfo ProfessionalInfo { get; private set; }
        public MapiContactPhysicalAddresses PhysicalAddresses { get; private set; }
        public MapiContactElectronicAddresses ElectronicAddresses { get; private set; }
        public MapiContactTelephones Telephones { get; private set; }

        /// <summary>
        /// The card it was read from, as text/vcard.
        /// </summary>
        public MailMessage ToMailMessage()
        {
            return MapiMessage.ItemMail(Subject, "vcard", card);
        }
    }

    public class MapiContactNameInfo
    {
        public string DisplayName { get; internal set; } = string.Empty;
        public string GivenName { get; internal set; } = string.Empty;
        public string Surname { get; internal set; } = string.Empty;
    }

    public class MapiContactProfessionalInfo
    {
        public string CompanyName { get; internal set; } = string.Empty;
        public string DepartmentName { get; internal set; } = string.Empty;
        public string Title { get; internal set; } = string.Empty;
    }

    public class MapiContactPhysicalAddresses
    {
        public MapiContactPhysicalAddress WorkAddress { get; } = new MapiContactPhysicalAddress();
    }

    public class MapiContactPhysicalAddress
    {
        public string Street { get; internal set; } = string.Empty;
        public string City { get; internal set; } = string.Empty;
        public string StateOrProvince { get; internal set; } = string.Empty;
        public string Country { get; internal set; } = string.Empty;
    }

    public class MapiContactElectronicAddresses
    {
        public MapiContactElectronicAddress Email1 { get; } = new MapiContactElectronicAddress();
        public MapiContactElectronicAddress BusinessFax { get; } = new MapiContactElectronicAddress();
        public MapiContactElectronicAddress HomeFax { get; } = new MapiContactElectronicAddress();
    }

    public class MapiContactElectronicAddress
    {
        public string EmailAddress { get; internal set; } = string.Empty;
        public string FaxNumber { get; internal set; } = string.Empty;
    }

    public class MapiContactTelephones
    {
        public string BusinessTelephoneNumber { get; internal set; } = string.Empty;
        public string HomeTelephoneNumber { get; internal set; } = string.Empty;
    }

    public class MapiCalendarTimeZone
    {
        public MapiCalendarTimeZone(TimeZoneInfo zone)
        {
            Zone = zone;
        }

        internal TimeZoneInfo Zone { get; private set; }
    }

    public class MapiCalendarAttendees
    {
        public MapiRecipientCollection AppointmentRecipients { get; set; }

        public bool ResponseRequested { get; set; }
    }

    public class MapiCalendar : IMapiMessageItem
    {
        private readonly CalendarData data;
        private MapiCalendarTimeZone startZone, endZone;

        internal MapiCalendar(CalendarData data)
        {
            this.data = data;
            MapiRecipientCollection recipients = new MapiRecipientCollection();
            foreach (string a in data.Attendees)
                recipients.Add(a, a, MapiRecipientType.MAPI_TO);
            Attendees = new MapiCalendarAttendees { AppointmentRecipients = recipients, ResponseRequested = data.Rsvp };
        }

        public string Subject
        {
            get { return data.Summary; }
        }

        public string MessageClass
        {
            get { return "IPM.Appointment"; }
        }

        public DateTime StartDate
        {
            get { return data.Start; }
        }

        public DateTime EndDate
        {
            get { return data.End; }
        }

        /// <summary>
        /// The zone the start time is written in.
        /// </summary>
        public MapiCalendarTimeZone StartDateTimeZone
        {
            get { return startZone; }
            set { startZone = value; data.StartZone = value == null ? null : value.Zone; }
        }

        public MapiCalendarTimeZone EndDateTimeZone
        {
            get { return endZone; }
            set { endZone = value; data.EndZone = value == null ? null : value.Zone; }
        }

        public MapiCalendarAttendees Attendees { get; set; }

        /// <summary>
        /// PR_CREATION_TIME (a FILETIME) becomes the item's creation time.
        /// </summary>
        public void SetProperty(MapiProperty property)
        {
            // Only PR_CREATION_TIME with exactly 8 bytes of data has any effect here, and any
            // other property is dropped without error; in Aspose.Email, SetProperty stores
            // whatever property it is given.
            if (property.Tag == MapiPropertyTag.PR_CREATION_TIME && property.Data != null && property.Data.Length == 8)
                data.Created = DateTime.FromFileTimeUtc(BitConverter.ToInt64(property.Data, 0));
        }

        public MailMessage ToMailMessage()
        {
            if (Attendees != null && Attendees.AppointmentRecipients != null)
            {
                data.Attendees = Attendees.AppointmentRecipients.Select(r => r.EmailAddress).ToList();
                data.Rsvp = Attendees.ResponseRequested;
            }
            return MapiMessage.ItemMail(Subject, "calendar", data.ToText(null));
        }
    }

    public class MapiTask : IMapiMessageItem
    {
        private readonly CalendarData data;

        internal MapiTask(CalendarData data)
        {
            this.data = data;
            data.Kind = "VTODO";
        }

        public string Subject
        {
            get { return data.Summary; }
        }

        public string MessageClass
        {
            get { return "IPM.Task"; }
        }

        public DateTime StartDate
        {
            get { return data.Start; }
        }

        public DateTime DueDate
        {
            get { return data.End; }
        }

        public MailMessage ToMailMessage()
        {
            return MapiMessage.ItemMail(Subject, "calendar", data.ToText(null));
        }
    }
}
