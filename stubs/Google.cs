// Stand-in for Google.Apis.Gmail.v1 and Google.Apis.PeopleService.v1 (not served): the scope names,
// and a Gmail service that keeps what is sent to it under WELNELIX_GMAIL_ROOT (default
// <temp>/WelneLix.Gmail): a folder per user id, a folder per label (its name is its id), an .eml per message.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Google.Apis.Gmail.v1.Data;
using Google.Apis.Services;
using WelneLix.Stubs;

namespace Google.Apis.Gmail.v1
{
    public class GmailService
    {
        /// <summary>
        /// Nothing of the initializer is needed by the local store.
        /// </summary>
        public GmailService(BaseClientService.Initializer initializer)
        {
            Users = new UsersResource(LocalStore.Root("WELNELIX_GMAIL_ROOT", "WelneLix.Gmail"));
        }

        public UsersResource Users { get; private set; }

        public static class Scope
        {
            public const string GmailReadonly = "https://www.googleapis.com/auth/gmail.readonly";
            public const string GmailLabels = "https://www.googleapis.com/auth/gmail.labels";
            public const string GmailModify = "https://www.googleapis.com/auth/gmail.modify";
            public const string GmailCompose = "https://www.googleapis.com/auth/gmail.compose";
            public const string GmailSend = "https://www.googleapis.com/auth/gmail.send";
        }
    }

    /// <summary>
    /// A call, made by Execute.
    /// </summary>
    public class GmailRequest<T>
    {
        private readonly Func<T> call;

        internal GmailRequest(Func<T> call)
        {
            this.call = call;
        }

        public T Execute()
        {
            return call();
        }
    }

    public class UsersResource
    {
        internal UsersResource(string root)
        {
            Messages = new MessagesResource(root);
            Labels = new LabelsResource(root);
        }

        public MessagesResource Messages { get; private set; }

        public LabelsResource Labels { get; private set; }

        internal static string Folder(string root, string userId, string labelId)
        {
            string path = Path.Combine(root, LocalStore.Escape(userId));
            return labelId == null ? path : Path.Combine(path, LocalStore.Escape(labelId));
        }
    }

    public class MessagesResource
    {
        private readonly string root;

        internal MessagesResource(string root)
        {
            this.root = root;
        }

        /// <summary>
        /// Keeps the message (Raw: MIME in base64url) in the folder of each of its labels, or in
        /// the user's folder when it has none.
        /// </summary>
        public GmailRequest<Message> Insert(Message body, string userId)
        {
            return new GmailRequest<Message>(() =>
            {
                string raw = body.Raw.Replace('-', '+').Replace('_', '/');
                byte[] mime = Convert.FromBase64String(raw.PadRight(raw.Length + (4 - raw.Length % 4) % 4, '='));
                string id = Guid.NewGuid().ToString("N");
                IList<string> labels = body.LabelIds ?? new List<string>();
                foreach (string folder in labels.Count > 0 ? labels.Select(l => UsersResource.Folder(root, userId, l)) : new[] { UsersResource.Folder(root, userId, null) })
                {
                    Directory.CreateDirectory(folder);
                    File.WriteAllBytes(Path.Combine(folder, id + ".eml"), mime);
                }
                return body;
            });
        }
    }

    public class LabelsResource
    {
        private readonly string root;

        internal LabelsResource(string root)
        {
            this.root = root;
        }

        public GmailRequest<ListLabelsResponse> List(string userId)
        {
            return new GmailRequest<ListLabelsResponse>(() =>
            {
                string user = UsersResource.Folder(root, userId, null);
                List<Label> labels = Directory.Exists(user) ? Directory.GetDirectories(user).Select(d => LocalStore.Unescape(Path.GetFileName(d)))
                    .Select(n => new Label { Id = n, Name = n }).ToList() : new List<Label>();
                return new ListLabelsResponse { Labels = labels };
            });
        }

        /// <summary>
        /// A new label; a name the user already has throws, as Gmail refuses it.
        /// </summary>
        public GmailRequest<Label> Create(Label body, string userId)
        {
            return new GmailRequest<Label>(() =>
            {
                string folder = UsersResource.Folder(root, userId, body.Name);
                if (Directory.Exists(folder))
                    throw new InvalidOperationException("Label name exists or conflicts: " + body.Name);
                Directory.CreateDirectory(folder);
                return new Label { Id = body.Name, Name = body.Name };
            });
        }
    }
}

namespace Google.Apis.Gmail.v1.Data
{
    public class Message
    {
        public string Raw { get; set; }
        public IList<string> LabelIds { get; set; }
    }

    public class Label
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    public class ListLabelsResponse
    {
        public IList<Label> Labels { get; set; }
    }
}

namespace Google.Apis.PeopleService.v1
{
    public static class PeopleServiceService
    {
        public static class Scope
        {
            public const string Contacts = "https://www.googleapis.com/auth/contacts";
            public const string UserinfoEmail = "https://www.googleapis.com/auth/userinfo.email";
            public const string UserinfoProfile = "https://www.googleapis.com/auth/userinfo.profile";
        }
    }
}
