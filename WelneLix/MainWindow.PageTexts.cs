/*
 * Supplies the text for the main window's personal-folders page according to the current wizard
 * step. The single method reads the shared wizardStep field and, through a switch, looks up each
 * label by numeric id from the StringResources instance, writing the results into the caller's ref
 * variables. Set wizardStep before calling, because the texts chosen depend only on its value at
 * the time of the call.
 */
using System.Windows.Forms;

namespace WelneLix
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Seven ref parameters let the caller's own variables receive the texts. Any parameter the
        /// chosen case does not assign keeps the value the caller passed in, and a wizardStep
        /// outside 1 to 9 leaves all seven unchanged.
        /// </summary>
        private void GetPersonalFoldersControlStrings(ref string titleText, ref string subtitleText, ref string descriptionText, ref string selectAllText, ref string optionText, ref string browseText, ref string hintText)
        {
            // The resource instance is taken once and reused for every lookup below.
            var strings = StringResources.Instance;

            switch (wizardStep)
            {
                // Step 1 is the only case that assigns optionText; in steps 2 through 9 it stays
                // as the caller passed it.
                case 1:
                    titleText = strings.GetString(29592);
                    subtitleText = strings.GetString(29627);
                    descriptionText = strings.GetString(29648);
                    selectAllText = strings.GetString(29671);
                    optionText = strings.GetString(29690);
                    browseText = strings.GetString(29721);
                    hintText = strings.GetString(29734);
                    break;
                // Steps 2 to 9 set the other six texts. Several ids are shared between steps, so
                // editing one resource entry changes more than one page.
                case 2:
                    titleText = strings.GetString(29765);
                    subtitleText = strings.GetString(29802);
                    descriptionText = strings.GetString(29839);
                    selectAllText = strings.GetString(29866);
                    browseText = strings.GetString(29887);
                    hintText = strings.GetString(13980);
                    break;
                case 3:
                    titleText = strings.GetString(29908);
                    subtitleText = strings.GetString(29943);
                    descriptionText = strings.GetString(29966);
                    selectAllText = strings.GetString(29989);
                    browseText = strings.GetString(30006);
                    hintText = strings.GetString(30023);
                    break;
                case 4:
                    titleText = strings.GetString(30040);
                    subtitleText = strings.GetString(30081);
                    descriptionText = strings.GetString(30118);
                    selectAllText = strings.GetString(30153);
                    browseText = strings.GetString(30170);
                    hintText = strings.GetString(30191);
                    break;
                case 5:
                    titleText = strings.GetString(30210);
                    subtitleText = strings.GetString(30233);
                    descriptionText = strings.GetString(30246);
                    selectAllText = strings.GetString(30259);
                    // Uses the same browse id as steps 3 and 6 and the same hint id as step 6, so
                    // steps 5 and 6 differ only in title, subtitle, description and select-all
                    // text.
                    browseText = strings.GetString(30006);
                    hintText = strings.GetString(30272);
                    break;
                case 6:
                    titleText = strings.GetString(30291);
                    subtitleText = strings.GetString(30328);
                    descriptionText = strings.GetString(30343);
                    selectAllText = strings.GetString(30356);
                    browseText = strings.GetString(30006);
                    hintText = strings.GetString(30272);
                    break;
                case 7:
                    titleText = strings.GetString(30367);
                    subtitleText = strings.GetString(30382);
                    descriptionText = strings.GetString(30413);
                    selectAllText = strings.GetString(30444);
                    // Reuses the browse id from step 4.
                    browseText = strings.GetString(30170);
                    hintText = strings.GetString(30455);
                    break;
                case 8:
                    titleText = strings.GetString(30472);
                    subtitleText = strings.GetString(30491);
                    descriptionText = strings.GetString(30510);
                    selectAllText = strings.GetString(30527);
                    browseText = strings.GetString(30548);
                    hintText = strings.GetString(30567);
                    break;
                // Step 9 is the highest value handled; a larger wizardStep matches no case and
                // assigns nothing.
                case 9:
                    titleText = strings.GetString(30592);
                    subtitleText = strings.GetString(30611);
                    descriptionText = strings.GetString(30628);
                    selectAllText = strings.GetString(30647);
                    browseText = strings.GetString(30666);
                    hintText = strings.GetString(30685);
                    break;
            }
        }
    }
}
