using System.IO;
using Xunit;

namespace WelneLix.Tests
{
    public class LogTests
    {
        // An error line goes to Error.log inside the installation folder,
        // control characters stripped
        [Fact]
        public void ErrorLogLandsInTheInstallationFolder()
        {
            using (App app = new App())
            {
                app.CallHere("Log", "bad\tline\n");
                Assert.Equal("bad line", File.ReadAllText(app.Home["Error.log"]).Trim());
                Assert.False(File.Exists(app.Home.Path + "Error.log"));
            }
        }

        // A file of mail items is wrapped as {"v":...,"mails":[...]} and the source goes
        [Fact]
        public void MailListIsWrappedAndItsSourceRemoved()
        {
            using (Folder dir = new Folder())
            using (App app = new App())
            {
                string source = dir.Write("mails.part", "{\"id\":1},{\"id\":2}");
                app.CallHere("FMove", source, dir["mails.json"]);
                Assert.Equal("{\"v\":0,\"mails\":[{\"id\":1},{\"id\":2}]}", File.ReadAllText(dir["mails.json"]));
                Assert.False(File.Exists(source));
            }
        }
    }
}
