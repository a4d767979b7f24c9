using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Aspose.Email;
using Aspose.Email.Mapi;
using Xunit;

namespace WelneLix.Tests
{
    public class FilterTests
    {
        // Ticks a filter box and fills its text box (or its date pickers)
        private static void Filter(App app, string box, string field, string text)
        {
            app.Ui(() =>
            {
                app.Control<CheckBox>(box).Checked = true;
                // Control<Control> sets Text on either a text box or a picker alike.
                app.Control<Control>(field).Text = text;
            });
        }

        private static void Dates(App app, DateTime from, DateTime to)
        {
            app.Ui(() =>
            {
                app.Control<CheckBox>("chkDateFilter").Checked = true;
                app.Control<DateTimePicker>("dtpFromDate").Value = from;
                app.Control<DateTimePicker>("dtpToDate").Value = to;
            });
        }

        private static IMapiMessageItem Item(string mime)
        {
            // The text goes through MIME parsing and the MAPI conversion, as the program's own
            // items do.
            return MapiMessage.FromMailMessage(MailMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(mime)))).ToMapiMessageItem();
        }

        private static bool Keeps(App app, string mime)
        {
            IMapiMessageItem item = Item(mime);
            if (item is MapiCalendar)
                return (bool)app.CallHere("ApplyDateFilterAppointment", item);
            if (item is MapiTask)
                return (bool)app.CallHere("ApplyDateFilterTask", item);
            MapiMessage msg = (MapiMessage)item;
            // The sender is passed as "name address", so the sender filter matches either part;
            // "ALICE" matches the display name "Alice".
            return (bool)app.CallHere("ApplyFilter", msg, msg.SenderName + " " + msg.SenderEmailAddress, msg.ClientSubmitTime);
        }

        private static string Mail(string from, string to, string subject, int day)
        {
            // Day 4 gives "Date: 4 Mar 2024 10:00:00 +0000"; the blank line ends the headers
            // before the body "x".
            return "From: " + from + "\nTo: " + to + "\nSubject: " + subject + "\nDate: " + day + " Mar 2024 10:00:00 +0000\n\nx\n";
        }

        private static string Calendar(string kind, string start, string end)
        {
            // A VTODO ends with DUE, a VEVENT with DTEND.
            return "Content-Type: text/calendar\n\nBEGIN:VCALENDAR\nBEGIN:" + kind + "\nSUMMARY:s\nDTSTART:" + start + "\n" +
                (kind == "VTODO" ? "DUE:" : "DTEND:") + end + "\nEND:" + kind + "\nEND:VCALENDAR\n";
        }

        // A subject filter decides which messages a run writes
        [Fact]
        public void SubjectFilterKeepsTheMatchingMessage()
        {
            using (Folder dir = new Folder())
            using (App app = new App())
            {
                dir.Write(@"src\Inbox.mbox", Samples.Mbox("Quarterly report", "Lunch"));
                Directory.CreateDirectory(dir["out"]);
                Filter(app, "chkSubjectFilter", "txtSubjectFilter", "REPORT");
                OutputTests.RunLocal(app, dir["src"], 2, dir["out"]);
                // The output file mirrors the source folder: out\src\Inbox.mbox.txt.
                string text = File.ReadAllText(dir[@"out\src\Inbox.mbox.txt"]);
                Assert.Contains("Subject: Quarterly report", text);
                Assert.DoesNotContain("Lunch", text);
            }
        }

        // Subject, sender and recipient filters are case-blind substring tests, and every ticked
        // filter must match
        [Fact]
        public void TextFiltersMustAllMatch()
        {
            using (App app = new App())
            {
                Filter(app, "chkSubjectFilter", "txtSubjectFilter", "budget");
                Filter(app, "chkFromFilter", "txtFromFilter", "ALICE");
                Filter(app, "chkToFilter", "txtToFilter", "bob");
                Assert.True(Keeps(app, Mail("Alice <a@x.test>", "Bob <b@x.test>", "Budget 2024", 4)));
                Assert.False(Keeps(app, Mail("Carol <c@x.test>", "Bob <b@x.test>", "Budget 2024", 4)));
                Assert.False(Keeps(app, Mail("Alice <a@x.test>", "Dan <d@x.test>", "Budget 2024", 4)));
                Assert.False(Keeps(app, Mail("Alice <a@x.test>", "Bob <b@x.test>", "Lunch", 4)));
            }
        }

        // Dates: the from day is kept, the to day is not
        [Fact]
        public void DateFilterKeepsFromDayUpToTheToDay()
        {
            using (App app = new App())
            {
                Dates(app, new DateTime(2024, 3, 4), new DateTime(2024, 3, 6));
                // With the range 4 to 6 March, day 3 is dropped, day 4 kept and day 6 dropped.
                Assert.False(Keeps(app, Mail("a@x.test", "b@x.test", "s", 3)));
                Assert.True(Keeps(app, Mail("a@x.test", "b@x.test", "s", 4)));
                Assert.False(Keeps(app, Mail("a@x.test", "b@x.test", "s", 6)));
            }
        }

        // Appointments and tasks are kept only when their start and their end (due) day both lie
        // in the range
        [Fact]
        public void AppointmentsAndTasksMustLieWhollyInTheRange()
        {
            using (App app = new App())
            {
                Dates(app, new DateTime(2024, 3, 4), new DateTime(2024, 3, 8));
                Assert.True(Keeps(app, Calendar("VEVENT", "20240304T100000", "20240305T100000")));
                // The range is 4 to 8 March: this event ends on the 9th, and the last task starts
                // on the 3rd, so both are dropped.
                Assert.False(Keeps(app, Calendar("VEVENT", "20240307T100000", "20240309T100000")));
                Assert.True(Keeps(app, Calendar("VTODO", "20240305T100000", "20240307T100000")));
                Assert.False(Keeps(app, Calendar("VTODO", "20240303T100000", "20240305T100000")));
            }
        }
    }
}
