using System;
using System.IO;
using Aspose.Email;
using Aspose.Email.Mapi;

namespace WelneLix
{
    public partial class MainWindow : System.Windows.Forms.Form
    {
        /// <summary>
        /// Consumes the reader from its current position up to the next BEGIN:VALARM line and
        /// returns one calendar item for the event collected so far. Each call picks up where the
        /// previous one stopped, so callers loop until blEOF is true. When the stream runs out, the
        /// reader is closed, blEOF is set and null is returned. iTotalItemsFound is raised once per
        /// BEGIN:VALARM line reached.
        /// </summary>
        public Aspose.Email.Mapi.MapiCalendar CreateCalendarVcfFile(StreamReader fpRead,
            int iItemNo, ref int iTotalItemsFound, ref bool blEOF)
        {
            // Stays null unless the item is built from the generated calendar file. Every path
            // that ends without reaching BEGIN:VALARM resets it to null before returning.
            Aspose.Email.Mapi.MapiCalendar oMapiCalendar = null;
            string sLine = String.Empty;

            try
            {
                if (fpRead != null)
                {
                    // Set once a line is stored into sUID by the index 4 entry of the property
                    // table. While it is true, every later property line that matches no table
                    // name is appended to sUID as a continuation. Any line containing one of the
                    // table names clears it again.
                    bool blAppendToUid = false;
                    // Becomes true at the first BEGIN:VCAL line and is never cleared in this
                    // method. Until then no property line is parsed, so lines before the first
                    // calendar header are ignored.
                    bool blInCalendar = false;
                    // True from a BEGIN:VEVENT line until an END:VCAL or BEGIN:VALARM line. While
                    // it is true, only the SEQUENCE and DTSTAMP lines are parsed for the repeat
                    // span, and the header property table is skipped.
                    bool blInEvent = false;
                    // Replaced by the index 1 date line. dtEndDate is replaced by the index 2 date
                    // line. Both keep today's date if their lines are absent, and they are not
                    // reset by BEGIN:VCAL, so a later event can reuse an earlier event's values.
                    DateTime dtStartDate = DateTime.Today;
                    DateTime dtEndDate = DateTime.Today;
                    string sStartDate = String.Empty;
                    string sEndDate = String.Empty;
                    string sStampDate = String.Empty;
                    string sStartTimeZone = String.Empty;
                    string sLocation = String.Empty;
                    string sOrganizer = String.Empty;
                    string sUID = String.Empty;
                    string sUrl = String.Empty;
                    string sComment = String.Empty;
                    string sFrequency = String.Empty;
                    string sCategories = String.Empty;
                    string sPriority = String.Empty;
                    string sDescription = String.Empty;
                    string sSummary = String.Empty;
                    string sEmailAlertType = String.Empty;
                    string sAlertTime = String.Empty;
                    string sProgramID = String.Empty;
                    string sByDay = String.Empty;
                    string sRecurrenceEnd = String.Empty;
                    string sCalendarText = String.Empty;
                    // Set only by BEGIN:VALARM, which also returns, so within one call it stays
                    // false while properties are parsed.
                    bool blAlarmReached = false;
                    string sReminderType = String.Empty;
                    int iStartYear = 0;
                    int iEndYear = 0;
                    // Years read from the SEQUENCE line (iRecurrenceEndStartYear) and the DTSTAMP
                    // line (iRecurrenceEndDayStartYear) inside an event block. They give the
                    // repeat span when the DTSTAMP year is not 4500.
                    int iRecurrenceEndStartYear = 0;
                    int iRecurrenceEndDayStartYear = 0;
                    System.Collections.ArrayList alAttendees = new System.Collections.ArrayList();

                    // Creation time parts taken from the index 0 date line. They start at -1 and
                    // are reset to 0 by each BEGIN:VCAL. With either value the DateTime built from
                    // them throws, so the creation time is only written when a date line was
                    // actually parsed.
                    int iYear = -1;
                    int iMonth = -1;
                    int iDay = -1;
                    int iHour = -1;
                    int iMinute = -1;
                    int iSecond = -1;

                    // One pass reads exactly one line. Each section below has its own try/catch,
                    // so a malformed line only stops the section it broke and never ends the loop.
                    while ((sLine = fpRead.ReadLine()) != null)
                    {
                        try
                        {
                            // The stop flag is checked once per line. Breaking here falls through
                            // to closing the reader and returning null with blEOF set, the same as
                            // end of file.
                            if (blStopRequested) break;

                            string sTestLine = String.Empty;

                            // At most the first 10 characters are kept for the header comparisons
                            // below. Shorter lines, including empty ones, are taken whole, so
                            // Substring never runs past the end.
                            if (sLine.Length < 10)
                                sTestLine = sLine.Substring(0, sLine.Length);
                            else
                                sTestLine = sLine.Substring(0, 10);

                            try
                            {
                                // A calendar header starts a new event. Everything gathered for
                                // the previous event is cleared, including the attendee list, so
                                // values never carry over between events except dtStartDate,
                                // dtEndDate and sUrl.
                                if (String.Equals(sTestLine, "BEGIN:VCAL", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    blAppendToUid = false;
                                    blInEvent = false;
                                    blInCalendar = true;
                                    blAlarmReached = false;

                                    sProgramID =
                                    sLocation =
                                    sStartTimeZone =
                                    sComment =
                                    sUID =
                                    sOrganizer =
                                    sStampDate =
                                    sEndDate = String.Empty;

                                    sByDay =
                                    sSummary =
                                    sDescription =
                                    sFrequency =
                                    sAlertTime =
                                    sEmailAlertType = String.Empty;

                                    sPriority =
                                    sCategories =
                                    sReminderType =
                                    sRecurrenceEnd = String.Empty;

                                    iRecurrenceEndDayStartYear =
                                    iRecurrenceEndStartYear =
                                    iEndYear =
                                    iStartYear = 0;

                                    iSecond =
                                    iMinute =
                                    iHour =
                                    iMonth =
                                    iDay =
                                    iYear = 0;

                                    alAttendees.Clear();

                                    // The header line itself can also carry RELATED-TO, ATTACH and
                                    // AALARM values, so it is searched in full rather than by its
                                    // 10-character prefix.
                                    sTestLine = sLine;

                                    int iResultPos = 0;

                                    iResultPos = sTestLine.IndexOf("RELATED-TO;RELTYPE=PARENT:", 0);

                                    if (iResultPos != -1)
                                    {
                                        // The fixed offsets used with Remove assume the label
                                        // layout of the legacy file. If the line is shorter than
                                        // the offset, Remove throws and the whole header scan is
                                        // abandoned by the catch below. The values already reset
                                        // above stay reset.
                                        sTestLine = sTestLine.Remove(0, iResultPos + 10);

                                        iResultPos = sTestLine.IndexOf(";", 0);

                                        if (iResultPos != -1)
                                        {
                                            // Substring takes the text up to the semicolon minus
                                            // one character. A semicolon at position 0 gives a
                                            // length of -1, which throws, and sProgramID stays
                                            // empty.
                                            sTestLine = sTestLine.Substring(0, iResultPos - 1);
                                            // Replace swaps each quote for a NUL character rather
                                            // than deleting it, so the value keeps its length. Any
                                            // NUL characters are then copied into the generated
                                            // file unchanged.
                                            sTestLine = sTestLine.Replace('"', '\0');

                                            sProgramID = sTestLine;
                                        }
                                    }

                                    sTestLine = sLine;

                                    iResultPos = sTestLine.IndexOf("ATTACH:", 0);

                                    if (iResultPos != -1)
                                    {
                                        // The value runs up to the next double quote. When no
                                        // quote follows, the value is not stored at all.
                                        sTestLine = sTestLine.Remove(0, iResultPos + 12);

                                        iResultPos = sTestLine.IndexOf("\"", 0);

                                        if (iResultPos != -1)
                                        {
                                            sTestLine = sTestLine.Substring(0, iResultPos);
                                            sTestLine = sTestLine.Replace('"', '\0');

                                            sEmailAlertType = sTestLine;
                                        }
                                    }

                                    sTestLine = sLine;

                                    iResultPos = sTestLine.IndexOf("AALARM:", 0);

                                    if (iResultPos != -1)
                                    {
                                        sTestLine = sTestLine.Remove(0, iResultPos + 8);

                                        iResultPos = sTestLine.IndexOf("\"", 0);

                                        if (iResultPos != -1)
                                        {
                                            sTestLine = sTestLine.Substring(0, iResultPos);
                                            sTestLine = sTestLine.Replace('"', '\0');

                                            sAlertTime = sTestLine;
                                        }
                                    }
                                }
                            }
                            catch { }

                            try
                            {
                                // Ending a calendar block stops event-value scanning. Values
                                // already collected stay set until the next BEGIN:VCAL or
                                // BEGIN:VALARM line.
                                if (String.Equals(sTestLine, "END:VCAL", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    blInEvent = false;
                                }
                            }
                            catch { }

                            try
                            {
                                // The 16-character prefix is compared below. Once
                                // blInEvent is set, the comparison no longer matters, and
                                // every following line is searched for the event labels.
                                if (sLine.Length < 16)
                                    sTestLine = sLine.Substring(0, sLine.Length);
                                else
                                    sTestLine = sLine.Substring(0, 16);

                                // Each label search below starts again from the untouched sLine.
                                // One line can therefore fill several values, and a label that
                                // appears later in the block overwrites the earlier value.
                                if (String.Equals(sTestLine, "BEGIN:VEVENT", StringComparison.CurrentCultureIgnoreCase)
                                    || blInEvent)
                                {
                                    blInEvent = true;

                                    sTestLine = sLine;

                                    int iResultPos = 0;

                                    // These labels feed the repeat logic at BEGIN:VALARM. The
                                    // TRANSP value drives sFrequency, RRULE drives sByDay,
                                    // LOCATION drives sCategories and CLASS drives sPriority, and
                                    // each is compared there against fixed strings.
                                    iResultPos = sTestLine.IndexOf("TRANSP:", 0);

                                    if (iResultPos != -1)
                                    {
                                        sTestLine = sTestLine.Remove(0, iResultPos + 18);

                                        iResultPos = sTestLine.IndexOf("\"", 0);

                                        if (iResultPos != -1)
                                        {
                                            sTestLine = sTestLine.Substring(0, iResultPos);
                                            sTestLine = sTestLine.Replace('"', '\0');

                                            sFrequency = sTestLine;
                                        }
                                    }

                                    sTestLine = sLine;

                                    iResultPos = sTestLine.IndexOf("DESCRIPTION:", 0);

                                    if (iResultPos != -1)
                                    {
                                        sTestLine = sTestLine.Remove(0, iResultPos + 9);

                                        iResultPos = sTestLine.IndexOf("\"", 0);

                                        if (iResultPos != -1)
                                        {
                                            sTestLine = sTestLine.Substring(0, iResultPos);
                                            sTestLine = sTestLine.Replace('"', '\0');

                                            sDescription = sTestLine;
                                        }
                                    }

                                    sTestLine = sLine;

                                    iResultPos = sTestLine.IndexOf("SUMMARY:", 0);

                                    if (iResultPos != -1)
                                    {
                                        sTestLine = sTestLine.Remove(0, iResultPos + 10);

                                        iResultPos = sTestLine.IndexOf("\"", 0);

                                        if (iResultPos != -1)
                                        {
                                            sTestLine = sTestLine.Substring(0, iResultPos);
                                            sTestLine = sTestLine.Replace('"', '\0');

                                            sSummary = sTestLine;
                                        }
                                    }

                                    sTestLine = sLine;

                                    iResultPos = sTestLine.IndexOf("RRULE:", 0);

                                    if (iResultPos != -1)
                                    {
                                        sTestLine = sTestLine.Remove(0, iResultPos + 15);

                                        iResultPos = sTestLine.IndexOf("\"", 0);

                                        if (iResultPos != -1)
                                        {
                                            sTestLine = sTestLine.Substring(0, iResultPos);
                                            sTestLine = sTestLine.Replace('"', '\0');

                                            sByDay = sTestLine;
                                        }
                                    }

                                    sTestLine = sLine;

                                    iResultPos = sTestLine.IndexOf("LOCATION:", 0);

                                    if (iResultPos != -1)
                                    {
                                        sTestLine = sTestLine.Remove(0, iResultPos + 12);

                                        iResultPos = sTestLine.IndexOf("\"", 0);

                                        if (iResultPos != -1)
                                        {
                                            sTestLine = sTestLine.Substring(0, iResultPos);
                                            sTestLine = sTestLine.Replace('"', '\0');

                                            sCategories = sTestLine;
                                        }
                                    }

                                    sTestLine = sLine;

                                    iResultPos = sTestLine.IndexOf("CLASS:", 0);

                                    if (iResultPos != -1)
                                    {
                                        sTestLine = sTestLine.Remove(0, iResultPos + 13);

                                        iResultPos = sTestLine.IndexOf("\"", 0);

                                        if (iResultPos != -1)
                                        {
                                            sTestLine = sTestLine.Substring(0, iResultPos);
                                            sTestLine = sTestLine.Replace('"', '\0');

                                            sPriority = sTestLine;
                                        }
                                    }
                                }
                            }
                            catch { }

                            try
                            {
                                // The whole line must equal BEGIN:VALARM (ignoring case), not just
                                // a prefix. This line is the point at which the collected event is
                                // turned into a calendar file and returned.
                                if (String.Equals(sLine, "BEGIN:VALARM", StringComparison.CurrentCultureIgnoreCase))
                                {
                                    // Both flags are cleared so that the next call starts outside
                                    // any event block. The header flag blInCalendar is local,
                                    // however, and starts false again on the next call.
                                    blAppendToUid = false;
                                    blInEvent = false;

                                    blAlarmReached = true;

                                    // The calendar text is built line by line, with nobrk between
                                    // entries. Entries are only added when their value is
                                    // non-empty, so the file holds just the properties that were
                                    // found.
                                    sCalendarText = "DTSTART";
                                    sCalendarText += nobrk;
                                    sCalendarText += "19000101";
                                    sCalendarText += nobrk;
                                    sCalendarText += "T";
                                    sCalendarText += nobrk;

                                    if (sEndDate.Length > 0)
                                    {
                                        sCalendarText += "UNTIL:";
                                        sCalendarText += sEndDate;
                                        sCalendarText += nobrk;
                                    }

                                    // DTEND is only written when a date was read from the index 2
                                    // line into sStampDate.
                                    if (sStampDate.Length > 0)
                                    {
                                        // When a repeat value exists, the end is moved onto the
                                        // start's day. The date part comes from dtStartDate and
                                        // the time part from dtEndDate. Both are formatted with
                                        // the current culture, and it is assumed that the first
                                        // space separates date from time. Example: start "3/4/2021
                                        // 9:00:00 AM" and end "3/9/2021 10:30:00 AM" give
                                        // "3/4/2021 10:30:00 AM".
                                        if (sFrequency.Length > 0)
                                        {
                                            string sStartDayText = String.Empty;
                                            string sEndTimeText = String.Empty;

                                            sStartDayText = dtStartDate.ToString();

                                            int iSpacePos = sStartDayText.IndexOf(" ", 0);

                                            if (iSpacePos != -1)
                                                sStartDayText = sStartDayText.Substring(0, iSpacePos);

                                            sEndTimeText = dtEndDate.ToString();

                                            iSpacePos = sEndTimeText.IndexOf(" ", 0);

                                            if (iSpacePos != -1)
                                                sEndTimeText = sEndTimeText.Substring(iSpacePos, sEndTimeText.Length - iSpacePos);

                                            string sMovedEndText = sStartDayText + sEndTimeText;

                                            // Convert.ToDateTime parses with the current culture,
                                            // the same culture that produced the text, so the
                                            // round trip depends on the date format not changing
                                            // in between. A parse failure abandons the whole item
                                            // and returns null, because the outer catch resets the
                                            // result and returns.
                                            dtEndDate = Convert.ToDateTime(sMovedEndText);

                                            string sEndDatePart = "";
                                            string sStampTimePart = "";

                                            // The same idea is applied to the text values. The
                                            // date part of sEndDate up to its first 'T' is joined
                                            // to the part of sStampDate from its first 'T' onward.
                                            // If sEndDate has no 'T', the date part is empty and
                                            // only the time part remains. Example:
                                            // "20210304T090000" and "20210309T103000" give
                                            // "20210304T103000".
                                            int iGoodPos = sEndDate.IndexOf("T", 0);

                                            if (iGoodPos != -1)
                                            {
                                                sEndDatePart = sEndDate.Substring(0, iGoodPos);
                                            }

                                            sStampTimePart = sStampDate;

                                            iGoodPos = sStampTimePart.IndexOf("T", 0);

                                            if (iGoodPos != -1)
                                            {
                                                sStampTimePart = sStampTimePart.Remove(0, iGoodPos);
                                            }

                                            sStampDate = sEndDatePart + sStampTimePart;
                                        }

                                        sCalendarText += "DTEND";
                                        sCalendarText += sStampDate;
                                        sCalendarText += nobrk;
                                    }

                                    if (sOrganizer.Length > 0)
                                    {
                                        sCalendarText += "ORGANIZER:";
                                        sCalendarText += sOrganizer;
                                        sCalendarText += nobrk;
                                    }

                                    if (sUID.Length > 0)
                                    {
                                        sCalendarText += "UID:";
                                        sCalendarText += sUID;
                                        sCalendarText += nobrk;
                                    }

                                    if (sLocation.Length > 0)
                                    {
                                        sCalendarText += "X-LOCATION:";
                                        sCalendarText += sLocation;
                                        sCalendarText += nobrk;
                                    }

                                    if (sUrl.Length > 0)
                                    {
                                        sCalendarText += "URL";
                                        sCalendarText += sUrl;
                                        sCalendarText += nobrk;
                                    }

                                    if (sProgramID.Length > 0)
                                    {
                                        sCalendarText += "RELATED-TO:";
                                        sCalendarText += sProgramID;
                                        sCalendarText += nobrk;
                                    }

                                    if (sEmailAlertType.Length > 0)
                                    {
                                        sCalendarText += "X-ALERT-TYPE:";

                                        // Only "1.0", "2.0" and "3.0" are mapped. Any other value
                                        // still writes the X-ALERT-TYPE label, with nothing after
                                        // it.
                                        if (sEmailAlertType == "1.0")
                                        {
                                            sCalendarText += "AUDIO";
                                        }
                                        else if (sEmailAlertType == "3.0")
                                        {
                                            sCalendarText += "DISPLAY";
                                        }
                                        else if (sEmailAlertType == "2.0")
                                        {
                                            sCalendarText += "EMAIL";
                                        }

                                        sCalendarText += nobrk;
                                    }

                                    if (sAlertTime.Length > 0)
                                    {
                                        sCalendarText += "X-ALARM";
                                        sCalendarText += nobrk;
                                    }

                                    // sAlarmValue collects the same pieces as the calendar text,
                                    // but it is not written anywhere in this method.
                                    if (sFrequency.Length > 0)
                                    {
                                        string sAlarmValue = String.Empty;

                                        sCalendarText += "VERSION";

                                        // Each recognised value appends a fixed token, and
                                        // unrecognised values append nothing. The appended strings
                                        // are written byte for byte and must not be altered.
                                        if (sFrequency == "2.0")
                                        {
                                            sCalendarText += "M";

                                            sAlarmValue += "M";
                                        }
                                        else if (sFrequency == "1.0")
                                        {
                                            sCalendarText += "Qd";

                                            sAlarmValue += "Qd";
                                        }
                                        else if (sFrequency == "1MO")
                                        {
                                            sCalendarText += "SO";

                                            sAlarmValue += "SO";
                                        }
                                        else if (sFrequency == "1SA")
                                        {
                                            sCalendarText += "UA";

                                            sAlarmValue += "UA";
                                        }

                                        // The sByDay checks are separate ifs rather than else-ifs.
                                        // Their compared values are all distinct, so at most one
                                        // token is added after the shared prefix.
                                        if (sByDay.Length > 0)
                                        {
                                            sCalendarText += "UhZZ";

                                            sAlarmValue += "UhZZ";

                                            if (sByDay == "2.0")
                                            {
                                                sCalendarText += "TVRU";

                                                sAlarmValue += "TVRU";
                                            }

                                            if (sByDay == "1.0")
                                            {
                                                sCalendarText += "TVRUVQ==";

                                                sAlarmValue += "TVRUVQ==";
                                            }

                                            if (sByDay == "1SA")
                                            {
                                                sCalendarText += "VVRD";

                                                sAlarmValue += "VVRD";
                                            }

                                            if (sByDay == "4")
                                            {
                                                sCalendarText += "R01UPQ==";

                                                sAlarmValue += "R01UPQ==";
                                            }

                                            if (sByDay == "5")
                                            {
                                                sCalendarText += "WlVMUFN0";

                                                sAlarmValue += "WlVMUFN0";
                                            }

                                            if (sByDay == "6")
                                            {
                                                sCalendarText += "QWxhc2thIA==";

                                                sAlarmValue += "QWxhc2thIA==";
                                            }

                                            if (sByDay == "7")
                                            {
                                                sCalendarText += "SGF3YWlpIA==";

                                                sAlarmValue += "SGF3YWlpIA==";
                                            }
                                        }

                                        int iTimeDifference = 0;

                                        // The repeat span is counted in whole years. DTSTAMP year
                                        // 4500 acts as a marker meaning the span comes from the
                                        // DTSTART/DTEND years instead of the SEQUENCE/DTSTAMP
                                        // years. For monthly ("1MO") the years are turned into
                                        // months. Example: years 2020 and 2023 give 3, then 36,
                                        // appended as "0000036". A span of zero or less appends
                                        // nothing.
                                        if (sFrequency == "1MO" || sFrequency == "1SA")
                                        {
                                            string sTimeDifference = String.Empty;

                                            if (iRecurrenceEndDayStartYear == 4500)
                                                iTimeDifference = iEndYear - iStartYear;
                                            else
                                                iTimeDifference = iRecurrenceEndDayStartYear - iRecurrenceEndStartYear;

                                            if (iTimeDifference > 0)
                                            {
                                                if (sFrequency == "1MO")
                                                {
                                                    iTimeDifference = iTimeDifference * 12;
                                                }

                                                sTimeDifference = iTimeDifference.ToString();

                                                sCalendarText += "00000";
                                                sCalendarText += sTimeDifference;

                                                sAlarmValue += "00000";
                                                sAlarmValue += sTimeDifference;
                                            }
                                        }

                                        // For "1MO" the LOCATION value selects one of the same
                                        // tokens used for sByDay. For "1SA" the LOCATION and CLASS
                                        // values are appended verbatim, each after "10011".
                                        if (sFrequency == "1MO")
                                        {
                                            if (sCategories.Length > 0)
                                            {
                                                sCalendarText += "UhZZ";
                                                sAlarmValue += "UhZZ";

                                                if (sCategories == "2.0")
                                                {
                                                    sCalendarText += "TVRU";
                                                    sAlarmValue += "TVRU";
                                                }

                                                if (sCategories == "1.0")
                                                {
                                                    sCalendarText += "TVRUVQ==";
                                                    sAlarmValue += "TVRUVQ==";
                                                }

                                                if (sCategories == "1SA")
                                                {
                                                    sCalendarText += "VVRD";
                                                    sAlarmValue += "VVRD";
                                                }

                                                if (sCategories == "4")
                                                {
                                                    sCalendarText += "R01UPQ==";
                                                    sAlarmValue += "R01UPQ==";
                                                }

                                                if (sCategories == "5")
                                                {
                                                    sCalendarText += "WlVMUFN0";
                                                    sAlarmValue += "WlVMUFN0";
                                                }

                                                if (sCategories == "6")
                                                {
                                                    sCalendarText += "QWxhc2thIA==";
                                                    sAlarmValue += "QWxhc2thIA==";
                                                }

                                                if (sCategories == "7")
                                                {
                                                    sCalendarText += "SGF3YWlpIA==";
                                                    sAlarmValue += "SGF3YWlpIA==";
                                                }
                                            }
                                        }
                                        else if (sFrequency == "1SA")
                                        {
                                            if (sCategories.Length > 0)
                                            {
                                                sCalendarText += "10011";
                                                sCalendarText += sCategories;

                                                sAlarmValue += "10011";
                                                sAlarmValue += sCategories;
                                            }

                                            if (sPriority.Length > 0)
                                            {
                                                sCalendarText += "10011";
                                                sCalendarText += sPriority;

                                                sAlarmValue += "10011";
                                                sAlarmValue += sPriority;
                                            }
                                        }

                                        sCalendarText += nobrk;
                                    }

                                    sCalendarText += "Vk";
                                    sCalendarText += nobrk;

                                    sCalendarText += "VE";
                                    sCalendarText += nobrk;

                                    // The calendar file always has the same name in the temp
                                    // folder and is rewritten for every event. Two migrations
                                    // sharing one temp folder would overwrite each other's file
                                    // between the write and the load.
                                    string sNewPath = m_sTempFolderPath + "OSY2Si44Z2tD" + ".ics";

                                    // Any earlier copy is deleted first. If the write then fails,
                                    // a stale file can never be loaded in its place.
                                    if (File.Exists(sNewPath))
                                        File.Delete(sNewPath);

                                    try
                                    {
                                        // UTF8.GetBytes writes no byte order mark. The file is
                                        // exactly the built text, so non-ASCII names from the
                                        // source survive.
                                        File.WriteAllBytes(sNewPath, System.Text.Encoding.UTF8.GetBytes(sCalendarText));

                                        if (File.Exists(sNewPath))
                                        {
                                            Aspose.Email.Calendar.Appointment oAppointment = Aspose.Email.Calendar.Appointment.Load(sNewPath);

                                            try
                                            {
                                                Aspose.Email.MailAddressCollection mailAddressCollection = new Aspose.Email.MailAddressCollection();

                                                try
                                                {
                                                    // The attendee strings are added in file order. A
                                                    // string that MailAddressCollection rejects ends the
                                                    // loop, and attendees are then not set, because the
                                                    // catch sits outside the loop.
                                                    for (int aiNo = 0; aiNo < alAttendees.Count; aiNo++)
                                                    {
                                                        mailAddressCollection.Add(alAttendees[aiNo].ToString());
                                                    }
                                                    // Attendees are only assigned when at least one was
                                                    // found, so an event without attendees keeps
                                                    // whatever the loaded appointment already had.
                                                    if (alAttendees.Count > 0)
                                                        oAppointment.Attendees = mailAddressCollection;
                                                }
                                                catch { }
                                            }
                                            catch { }

                                            Aspose.Email.MailMessage oMessage = new Aspose.Email.MailMessage();

                                            try
                                            {
                                                // The appointment is marked confirmed and wrapped as
                                                // a request view in a MailMessage. It is then
                                                // converted through MapiMessage to reach a
                                                // MapiCalendar. The cast throws if the converted
                                                // item is not a calendar, and the catch then returns
                                                // null.
                                                oAppointment.Status = Aspose.Email.Calendar.AppointmentStatus.Confirmed;
                                                oMessage.AddAlternateView(oAppointment.RequestApointment());

                                                MapiMessage oMessageMapi = MapiMessage.FromMailMessage(oMessage, MapiConversionOptions.UnicodeFormat);

                                                oMapiCalendar = (Aspose.Email.Mapi.MapiCalendar)oMessageMapi.ToMapiMessageItem();

                                                TimeZoneInfo tzi = TimeZoneInfo.Local;

                                                // The machine's local zone is looked up again by its
                                                // id to get a fresh TimeZoneInfo. When the id is
                                                // empty, Eastern Standard Time is used, and in that
                                                // case only the start zone is set.
                                                if (tzi.Id.Length > 0)
                                                {
                                                    TimeZoneInfo tziFound = TimeZoneInfo.FindSystemTimeZoneById(tzi.Id);
                                                    Aspose.Email.Mapi.MapiCalendarTimeZone mapiTimeZoneFound = new Aspose.Email.Mapi.MapiCalendarTimeZone(tziFound);
                                                    oMapiCalendar.StartDateTimeZone =
                                                    oMapiCalendar.EndDateTimeZone = mapiTimeZoneFound;
                                                }
                                                else
                                                {
                                                    TimeZoneInfo tziFound = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");
                                                    Aspose.Email.Mapi.MapiCalendarTimeZone mapiTimeZoneFound = new Aspose.Email.Mapi.MapiCalendarTimeZone(tziFound);
                                                    oMapiCalendar.StartDateTimeZone = mapiTimeZoneFound;
                                                }

                                                try
                                                {
                                                    // The creation time comes from the parts of the
                                                    // index 0 date line. If that line was missing or
                                                    // invalid, the parts are 0 or -1, the DateTime
                                                    // constructor throws, and the item keeps its default
                                                    // creation time.
                                                    Aspose.Email.Mapi.MapiProperty oCreateDate =
                                                        new Aspose.Email.Mapi.MapiProperty(Aspose.Email.Mapi.MapiPropertyTag.PR_CREATION_TIME,
                                                    GetDateTimeBytes(new DateTime(iYear, iMonth, iDay, iHour, iMinute, iSecond)));
                                                    oMapiCalendar.SetProperty(oCreateDate);
                                                }
                                                catch { }

                                                try
                                                {
                                                    // Attendees are read back from the loaded
                                                    // appointment, not from alAttendees. Each one's text
                                                    // is used as both display name and address, all as
                                                    // To recipients. No response is requested, so the
                                                    // migrated item sends nothing to them.
                                                    if (oAppointment != null && oAppointment.Attendees != null && oAppointment.Attendees.Count > 0)
                                                    {
                                                        Aspose.Email.Mapi.MapiRecipientCollection recipientCollection = new MapiRecipientCollection();

                                                        for (int attendeeNo = 0; attendeeNo < oAppointment.Attendees.Count; attendeeNo++)
                                                        {
                                                            recipientCollection.Add(oAppointment.Attendees[attendeeNo].ToString(),
                                                                oAppointment.Attendees[attendeeNo].ToString(), MapiRecipientType.MAPI_TO);
                                                        }

                                                        MapiCalendarAttendees oCalendarAttendees = new MapiCalendarAttendees();
                                                        oCalendarAttendees.AppointmentRecipients = recipientCollection;
                                                        oCalendarAttendees.ResponseRequested = false;

                                                        oMapiCalendar.Attendees = oCalendarAttendees;
                                                    }
                                                }
                                                catch { }
                                            }
                                            catch
                                            {
                                                oMapiCalendar = null;
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    // The count is raised whenever BEGIN:VALARM is reached, even
                                    // when building the item failed and null is returned. Callers
                                    // therefore cannot read the count as the number of items
                                    // created.
                                    iTotalItemsFound += 1;

                                    return oMapiCalendar;
                                }
                            }
                            catch { }

                            // Property lines are only parsed after a calendar header and outside
                            // an event block. The table pairs a line prefix with a bare name: the
                            // first column must start the line, while the second only has to
                            // appear anywhere in it.
                            if (blInCalendar && !blAlarmReached && !blInEvent)
                            {
                                string[][] sPropertyTable = {
                                    new string[] {"DTSTART:", "DTSTART"},
                                    new string[]
                                    {
                                        "SEQUENCE:", "SEQUENCE"
                                    },
                                    new string[]
                                    {
                                        "DTSTAMP:", "DTSTAMP"
                                    },
                                    new string[]
                                    {
                                        "TZID=America/New_York:", "TZID"
                                    },
                                    new string[]
                                    {
                                        "DTEND:", "DTEND"
                                    },
                                    new string[]
                                    {
                                        "ATTENDEE;", "ATTENDEE"
                                    },
                                    new string[]
                                    {
                                        "COMMENT:", "COMMENT"
                                    },
                                    new string[]
                                    {
                                        "ORGANIZER;CN=", "ORGANIZER"
                                    },
                                    new string[]
                                    {
                                        "X-WR-CALNAME:", "X-WR-CALNAME"
                                    }
                                };

                                // This count must match the number of rows in the table above. If
                                // a row is added without raising it, the new row is silently never
                                // checked.
                                int iPropertyRowCount = 9;

                                // Any line containing one of the table names ends the continuation
                                // started by the index 4 entry. Only lines containing none of them
                                // are appended to sUID.
                                for (int iRowNo = 0; iRowNo < iPropertyRowCount; iRowNo++)
                                {
                                    try
                                    {
                                        string sName = sPropertyTable[iRowNo][1];

                                        if (sLine.IndexOf(sName, 0) != -1)
                                        {
                                            blAppendToUid = false;
                                            break;
                                        }
                                    }
                                    catch { }
                                }

                                for (int iRowNo = 0; iRowNo < iPropertyRowCount; iRowNo++)
                                {
                                    try
                                    {
                                        string sPrefix = sPropertyTable[iRowNo][0];
                                        string sName = sPropertyTable[iRowNo][1];

                                        // The first row whose prefix starts the line wins. The
                                        // prefix, the name and the colon and semicolon markers are
                                        // stripped, and what is left is the value. While
                                        // blAppendToUid is set, every line reaching this point is
                                        // treated as a continuation of sUID.
                                        if (sLine.IndexOf(sPrefix, 0) == 0 || blAppendToUid)
                                        {
                                            sLine = sLine.Replace(sPrefix, "");
                                            sLine = sLine.Replace(sName, "");
                                            sLine = sLine.Replace(colon, "");
                                            sLine = sLine.Replace(semicolon, "");

                                            if (blAppendToUid)
                                            {
                                                sUID += sLine;
                                                break;
                                            }

                                            // The switch cases are keyed by row position, not by
                                            // the row's name. Reordering the table changes which
                                            // field each line fills; for example, the index 3 row
                                            // stores into sOrganizer and the index 8 row adds an
                                            // attendee.
                                            switch (iRowNo)
                                            {
                                                case 3:
                                                    sOrganizer = sLine;
                                                    break;
                                                case 4:
                                                    blAppendToUid = true;
                                                    sUID = sLine;
                                                    break;
                                                case 5:
                                                    sUrl = sLine;
                                                    break;
                                                case 6:
                                                    sComment = sLine;
                                                    break;
                                                case 7:
                                                    sLocation = sLine;
                                                    break;
                                                case 8:
                                                    alAttendees.Add(sLine);
                                                    break;
                                                case 0:
                                                case 1:
                                                case 2:
                                                    {
                                                        string sValueLine = sLine;

                                                        string sYear = String.Empty;
                                                        string sMonth = String.Empty;
                                                        string sDay = String.Empty;
                                                        string sHour = String.Empty;
                                                        string sMinute = String.Empty;
                                                        string sSeconds = String.Empty;

                                                        string sDateLine = sValueLine;

                                                        // The date text is expected as year-month-day, a
                                                        // space, then hour:minute:seconds. A year longer
                                                        // than four characters keeps its last four, and
                                                        // seconds keep only their first two. Example:
                                                        // "2021-03-04 09:15:30.000" gives 2021, 3, 4, 9, 15,
                                                        // 30, with sTestDate "20210304".
                                                        int iGoodPos = sDateLine.IndexOf("-", 0);

                                                        if (iGoodPos != -1)
                                                        {
                                                            sYear = sDateLine.Substring(0, iGoodPos);

                                                            if (sYear.Length > 4)
                                                                sYear = sYear.Substring(sYear.Length - 4, 4);

                                                            sDateLine = sDateLine.Remove(0, iGoodPos + 1);
                                                        }

                                                        iGoodPos = sDateLine.IndexOf("-", 0);

                                                        if (iGoodPos != -1)
                                                        {
                                                            sMonth = sDateLine.Substring(0, iGoodPos);
                                                            sDateLine = sDateLine.Remove(0, iGoodPos + 1);
                                                        }

                                                        iGoodPos = sDateLine.IndexOf(" ", 0);

                                                        if (iGoodPos != -1)
                                                        {
                                                            sDay = sDateLine.Substring(0, iGoodPos);
                                                            sDateLine = sDateLine.Remove(0, iGoodPos + 1);
                                                        }

                                                        iGoodPos = sDateLine.IndexOf(":", 0);

                                                        if (iGoodPos != -1)
                                                        {
                                                            sHour = sDateLine.Substring(0, iGoodPos);
                                                            sDateLine = sDateLine.Remove(0, iGoodPos + 1);
                                                        }

                                                        iGoodPos = sDateLine.IndexOf(":", 0);

                                                        if (iGoodPos != -1)
                                                        {
                                                            sMinute = sDateLine.Substring(0, iGoodPos);
                                                            sDateLine = sDateLine.Remove(0, iGoodPos + 1);

                                                            sSeconds = sDateLine;

                                                            if (sSeconds.Length > 2)
                                                                sSeconds = sSeconds.Substring(0, 2);
                                                        }
                                                        else
                                                            sMinute = sDateLine;

                                                        // Missing parts become "0" so that Convert.ToInt32
                                                        // succeeds. A month or day of 0 still makes the
                                                        // DateTime constructor throw, and the whole line is
                                                        // then ignored.
                                                        if (sYear.Length <= 0)
                                                            sYear = "0";

                                                        if (sMonth.Length <= 0)
                                                            sMonth = "0";

                                                        if (sDay.Length <= 0)
                                                            sDay = "0";

                                                        if (sHour.Length <= 0)
                                                            sHour = "0";

                                                        if (sMinute.Length <= 0)
                                                            sMinute = "0";

                                                        if (sSeconds.Length <= 0)
                                                            sSeconds = "0";

                                                        int iFullYear = Convert.ToInt32(sYear);

                                                        int iFullMonth = Convert.ToInt32(sMonth);

                                                        int iFullDay = Convert.ToInt32(sDay);

                                                        int iFullHour = Convert.ToInt32(sHour);

                                                        int iFullMinute = Convert.ToInt32(sMinute);

                                                        int iFullSeconds = Convert.ToInt32(sSeconds);

                                                        DateTime dtTemp = new DateTime(iFullYear, iFullMonth, iFullDay, iFullHour, iFullMinute, iFullSeconds);

                                                        string sTestDate = dtTemp.ToString("yyyyMMdd");

                                                        string sTempVal = sValueLine;

                                                        sTempVal = sTempVal.Replace("BEGIN", "");

                                                        sTempVal = sTempVal.Replace("VCAL", "");

                                                        // Only the stored text keeps the original line.
                                                        // Semicolons are replaced by the semicolon marker so
                                                        // the text can be written into the calendar file.
                                                        sTempVal = sTempVal.Replace(";", semicolon);

                                                        if (iRowNo == 0)
                                                        {
                                                            sTempVal += nobrk;

                                                            sStartDate = sTempVal;
                                                            sStartTimeZone = sTestDate;

                                                            iYear = iFullYear;
                                                            iMonth = iFullMonth;
                                                            iDay = iFullDay;
                                                            iHour = iFullHour;
                                                            iMinute = iFullMinute;
                                                            iSecond = iFullSeconds;
                                                        }
                                                        else if (iRowNo == 1)
                                                        {
                                                            dtStartDate = dtTemp;
                                                            iStartYear = iFullYear;

                                                            // When an AALARM value was seen, only the part
                                                            // before the first semicolon is kept. Otherwise "0"
                                                            // is appended to the full text. A line with no
                                                            // semicolon leaves sEndDate unchanged in the first
                                                            // case.
                                                            if (sAlertTime.Length > 0)
                                                            {
                                                                int iSemicolonPos = sValueLine.IndexOf(";", 0);

                                                                if (iSemicolonPos != -1)
                                                                {
                                                                    sValueLine = sValueLine.Substring(0, iSemicolonPos);

                                                                    sTempVal = sValueLine;

                                                                    sTempVal = sTempVal.Replace("BEGIN", "");

                                                                    sEndDate = sTempVal;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                sTempVal += "0";

                                                                sEndDate = sTempVal;
                                                            }
                                                        }
                                                        else if (iRowNo == 2)
                                                        {
                                                            dtEndDate = dtTemp;
                                                            iEndYear = iFullYear;

                                                            if (sAlertTime.Length > 0)
                                                            {
                                                                int iSemicolonPos = sValueLine.IndexOf(";", 0);

                                                                if (iSemicolonPos != -1)
                                                                {
                                                                    sValueLine = sValueLine.Substring(0, iSemicolonPos);

                                                                    sTempVal = sValueLine;

                                                                    sTempVal = sTempVal.Replace("BEGIN", "");

                                                                    sStampDate = sTempVal;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                sTempVal += "0";

                                                                sStampDate = sTempVal;
                                                            }
                                                        }
                                                        break;
                                                    }
                                            }

                                            break;
                                        }
                                    }
                                    catch { }
                                }
                            }

                            else if (blInEvent)
                            {
                                // Inside an event block, only the SEQUENCE and DTSTAMP lines are
                                // read, and only for their year. Their stored texts are not used
                                // by the calendar file above.
                                string[][] sEventTable = {
                                    new string[] {"SEQUENCE:", "SEQUENCE"},
                                    new string[] {"DTSTAMP:", "DTSTAMP"}
                                };

                                for (int iRowNo = 0; iRowNo < 2; iRowNo++)
                                {
                                    try
                                    {
                                        string sPrefix = sEventTable[iRowNo][0];
                                        string sName = sEventTable[iRowNo][1];

                                        if (sLine.IndexOf(sPrefix, 0) == 0)
                                        {
                                            sLine = sLine.Replace(sPrefix, "");
                                            sLine = sLine.Replace(sName, "");
                                            sLine = sLine.Replace(colon, "");
                                            sLine = sLine.Replace(semicolon, "");

                                            switch (iRowNo)
                                            {
                                                case 0:
                                                case 1:
                                                    {
                                                        string sValueLine = sLine;

                                                        string sYear = String.Empty;
                                                        string sMonth = String.Empty;
                                                        string sDay = String.Empty;
                                                        string sHour = String.Empty;
                                                        string sMinute = String.Empty;
                                                        string sSeconds = String.Empty;

                                                        string sDateLine = sValueLine;

                                                        int iGoodPos = sDateLine.IndexOf("-", 0);

                                                        if (iGoodPos != -1)
                                                        {
                                                            sYear = sDateLine.Substring(0, iGoodPos);

                                                            sDateLine = sDateLine.Remove(0, iGoodPos + 1);
                                                        }

                                                        iGoodPos = sDateLine.IndexOf("-", 0);

                                                        if (iGoodPos != -1)
                                                        {
                                                            sMonth = sDateLine.Substring(0, iGoodPos);

                                                            sDateLine = sDateLine.Remove(0, iGoodPos + 1);
                                                        }

                                                        iGoodPos = sDateLine.IndexOf(" ", 0);

                                                        if (iGoodPos != -1)
                                                        {
                                                            sDay = sDateLine.Substring(0, iGoodPos);

                                                            sDateLine = sDateLine.Remove(0, iGoodPos + 1);
                                                        }

                                                        iGoodPos = sDateLine.IndexOf(":", 0);

                                                        if (iGoodPos != -1)
                                                        {
                                                            sHour = sDateLine.Substring(0, iGoodPos);

                                                            sDateLine = sDateLine.Remove(0, iGoodPos + 1);
                                                        }

                                                        iGoodPos = sDateLine.IndexOf(":", 0);

                                                        if (iGoodPos != -1)
                                                        {
                                                            sMinute = sDateLine.Substring(0, iGoodPos);

                                                            sDateLine = sDateLine.Remove(0, iGoodPos + 1);

                                                            sSeconds = sDateLine;
                                                        }

                                                        string sTempVal = sValueLine;

                                                        sTempVal = sTempVal.Replace("BEGIN", "");
                                                        sTempVal = sTempVal.Replace("VCAL", "");
                                                        sTempVal = sTempVal.Replace(";", semicolon);

                                                        if (iRowNo == 0)
                                                        {
                                                            // An empty or non-numeric year makes Convert.ToInt32
                                                            // throw. The line is then skipped and the year keeps
                                                            // its earlier value.
                                                            iRecurrenceEndStartYear = Convert.ToInt32(sYear);

                                                            sTempVal += "0";

                                                            sRecurrenceEnd = sTempVal;
                                                        }
                                                        else if (iRowNo == 1)
                                                        {
                                                            iRecurrenceEndDayStartYear = Convert.ToInt32(sYear);

                                                            sTempVal += "0";

                                                            sReminderType = sTempVal;
                                                        }
                                                        break;
                                                    }
                                            }
                                            break;
                                        }
                                    }
                                    catch { }
                                }
                            }
                        }
                        catch { }
                    }

                    // The reader is closed here, so it cannot be read again after end of file or a
                    // stop. Each call that reaches this point reports blEOF and returns null.
                    fpRead.Close();
                }

                // This runs after the loop ends for any reason, so a null reader also reports end
                // of file at once.
                blEOF = true;

                oMapiCalendar = null;
            }
            catch { blEOF = true; oMapiCalendar = null; }

            return oMapiCalendar;
        }
    }
}
