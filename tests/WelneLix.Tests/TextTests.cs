using System.Windows.Forms;
using Xunit;

namespace WelneLix.Tests
{
    public class TextTests
    {
        // Job 23: IMAP folder names in modified UTF-7 are decoded, as the IMAP upload cleans
        // each folder segment
        [Fact]
        public void ImapFolderNamesAreDecoded()
        {
            Assert.Equal("été", MainWindow.Decode("&AOk-t&AOk-"));
            using (App app = new App())
            {
                object[] args = { "&AOk-t&AOk-" };
                app.Call("CleanIndvFullFolderPath", args);
                Assert.Equal("été", args[0]);
            }
        }

        // "&-" is a literal '&'; a character outside the alphabet leaves the name as it came
        [Theory]
        [InlineData("R&-D", "R&D")]
        [InlineData("&AOk*-x", "&AOk*-x")]
        [InlineData("Inbox", "Inbox")]
        public void DecodeKeepsLiteralsAndRefusesForeignCharacters(string encoded, string expected)
        {
            Assert.Equal(expected, MainWindow.Decode(encoded));
        }

        // Hidden strings show their key: the Start caption after a reset is Thistool's placeholder
        [Fact]
        public void HiddenCaptionShowsItsKey()
        {
            using (App app = new App())
            {
                app.Call("loadControlsEnabledState");
                Assert.Equal("[15692]", app.Ui(() => app.Control<Button>("cmdStart").Text));
            }
        }
    }
}
