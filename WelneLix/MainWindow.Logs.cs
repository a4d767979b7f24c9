using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace WelneLix
{
    public partial class MainWindow : Form
    {
        private readonly object objLogLock = new object();
        // Lines logged since the last report; WriteRunReport writes them out.
        private readonly List<string> lstRunLogLines = new List<string>();

        /// <summary>
        /// Appends one line to strInstallationPath\log.txt, the file the export jobs open.
        /// </summary>
        private void AppendLogLine(string strLine)
        {
            try
            {
                lock (objLogLock)
                {
                    lstRunLogLines.Add(strLine);
                    File.AppendAllText(strInstallationPath + "\\log.txt", strLine + Environment.NewLine);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes the lines logged in this run as the run report, to the report path of the
        /// resources (strInstallationPath\Logs\Statistical_Report.txt, which both Exchange uploads open).
        /// A second call with nothing new logged keeps the report.
        /// </summary>
        private void WriteRunReport()
        {
            try
            {
                lock (objLogLock)
                {
                    if (lstRunLogLines.Count == 0)
                        return;
                    string strReport = strInstallationPath + ArchiveMigratorHelper.Properties.Resources.HTMLReportPath;
                    Directory.CreateDirectory(strReport.Substring(0, strReport.LastIndexOf('\\')));
                    File.WriteAllText(strReport, string.Join(Environment.NewLine, lstRunLogLines.ToArray()) + Environment.NewLine);
                    lstRunLogLines.Clear();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Appends the product caption as a line of the log.
        /// </summary>
        private void AppendStrProductName()
        {
            AppendLogLine(messageBoxCaption);
        }

        /// <summary>
        /// Appends one line to strInstallationPath\Configuration.ini (opened after a PST run).
        /// </summary>
        private void CreateMailAddressConfigFile(string strLine)
        {
            try
            {
                File.AppendAllText(strInstallationPath + "\\Configuration.ini", strLine + Environment.NewLine);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Closes the source readers the engine may still hold; safe to call more than once.
        /// </summary>
        private void ReleaseSourceResources()
        {
            try
            {
                if (objSourceMboxReader != null)
                    objSourceMboxReader.Dispose();
            }
            catch
            {
            }
            objSourceMboxReader = null;
            try
            {
                if (objSourceCalendarReader != null)
                    objSourceCalendarReader.Close();
            }
            catch
            {
            }
            objSourceCalendarReader = null;
        }

        /// <summary>
        /// The 8 bytes of a FILETIME (little-endian, UTC) for a PT_SYSTIME property such as
        /// PR_CREATION_TIME; dtValue is local time.
        /// </summary>
        private byte[] GetDateTimeBytes(DateTime dtValue)
        {
            return BitConverter.GetBytes(dtValue.ToFileTime());
        }
    }
}
