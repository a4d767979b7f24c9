using System;
using System.Text;

namespace WelneLix.Tests
{
    /// <summary>Mail files made for the tests.</summary>
    public static class Samples
    {
        // An mbox file with one message per subject, sent from 4 March 2024 on, one a day
        public static string Mbox(params string[] subjects)
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < subjects.Length; i++)
            {
                text.Append("From alice@example.test Mon Mar  " + (4 + i % 20) + " 10:00:00 2024\n");
                text.Append("From: Alice <alice@example.test>\nTo: Bob <bob@example.test>\n");
                text.Append("Subject: " + subjects[i] + "\n");
                text.Append("Date: " + new DateTime(2024, 3, 4 + i % 20, 10, 0, 0).ToString("ddd, dd MMM yyyy HH:mm:ss") + " +0000\n");
                text.Append("Message-ID: <m" + i + "." + subjects[i].GetHashCode() + "@example.test>\n\n");
                text.Append("Body of " + subjects[i] + "\n\n");
            }
            return text.ToString();
        }
    }
}
