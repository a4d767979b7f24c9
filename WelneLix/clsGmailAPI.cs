using System;
using System.IO;
using System.Threading;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Gmail.v1;
using Google.Apis.Services;
using Google.Apis.Util.Store;

namespace WelneLix
{
    public static class clsGmailAPI
    {
        /// <summary>
        /// Signs the account in to Gmail with the client secrets file in installPath (tokens kept in
        /// outputDir) and returns the service the upload goes through. On success clientSecret holds
        /// the client secret; on failure it stays empty and null is returned.
        /// </summary>
        public static GmailService GmailConnection(string cliendID, string EASIP, string tenantID, string environment, string account, string installPath, string serialID, ref string clientSecret, ref UserCredential credential, string outputDir)
        {
            try
            {
                ClientSecrets secrets;
                using (FileStream stream = new FileStream(Path.Combine(installPath, "credentials.json"), FileMode.Open, FileAccess.Read))
                {
                    secrets = GoogleClientSecrets.FromStream(stream).Secrets;
                }
                // A token already in the store is used as it is; otherwise the browser sign-in runs
                credential = GoogleWebAuthorizationBroker.AuthorizeAsync(secrets, new[] { GmailService.Scope.GmailModify, GmailService.Scope.GmailLabels }, account, CancellationToken.None, new FileDataStore(outputDir, true)).Result;
                GmailService service = new GmailService(new BaseClientService.Initializer { HttpClientInitializer = credential, ApplicationName = "WelneLix" });
                clientSecret = secrets.ClientSecret ?? string.Empty;
                return service;
            }
            catch
            {
                clientSecret = string.Empty;
                return null;
            }
        }
    }
}
