// Stand-in for Aspose.Email's personal-information contact (not served, paid): a name with its
// addresses, as the Exchange stand-in lists its mailboxes.
using System.Collections.Generic;

namespace Aspose.Email.PersonalInfo
{
    public class Contact
    {
        internal Contact(string displayName, string address)
        {
            DisplayName = displayName;
            EmailAddresses = new List<EmailAddress> { new EmailAddress(address) };
        }

        public string DisplayName { get; private set; }

        public List<EmailAddress> EmailAddresses { get; private set; }
    }

    public class EmailAddress
    {
        internal EmailAddress(string address)
        {
            Address = address;
        }

        public string Address { get; private set; }
    }
}
