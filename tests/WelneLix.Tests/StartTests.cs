using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace WelneLix.Tests
{
    public class StartTests
    {
        // The window opens, the run's work folder is made, defaults are set and the licence
        // check leaves the unlicensed type list (entries 15-27 removed)
        [Fact]
        public void StartMakesWorkFolderDefaultsAndTrimsTheTypeList()
        {
            using (App app = new App())
            {
                string work = (string)app["_tempLocation"];
                Assert.Matches(@"Data_\d{14}\\$", work);
                Assert.True(Directory.Exists(work));
                ComboBox types = app.Control<ComboBox>("cmbConversionType");
                Assert.Equal(15, app.Ui(() => types.Items.Count));
                Assert.Equal(0, app.Ui(() => types.SelectedIndex));
                string output = app.Ui(() => app.Control<TextBox>("txtOutputPath").Text);
                Assert.EndsWith("_" + DateTime.Now.ToString("MMddyyyy") + ".pst", output);
                Assert.Equal("opath", app["strOutpath"]);
            }
        }
    }
}
