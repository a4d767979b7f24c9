/*
 * Decides whether a mail message, calendar item or task passes the filters chosen on the form,
 * reading the check boxes, text boxes and date pickers at the time of each call. Each filter
 * method counts the checks it applies in wheretoapply and the checks that passed in
 * atfilteringpoint. An item passes when no check is enabled or when every enabled check passed, so
 * the filters combine with AND. Each check sits in its own try block with an empty catch, so a
 * failure inside a check counts as a miss rather than an exception. Dates are compared by calendar
 * day only, with the From day included and the To day excluded. The file also appends lines to an
 * error log, and wraps a file's bytes in a JSON envelope while moving it.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Text;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;

namespace WelneLix
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Apply date filter for appointments and tasks where appointment falls fully within
        /// date range
        /// </summary>
        /// <param name="task">Mapi task</param>
        /// <returns>boolean</returns>
        private bool ApplyDateFilterTask(MapiTask task)
        {
            // StartDate and DueDate are read outside the try blocks, so an exception from the task
            // object reaches the caller instead of being counted as a miss.
            DateTime taskstartdate = task.StartDate;
            DateTime taskenddate = task.DueDate;

            // With the date box ticked, both blocks below run, so wheretoapply ends at 2 and the
            // task needs both its start day and its due day in range.
            int wheretoapply = 0;
            int atfilteringpoint = 0;
            try
            {
                if (chkDateFilter.Checked == true)
                {
                    wheretoapply++;
                    DateTime fromdate = dtpFromDate.Value;
                    DateTime todate = dtpToDate.Value;

                    // Building a new DateTime from Year, Month and Day drops the time of day, so
                    // 10:30 on 5 March compares equal to a From value of 5 March at any hour.
                    DateTime filterfrom = new DateTime(fromdate.Year, fromdate.Month, fromdate.Day);
                    DateTime taskfrom = new DateTime(taskstartdate.Year, taskstartdate.Month, taskstartdate.Day);

                    int dayComparison = DateTime.Compare(taskfrom, filterfrom);
                    // The day range is From inclusive and To exclusive: with From 5 March and To
                    // 10 March, start days 5 to 9 pass and 10 March fails the second compare.
                    if (dayComparison >= 0)
                    {
                        DateTime filterto = new DateTime(todate.Year, todate.Month, todate.Day);
                        dayComparison = DateTime.Compare(taskfrom, filterto);
                        if (dayComparison < 0)
                        {
                            atfilteringpoint++;
                        }
                    }
                }
            }
            catch
            {
            }

            // This block repeats the date test on the due day. wheretoapply is increased before
            // the test, so if anything inside throws, the check still counts as enabled and the
            // task fails.
            try
            {
                if (chkDateFilter.Checked == true)
                {
                    wheretoapply++;
                    DateTime fromdate = dtpFromDate.Value;
                    DateTime todate = dtpToDate.Value;

                    DateTime filterfrom = new DateTime(fromdate.Year, fromdate.Month, fromdate.Day);
                    DateTime taskto = new DateTime(taskenddate.Year, taskenddate.Month, taskenddate.Day);
                    int dayComparison = DateTime.Compare(taskto, filterfrom);

                    if (dayComparison >= 0)
                    {
                        DateTime filterto = new DateTime(todate.Year, todate.Month, todate.Day);
                        dayComparison = DateTime.Compare(taskto, filterto);
                        if (dayComparison < 0)
                        {
                            atfilteringpoint++;
                        }
                    }
                }
            }
            catch
            {
            }
            // Returns true when the date box is unticked; otherwise true only if the counts match.
            // Example: start 6 March, due 10 March and a range of 5 to 10 March give
            // atfilteringpoint 1 against wheretoapply 2, so the result is false.
            if (wheretoapply == 0)
                return true;

            if (atfilteringpoint > 0)
            {
                if (wheretoapply == atfilteringpoint)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Runs the same test as ApplyDateFilterTask but on the calendar item's StartDate and
        /// EndDate. With the date box ticked, the item passes only if both its start day and its
        /// end day fall from the From day up to, but not including, the To day.
        /// </summary>
        private bool ApplyDateFilterAppointment(MapiCalendar calendar)
        {
            DateTime calendarstartdate = calendar.StartDate;
            DateTime calendarenddate = calendar.EndDate;

            int wheretoapply = 0;
            int atfilteringpoint = 0;
            try
            {
                if (chkDateFilter.Checked == true)
                {
                    wheretoapply++;
                    DateTime fromdate = dtpFromDate.Value;
                    DateTime todate = dtpToDate.Value;

                    DateTime filterfrom = new DateTime(fromdate.Year, fromdate.Month, fromdate.Day);
                    DateTime calendarfrom = new DateTime(calendarstartdate.Year,
                                                          calendarstartdate.Month,
                                                          calendarstartdate.Day);

                    int dayComparison = DateTime.Compare(calendarfrom, filterfrom); // If calendarfrom is greater than or equal to filterfrom
                    if (dayComparison >= 0)
                    {
                        DateTime filterto = new DateTime(todate.Year, todate.Month, todate.Day);
                        dayComparison = DateTime.Compare(calendarfrom, filterto);       // IF calendarfrom is less than filter To 
                        if (dayComparison < 0)
                        {
                            atfilteringpoint++;
                        }
                    }
                }
            }
            catch
            {
            }

            // This is the end-day check. Together with the start check, it makes wheretoapply
            // reach 2, so a meeting from 4 March to 6 March fails a 5 to 10 March range even
            // though the two overlap.
            try
            {
                if (chkDateFilter.Checked == true)
                {
                    wheretoapply++;
                    DateTime fromdate = dtpFromDate.Value;
                    DateTime todate = dtpToDate.Value;

                    DateTime filterfrom = new DateTime(fromdate.Year, fromdate.Month, fromdate.Day);
                    DateTime calendarto = new DateTime(calendarenddate.Year, calendarenddate.Month, calendarenddate.Day);
                    int dayComparison = DateTime.Compare(calendarto, filterfrom);       // If calendarto is greater than equal to filter from

                    if (dayComparison >= 0)
                    {
                        DateTime filterto = new DateTime(todate.Year, todate.Month, todate.Day);
                        dayComparison = DateTime.Compare(calendarto, filterto);         // If calendarto is less than filterto
                        if (dayComparison < 0)
                        {
                            atfilteringpoint++;
                        }
                    }
                }
            }
            catch
            {
            }
            // Gives the same verdict as the task filter: an unticked date box passes everything,
            // and a ticked one needs both day checks to pass.
            if (wheretoapply == 0)
                return true;

            if (atfilteringpoint > 0)
            {
                if (wheretoapply == atfilteringpoint)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Function to apply filter
        /// </summary>
        /// <param name="msgInfo">MapiMessage</param>
        /// <param name="sSendName">string sSendName</param>
        /// <param name="dtClientSubmitTime">DateTime</param>
        /// <returns>bool</returns>
        private bool ApplyFilter(MapiMessage msgInfo, string sSendName, DateTime dtClientSubmitTime)
        {
            // Subject is read outside any try block, so an exception here reaches the caller. A
            // null subject only fails later, inside the subject check's try, and counts as a miss.
            string ItemSubject = msgInfo.Subject;
            string strFromName = string.Empty;
            try
            {
                strFromName = sSendName;
            }
            catch
            {
            }

            string ItemTo = string.Empty;
            try
            {
                // DisplayTo is read inside a try, so a failing read leaves ItemTo empty, and an
                // empty ItemTo makes an enabled To filter fail.
                ItemTo = msgInfo.DisplayTo;
            }
            catch
            {
            }

            DateTime dateEmail = dtClientSubmitTime;
            // The two dates are compared through their strings. A submit time equal to
            // DateTime.MinValue falls back to the day of DeliveryTime.
            if (dtClientSubmitTime.ToString() != DateTime.MinValue.ToString())
                dateEmail = dtClientSubmitTime;
            else
                dateEmail = msgInfo.DeliveryTime.Date;

            // One counter pair serves all four checks below: each ticked box adds one to
            // wheretoapply, and each match adds one to atfilteringpoint.
            int wheretoapply = 0;
            int atfilteringpoint = 0;
            try
            {
                if (chkSubjectFilter.Checked == true)
                {
                    wheretoapply++;
                    // The subject is only rewritten for matching; leading and trailing spaces
                    // stay in ItemSubject.
                    if (ItemSubject.Length > 0)
                    {
                        // These characters are replaced with '_' in the item text only, while the
                        // filter text is matched as typed; for example, the subject 'Re: plan'
                        // becomes 'Re_ plan'.
                        ItemSubject = ItemSubject.Replace(':', '_');
                        ItemSubject = ItemSubject.Replace('*', '_');
                        ItemSubject = ItemSubject.Replace('?', '_');
                        ItemSubject = ItemSubject.Replace('>', '_');
                        ItemSubject = ItemSubject.Replace('<', '_');
                        ItemSubject = ItemSubject.Replace('|', '_');
                        ItemSubject = ItemSubject.Replace('"', '_');
                        ItemSubject = ItemSubject.Replace('\\', '_');
                        ItemSubject = ItemSubject.Replace('/', '_');
                        ItemSubject = ItemSubject.Replace((char)09, '_'); // remove tabs
                        ItemSubject = ItemSubject.Replace((char)0xA, '_'); // remove line feeds
                    }
                    // An empty filter text never matches, so ticking the box while the text box is
                    // empty rejects every message.
                    string strFilterSubject = txtSubjectFilter.Text;
                    if (ItemSubject.Length > 0 && strFilterSubject.Length > 0)
                    {
                        // The match is a case-insensitive substring test: the filter 'PLAN'
                        // matches the subject 'Weekly plan'.
                        if (ItemSubject.ToLower().IndexOf(strFilterSubject.ToLower(), 0) != -1)
                        {
                            atfilteringpoint++;
                        }
                    }
                }
            }
            catch
            {
            }


            try
            {
                if (chkFromFilter.Checked == true)
                {
                    wheretoapply++;

                    // strFromName is the sender name passed in by the caller, not read from
                    // msgInfo. A null name throws here, and the From check then counts as a miss.
                    if (strFromName.Length > 0)
                    {
                        strFromName = strFromName.Replace(':', '_');
                        strFromName = strFromName.Replace('*', '_');
                        strFromName = strFromName.Replace('?', '_');
                        strFromName = strFromName.Replace('>', '_');
                        strFromName = strFromName.Replace('<', '_');
                        strFromName = strFromName.Replace('|', '_');
                        strFromName = strFromName.Replace('"', '_');
                        strFromName = strFromName.Replace('\\', '_');
                        strFromName = strFromName.Replace('/', '_');
                        strFromName = strFromName.Replace((char)09, '_'); // remove tabs
                        strFromName = strFromName.Replace((char)0xA, '_'); // remove line feeds
                    }
                    string strFilterFrom = txtFromFilter.Text;
                    if (strFromName.Length > 0 && strFilterFrom.Length > 0)
                    {
                        if (strFromName.ToLower().IndexOf(strFilterFrom.ToLower(), 0) != -1)
                        {
                            atfilteringpoint++;
                        }
                    }
                }
            }
            catch
            {
            }

            try
            {
                if (chkToFilter.Checked == true)
                {
                    wheretoapply++;

                    // DisplayTo holds the To display names as one string, so the filter can match
                    // any part of it, such as one name among several.
                    if (ItemTo.Length > 0)
                    {
                        ItemTo = ItemTo.Replace(':', '_');
                        ItemTo = ItemTo.Replace('*', '_');
                        ItemTo = ItemTo.Replace('?', '_');
                        ItemTo = ItemTo.Replace('>', '_');
                        ItemTo = ItemTo.Replace('<', '_');
                        ItemTo = ItemTo.Replace('|', '_');
                        ItemTo = ItemTo.Replace('"', '_');
                        ItemTo = ItemTo.Replace('\\', '_');
                        ItemTo = ItemTo.Replace('/', '_');
                        ItemTo = ItemTo.Replace((char)09, '_'); // remove tabs
                        ItemTo = ItemTo.Replace((char)0xA, '_'); // remove line feeds
                    }
                    string strFilterTo = txtToFilter.Text;
                    if (ItemTo.Length > 0 && strFilterTo.Length > 0)
                    {
                        if (ItemTo.ToLower().IndexOf(strFilterTo.ToLower(), 0) != -1)
                        {
                            atfilteringpoint++;
                        }
                    }
                }

            }
            catch
            {
            }

            // The date check runs on dateEmail by calendar day, From inclusive and To exclusive,
            // the same way as in the task and appointment filters.
            try
            {
                if (chkDateFilter.Checked == true)
                {
                    wheretoapply++;
                    DateTime fromdate = dtpFromDate.Value;
                    DateTime todate = dtpToDate.Value;

                    DateTime filterfrom = new DateTime(fromdate.Year, fromdate.Month, fromdate.Day);
                    DateTime msgdate = new DateTime(dateEmail.Year, dateEmail.Month, dateEmail.Day);

                    int dayComparison = DateTime.Compare(msgdate, filterfrom);
                    if (dayComparison >= 0)
                    {
                        DateTime filterto = new DateTime(todate.Year, todate.Month, todate.Day);
                        dayComparison = DateTime.Compare(msgdate, filterto);
                        if (dayComparison < 0)
                        {
                            atfilteringpoint++;
                        }
                    }
                }
            }
            catch
            {
            }

            // Example: with the subject and date boxes ticked, a matching subject on a message
            // dated on the To day gives atfilteringpoint 1 against wheretoapply 2, so the message
            // is filtered out.
            if (wheretoapply == 0)
                return true;

            if (atfilteringpoint > 0)
            {
                if (wheretoapply == atfilteringpoint)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Create log in file
        /// </summary>
        /// <param name="sMessage"></param>
        private void Log(string sMessage)
        {
            // Every failure, such as an unwritable folder, is swallowed, so logging never throws
            // to the caller and a lost entry goes unreported.
            try
            {
                // Passing sMessage by ref lets DeleteControlChars replace the message text before
                // it is written.
                DeleteControlChars(ref sMessage);

                StreamWriter file_out;
                FileStream file_strm = null;
                FileInfo fileinfo;
                // The log lands inside the installation folder, as every other use of
                // strInstallationPath adds the separator.
                string log_file_path = strInstallationPath + "\\Error.log";
                fileinfo = new FileInfo(log_file_path);
                // A missing file is created and an existing one is opened in Append mode, so each
                // call adds one line after the earlier entries.
                if (!fileinfo.Exists)
                {
                    file_strm = fileinfo.Create();
                }
                else
                {
                    file_strm = new FileStream(log_file_path, FileMode.Append);
                }

                file_out = new StreamWriter(file_strm);
                file_out.WriteLine(sMessage);
                // Closing the writer also closes file_strm, which releases the file for the next
                // call.
                file_out.Close();
            }
            catch { }
        }

        /// <summary>
        /// To move Source File to Destination File
        /// </summary>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        public void FMove(string source, string destination)
        {
            // Optimal Buffer size:  512K for hard disks, floppy and network < 16K.
            int nbufferSize = (int)Math.Pow(2, 19);
            // 2^19 is 524288 bytes; this value serves as both the copy buffer and the FileStream
            // buffer size.
            byte[] buffer = new byte[nbufferSize];
            // FileShare.None locks both files during the copy, and FileMode.Create below
            // overwrites any existing destination.
            using (FileStream fsSource = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.None, nbufferSize))
            {
                using (BinaryReader bwSource = new BinaryReader(fsSource))
                {
                    using (FileStream fsDest = new FileStream(destination, FileMode.Create, FileAccess.Write, FileShare.None, nbufferSize))
                    {
                        using (BinaryWriter bwDest = new BinaryWriter(fsDest))
                        {
                            // The destination begins with a JSON head holding convertedCount; if
                            // it is 3, the head is {"v":3,"mails":[ . The source bytes become the
                            // contents of the mails array, so the output is valid JSON only if the
                            // source already holds comma-separated JSON values.
                            string strDataHead = "{" + "\"v\":" + convertedCount + "," + "\"mails\":" + "[" ;
                            // Write(byte[]) writes the raw UTF-8 bytes with no length prefix,
                            // unlike BinaryWriter.Write(string).
                            bwDest.Write(System.Text.Encoding.UTF8.GetBytes(strDataHead));
                            int nRead = 0;
                            while (true)
                            {
                                // The loop copies chunks until Read returns 0 at the end of the
                                // stream; only nRead bytes of the last chunk are written.
                                nRead = bwSource.Read(buffer, 0, nbufferSize);
                                if (nRead == 0)
                                    break;
                                bwDest.Write(buffer, 0, nRead);
                            }
                            // Closes the array and the object that the head opened.
                            string strDataEnd =  "]" + "}";
                            bwDest.Write(System.Text.Encoding.UTF8.GetBytes(strDataEnd));
                        }
                    }
                }
            }
            // The source is deleted only after every stream has been disposed. If the copy throws,
            // the source stays and the partial destination remains.
            File.Delete(source);
        }
    }
}
