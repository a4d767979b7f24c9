using Xunit;

namespace WelneLix.Tests
{
    public class TextTests
    {
        // IMAP folder names in modified UTF-7 are decoded, as the IMAP upload cleans
        // each folder segment
        [Fact]
        public void ImapFolderNamesAreDecoded()
        {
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
        public void DecodeKeepsLiteralsAndRefusesForeignCharacters(string encoded, string expected)
        {
            Assert.Equal(expected, MainWindow.Decode(encoded));
        }
    }
}
