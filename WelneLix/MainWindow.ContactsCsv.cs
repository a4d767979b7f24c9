/*
 * Fills a text template with one contact's fields and writes the result to a CSV path.
 * ConvertVcardToCSV reads the template from the installation folder. For each contact property in
 * turn, it finds a start and end marker pair, cuts out everything from the start marker through
 * the end marker, and inserts a rebuilt section holding the value. Each field runs in its own try
 * block with an empty catch, so a missing value or marker leaves that part of the template as it
 * was. The finished text either creates the file or is appended to it, and the shared itemCount
 * and convertedCount fields rise only after a write call returns.
 */
using Aspose.Email.Mapi;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime;
using System.Text;
using System.Windows.Forms;

namespace WelneLix
{
    public partial class MainWindow : System.Windows.Forms.Form
    {
        /// <summary>
        /// currentContact supplies the values, and strCsvPath is both the target file and the test
        /// for create versus append. Nothing is returned and every exception is swallowed, so the
        /// only visible results are the file contents and the two counters.
        /// </summary>
        private void ConvertVcardToCSV(MapiContact currentContact, string strCsvPath)
        {
            // If the template cannot be read, this outer catch ends the method with no file
            // written and no counter changed.
            try
            {
                // The template path is the installation path followed by two strings taken from
                // localize by id; no separator is added here, so any separator has to come from
                // those strings.
                string strTemplatePath = strInstallationPath + localize.Get(3788) + localize.Get(36033);
                byte[] btCsvTemplate = File.ReadAllBytes(strTemplatePath);
                // Decoding as UTF-8 means all later IndexOf, Remove and Insert offsets are char
                // positions in the decoded text, not byte positions in the file.
                string strCsvContent = Encoding.UTF8.GetString(btCsvTemplate);

                // The HTML body and plain body share this try, so an exception in the HTML step
                // jumps to its catch and skips the plain body as well.
                try
                {
                    // These two are shared by the HTML and plain body steps and reassigned by
                    // each; the later field blocks declare their own locals instead.
                    string strStartString = string.Empty;
                    string strEndString = string.Empty;

                    // The HTML section is filled only when the contact reports an HTML body type;
                    // other body types go straight to the plain body step.
                    if (BodyContentType.Html == currentContact.BodyType)
                    {
                        string strBodyHtml = currentContact.BodyHtml;
                        // A null BodyHtml throws on Length and lands in the outer catch; an empty
                        // one leaves the template section untouched.
                        if (strBodyHtml.Length > 0)
                        {
                            // The replacement of the 36060 string by the 36063 string is applied
                            // to every field value in this method before it is inserted.
                            strBodyHtml = strBodyHtml.Replace(localize.Get(36060), localize.Get(36063));
                            strStartString = localize.Get(36074);
                            strEndString = localize.Get(36115);
                            // Only the first occurrence of the start marker is used, and the end
                            // marker is searched from that position, so the pair is the nearest
                            // end after the start. If the start marker is absent, IndexOf returns
                            // -1 and the next call throws, leaving this field unfilled.
                            int iStartIndex = strCsvContent.IndexOf(strStartString, 0);
                            int iEndIndex = strCsvContent.IndexOf(strEndString, iStartIndex);
                            // iEndIndex is moved past the end marker so the cut includes it. For
                            // example, with the start marker at 10 and an end marker of length 4
                            // found at 30, iEndIndex becomes 34 and Remove(10, 24) drops both
                            // markers and all text between them.
                            iEndIndex = iEndIndex + strEndString.Length;
                            strCsvContent = strCsvContent.Remove(iStartIndex, iEndIndex - iStartIndex);
                            string strFilledSection = string.Empty;
                            // The two body fields get two further replacements that the
                            // single-line fields below do not.
                            strBodyHtml =
                                strBodyHtml.Replace(localize.Get(36160), localize.Get(36163));
                            strBodyHtml = strBodyHtml.Replace(localize.Get(36007), localize.Get(36172));
                            // The rebuilt section puts the start marker back, then the 36181
                            // string, the value and the end marker, so the markers survive the
                            // fill and mark the same span in the output.
                            strFilledSection =
                                strStartString + localize.Get(36181) + strBodyHtml + strEndString;
                            // Inserting at iStartIndex puts the new section where the removed span
                            // began; in the example above that is index 10.
                            strCsvContent = strCsvContent.Insert(iStartIndex, strFilledSection);
                        }
                    }

                    // This inner catch isolates the plain body, so a failure here still lets the
                    // work address and later fields run.
                    try
                    {
                        // The plain Body is processed regardless of BodyType, so an HTML contact
                        // can fill both the HTML section and this one.
                        string strBodyPara = currentContact.Body;
                        if (strBodyPara.Length > 0)
                        {
                            strBodyPara = strBodyPara.Replace(localize.Get(36060), localize.Get(36063));
                            strStartString = localize.Get(36226);
                            strEndString = localize.Get(36277);
                            // These are the same cut-and-insert steps as the HTML section, with
                            // the marker pair for the plain body.
                            int iStartIndex = strCsvContent.IndexOf(strStartString, 0);
                            int iEndIndex = strCsvContent.IndexOf(strEndString, iStartIndex);
                            iEndIndex = iEndIndex + strEndString.Length;
                            strCsvContent = strCsvContent.Remove(iStartIndex, iEndIndex - iStartIndex);
                            string strFilledSection = string.Empty;
                            strBodyPara =
                                strBodyPara.Replace(localize.Get(36160), localize.Get(36163));
                            strBodyPara = strBodyPara.Replace(localize.Get(36007), localize.Get(36172));
                            strFilledSection =
                                strStartString + localize.Get(36181) + strBodyPara + strEndString;
                            strCsvContent = strCsvContent.Insert(iStartIndex, strFilledSection);
                        }
                    }
                    catch { }
                }
                catch { }

                // Each block from here on handles one property with the same pattern. A null value
                // or null intermediate object, such as PhysicalAddresses, throws, the catch
                // swallows it, and the template keeps its original text for that field.
                try
                {
                    // Street, city, state and country are all read from WorkAddress, so only the
                    // work address is exported.
                    string strCity = currentContact.PhysicalAddresses.WorkAddress.City;
                    if (strCity.Length > 0)
                    {
                        strCity = strCity.Replace(localize.Get(36060), localize.Get(36063));
                        string strStartString = localize.Get(36332);
                        string strEndString = localize.Get(36387);
                        int iStartIndex = strCsvContent.IndexOf(strStartString, 0);
                        int iEndIndex = strCsvContent.IndexOf(strEndString, iStartIndex);
                        iEndIndex = iEndIndex + strEndString.Length;
                        strCsvContent = strCsvContent.Remove(iStartIndex, iEndIndex - iStartIndex);
                        string strFilledSection = string.Empty;
                        // Single-line fields skip the two extra body replacements; only the 36060
                        // replacement above was applied to the value.
                        strFilledSection = strStartString + localize.Get(36181) + strCity + strEndString;
                        strCsvContent = strCsvContent.Insert(iStartIndex, strFilledSection);
                    }
                }
                catch { }

                try
                {
                    // Company name, department and title all come from ProfessionalInfo and fill
                    // three separate marker pairs.
                    string strOrganization = currentContact.ProfessionalInfo.CompanyName;
                    if (strOrganization.Length > 0)
                    {
                        strOrganization =
                            strOrganization.Replace(localize.Get(36060), localize.Get(36063));
                        string strStartString = localize.Get(36446);
                        string strEndString = localize.Get(36507);
                        // Every search starts at index 0 of the already edited text, so it looks
                        // at the current content with earlier fields inserted, not at the original
                        // template.
                        int iStartIndex = strCsvContent.IndexOf(strStartString, 0);
                        int iEndIndex = strCsvContent.IndexOf(strEndString, iStartIndex);
                        iEndIndex = iEndIndex + strEndString.Length;
                        strCsvContent = strCsvContent.Remove(iStartIndex, iEndIndex - iStartIndex);
                        string strFilledSection = string.Empty;
                        strFilledSection = strStartString + localize.Get(36181) + strOrganization + strEndString;
                        strCsvContent = strCsvContent.Insert(iStartIndex, strFilledSection);
                    }
                }
                catch { }

                try
                {
                    string strCountry = currentContact.PhysicalAddresses.WorkAddress.Country;
                    if (strCountry.Length > 0)
                    {
                        strCountry = strCountry.Replace(localize.Get(36060), localize.Get(36063));
                        string strStartString = localize.Get(36572);
                        string strEndString = localize.Get(36633);
                        int iStartIndex = strCsvContent.IndexOf(strStartString, 0);
                        int iEndIndex = strCsvContent.IndexOf(strEndString, iStartIndex);
                        iEndIndex = iEndIndex + strEndString.Length;
                        strCsvContent = strCsvContent.Remove(iStartIndex, iEndIndex - iStartIndex);
                        string strFilledSection = string.Empty;
                        strFilledSection =
                            strStartString + localize.Get(36181) + strCountry + strEndString;
                        strCsvContent = strCsvContent.Insert(iStartIndex, strFilledSection);
                    }
                }
                catch { }

                try
                {
                    // Business fax and home fax read FaxNumber from different ElectronicAddresses
                    // entries and fill separate marker pairs.
                    string strFaxNumber = currentContact.ElectronicAddresses.BusinessFax.FaxNumber;
                    if (strFaxNumber.Length > 0)
                    {
                        strFaxNumber =
                            strFaxNumber.Replace(localize.Get(36060), localize.Get(36063));
                        string strStartString = localize.Get(36698);
                        string strEndString = localize.Get(36751);
                        int iStartIndex = strCsvContent.IndexOf(strStartString, 0);
                        int iEndIndex = strCsvContent.IndexOf(strEndString, iStartIndex);
                        iEndIndex = iEndIndex + strEndString.Length;
                        strCsvContent = strCsvContent.Remove(iStartIndex, iEndIndex - iStartIndex);
                        string strFilledSection = string.Empty;
                        strFilledSection = strStartString + localize.Get(36181) + strFaxNumber + strEndString;
                        strCsvContent = strCsvContent.Insert(iStartIndex, strFilledSection);
                    }
                }
                catch { }

                try
                {
                    // An empty department leaves its marker pair and whatever the template holds
                    // between them in the output unchanged.
                    string strDepartment = currentContact.ProfessionalInfo.DepartmentName;
                    if (strDepartment.Length > 0)
                    {
                        strDepartment =
                            strDepartment.Replace(localize.Get(36060), localize.Get(36063));
                        string strStartString = localize.Get(36808);
                        string strEndString = localize.Get(36867);
                        int iStartIndex = strCsvContent.IndexOf(strStartString, 0);
                        int iEndIndex = strCsvContent.IndexOf(strEndString, iStartIndex);
                        iEndIndex = iEndIndex + strEndString.Length;
                        strCsvContent = strCsvContent.Remove(iStartIndex, iEndIndex - iStartIndex);
                        string strFilledSection = string.Empty;
                        strFilledSection =
                            strStartString + localize.Get(36181) + strDepartment + strEndString;
                        strCsvContent = strCsvContent.Insert(iStartIndex, strFilledSection);
                    }
                }
                catch { }

                try
                {
                    // The business phone and the home phone further down are written to separate marker
                    // pairs.
                    string strPhoneNumber =
                        currentContact.Telephones.BusinessTelephoneNumber;
                    if (strPhoneNumber.Length > 0)
                    {
                        strPhoneNumber =
                            strPhoneNumber.Replace(localize.Get(36060), localize.Get(36063));
                        // These are the marker pair for the business phone; the home phone block
                        // further down uses its own pair with ids 38216 and 38265.
                        string strStartString = localize.Get(36930);
                        string strEndString = localize.Get(36987);
                        int iStartIndex = strCsvContent.IndexOf(strStartString, 0);
                        int iEndIndex = strCsvContent.IndexOf(strEndString, iStartIndex);
                        iEndIndex = iEndIndex + strEndString.Length;
                        strCsvContent = strCsvContent.Remove(iStartIndex, iEndIndex - iStartIndex);
                        string strFilledSection = string.Empty;
                        strFilledSection =
                            strStartString + localize.Get(36181) + strPhoneNumber + strEndString;
                        strCsvContent = strCsvContent.Insert(iStartIndex, strFilledSection);
                    }
                }
                catch { }

                try
                {
                    // StateOrProvince goes through the same 36060 replacement and marker steps as
                    // the other address parts.
                    string strState = currentContact.PhysicalAddresses.WorkAddress.StateOrProvince;
                    if (strState.Length > 0)
                    {
                        strState = strState.Replace(localize.Get(36060), localize.Get(36063));
                        string strStartString = localize.Get(37048);
                        string strEndString = localize.Get(37107);
                        int iStartIndex = strCsvContent.IndexOf(strStartString, 0);
                        int iEndIndex = strCsvContent.IndexOf(strEndString, iStartIndex);
                        iEndIndex = iEndIndex + strEndString.Length;
                        strCsvContent = strCsvContent.Remove(iStartIndex, iEndIndex - iStartIndex);
                        string strFilledSection = string.Empty;
                        strFilledSection = strStartString + localize.Get(36181) + strState + strEndString;
                        strCsvContent = strCsvContent.Insert(iStartIndex, strFilledSection);
                    }
                }
                catch { }

                try
                {
                    // A street value may hold line breaks; unlike the body fields, it gets no
                    // replacement beyond the 36060 one.
                    string strStreet = currentContact.PhysicalAddresses.WorkAddress.Street;
                    if (strStreet.Length > 0)
                    {
                        strStreet = strStreet.Replace(localize.Get(36060), localize.Get(36063));
                        string strStartString = localize.Get(37170);
                        string strEndString = localize.Get(37243);
                        int iStartIndex = strCsvContent.IndexOf(strStartString, 0);
                        int iEndIndex = strCsvContent.IndexOf(strEndString, iStartIndex);
                        iEndIndex = iEndIndex + strEndString.Length;
                        strCsvContent = strCsvContent.Remove(iStartIndex, iEndIndex - iStartIndex);
                        string strFilledSection = string.Empty;
                        strFilledSection =
                            strStartString + localize.Get(36181) + strStreet + strEndString;
                        strCsvContent = strCsvContent.Insert(iStartIndex, strFilledSection);
                    }
                }
                catch { }

                try
                {
                    // Title is inserted between its own marker pair in the same way as company and
                    // department.
                    string strTitle = currentContact.ProfessionalInfo.Title;
                    if (strTitle.Length > 0)
                    {
                        strTitle = strTitle.Replace(localize.Get(36060), localize.Get(36063));
                        string strStartString = localize.Get(37320);
                        string strEndString = localize.Get(37377);
                        int iStartIndex = strCsvContent.IndexOf(strStartString, 0);
                        int iEndIndex = strCsvContent.IndexOf(strEndString, iStartIndex);
                        iEndIndex = iEndIndex + strEndString.Length;
                        strCsvContent = strCsvContent.Remove(iStartIndex, iEndIndex - iStartIndex);
                        string strFilledSection = string.Empty;
                        strFilledSection =
                            strStartString + localize.Get(36181) + strTitle + strEndString;
                        strCsvContent = strCsvContent.Insert(iStartIndex, strFilledSection);
                    }
                }
                catch { }

                try
                {
                    // Only Email1 is exported; any other e-mail entries on the contact are not
                    // read.
                    string strEmail = currentContact.ElectronicAddresses.Email1.EmailAddress;
                    if (strEmail.Length > 0)
                    {
                        strEmail = strEmail.Replace(localize.Get(36060), localize.Get(36063));
                        string strStartString = localize.Get(37438);
                        string strEndString = localize.Get(37507);
                        int iStartIndex = strCsvContent.IndexOf(strStartString, 0);
                        int iEndIndex = strCsvContent.IndexOf(strEndString, iStartIndex);
                        iEndIndex = iEndIndex + strEndString.Length;
                        strCsvContent = strCsvContent.Remove(iStartIndex, iEndIndex - iStartIndex);
                        string strFilledSection = string.Empty;
                        // Unlike the other fields, the email section does not reuse
                        // strStartString. It is built from several id strings, with the 31648
                        // string on both sides of the address, and closed with the end marker.
                        strFilledSection = localize.Get(37580) + localize.Get(37693) + localize.Get(37778)
                                         + localize.Get(31648) + strEmail + localize.Get(31648) +
                                         localize.Get(3827) + localize.Get(37839) +
                                         localize.Get(37975) + strEndString;
                        strCsvContent = strCsvContent.Insert(iStartIndex, strFilledSection);
                    }
                }
                catch { }

                try
                {
                    // GivenName and Surname fill separate marker pairs; no combined display name
                    // is built here.
                    string strFirstName = currentContact.NameInfo.GivenName;
                    if (strFirstName.Length > 0)
                    {
                        strFirstName = strFirstName.Replace(localize.Get(36060), localize.Get(36063));
                        string strStartString = localize.Get(38020);
                        string strEndString = localize.Get(38069);
                        int iStartIndex = strCsvContent.IndexOf(strStartString, 0);
                        int iEndIndex = strCsvContent.IndexOf(strEndString, iStartIndex);
                        iEndIndex = iEndIndex + strEndString.Length;
                        strCsvContent = strCsvContent.Remove(iStartIndex, iEndIndex - iStartIndex);
                        string strFilledSection = string.Empty;
                        strFilledSection = strStartString + localize.Get(36181) + strFirstName + strEndString;
                        strCsvContent = strCsvContent.Insert(iStartIndex, strFilledSection);
                    }
                }
                catch { }

                try
                {
                    // Home fax is read from ElectronicAddresses.HomeFax and written to its own
                    // marker pair, distinct from the business fax.
                    string strFaxNumber =
                        currentContact.ElectronicAddresses.HomeFax.FaxNumber;
                    if (strFaxNumber.Length > 0)
                    {
                        strFaxNumber =
                            strFaxNumber.Replace(localize.Get(36060), localize.Get(36063));
                        string strStartString = localize.Get(38122);
                        string strEndString = localize.Get(38167);
                        int iStartIndex = strCsvContent.IndexOf(strStartString, 0);
                        int iEndIndex = strCsvContent.IndexOf(strEndString, iStartIndex);
                        iEndIndex = iEndIndex + strEndString.Length;
                        strCsvContent = strCsvContent.Remove(iStartIndex, iEndIndex - iStartIndex);
                        string strFilledSection = string.Empty;
                        strFilledSection = strStartString + localize.Get(36181) + strFaxNumber + strEndString;
                        strCsvContent = strCsvContent.Insert(iStartIndex, strFilledSection);
                    }
                }
                catch { }

                try
                {
                    // The home phone comes from Telephones.HomeTelephoneNumber and fills a pair
                    // different from the business phone.
                    string strPhoneNumber =
                        currentContact.Telephones.HomeTelephoneNumber;
                    if (strPhoneNumber.Length > 0)
                    {
                        strPhoneNumber =
                            strPhoneNumber.Replace(localize.Get(36060), localize.Get(36063));
                        string strStartString = localize.Get(38216);
                        string strEndString = localize.Get(38265);
                        int iStartIndex = strCsvContent.IndexOf(strStartString, 0);
                        int iEndIndex = strCsvContent.IndexOf(strEndString, iStartIndex);
                        iEndIndex = iEndIndex + strEndString.Length;
                        strCsvContent = strCsvContent.Remove(iStartIndex, iEndIndex - iStartIndex);
                        string strFilledSection = string.Empty;
                        strFilledSection =
                            strStartString + localize.Get(36181) + strPhoneNumber + strEndString;
                        strCsvContent = strCsvContent.Insert(iStartIndex, strFilledSection);
                    }
                }
                catch { }

                try
                {
                    // Surname is the last field filled, so after this block strCsvContent holds
                    // the complete text for the write below.
                    string strLastName = currentContact.NameInfo.Surname;
                    if (strLastName.Length > 0)
                    {
                        strLastName = strLastName.Replace(localize.Get(36060), localize.Get(36063));
                        string strStartString = localize.Get(38318);
                        string strEndString = localize.Get(38365);
                        int iStartIndex = strCsvContent.IndexOf(strStartString, 0);
                        int iEndIndex = strCsvContent.IndexOf(strEndString, iStartIndex);
                        iEndIndex = iEndIndex + strEndString.Length;
                        strCsvContent = strCsvContent.Remove(iStartIndex, iEndIndex - iStartIndex);
                        string strFilledSection = string.Empty;
                        strFilledSection = strStartString + localize.Get(36181) + strLastName + strEndString;
                        strCsvContent = strCsvContent.Insert(iStartIndex, strFilledSection);
                    }
                }
                catch { }

                try
                {
                    // The first contact written to a path creates the file, and later calls with
                    // the same path append. A run over many contacts therefore ends with one
                    // filled template per contact in a single file.
                    if (!File.Exists(strCsvPath))
                    {
                        // Encoding.UTF8.GetBytes adds no byte order mark of its own, so the file
                        // starts with the template text itself.
                        File.WriteAllBytes(strCsvPath, Encoding.UTF8.GetBytes(strCsvContent));
                        // The counters rise only after the write call returns, so a write that
                        // throws leaves both unchanged.
                        itemCount++;
                        convertedCount++;
                    }
                    else
                    {
                        // AppendAllText without an encoding argument also writes UTF-8, so created
                        // and appended parts share one encoding. The whole filled template is
                        // appended, not just a data row.
                        File.AppendAllText(strCsvPath, strCsvContent);
                        itemCount++;
                        convertedCount++;
                    }
                }
                catch { }

            }
            catch { }
        }
    }
}
