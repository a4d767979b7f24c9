// Stand-in for Aspose.Email's PST store (not served, paid; no package writes PST): one zip file at
// the path, holding one .eml per item and "index.txt" (store name, folder tree, item classes).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Aspose.Email.Mapi;

namespace Aspose.Email.Storage.Pst
{
    public enum FileFormatVersion
    {
        Unicode
    }

    public enum StandardIpmFolder
    {
        Unspecified,
        Inbox,
        SentItems,
        DeletedItems,
        Appointments,
        Contacts,
        Journal,
        Notes,
        Tasks
    }

    public class MessageStore
    {
        internal MessageStore()
        {
            DisplayName = string.Empty;
        }

        public string DisplayName { get; private set; }

        public void ChangeDisplayName(string name)
        {
            DisplayName = name ?? string.Empty;
        }
    }

    /// <summary>
    /// The store is read and changed in memory by ZipArchive and written to its file on Dispose.
    /// </summary>
    public class PersonalStorage : IDisposable
    {
        private const string IndexName = "index.txt";
        private static readonly string[] PredefinedClasses = { "IPF.Note", "IPF.Note", "IPF.Note", "IPF.Note", "IPF.Appointment", "IPF.Contact", "IPF.Journal", "IPF.StickyNote", "IPF.Task" };
        private readonly FileStream file;
        private readonly ZipArchive zip;
        private readonly List<FolderInfo> folders = new List<FolderInfo>();
        private FileFormatVersion version;
        private int nextItem;

        private PersonalStorage(FileStream file)
        {
            this.file = file;
            zip = new ZipArchive(file, ZipArchiveMode.Update);
            Store = new MessageStore();
            RootFolder = new FolderInfo(this, 0, null, string.Empty, "IPF.Note", null);
            folders.Add(RootFolder);
        }

        public MessageStore Store { get; private set; }

        /// <summary>
        /// The top of the folder tree: the same object on every call.
        /// </summary>
        public FolderInfo RootFolder { get; private set; }

        /// <summary>
        /// A new, empty store; an existing file at the path is replaced.
        /// </summary>
        public static PersonalStorage Create(string path, FileFormatVersion version)
        {
            PersonalStorage pst = new PersonalStorage(new FileStream(path, FileMode.Create, FileAccess.ReadWrite));
            pst.version = version;
            return pst;
        }

        /// <summary>
        /// Opens a store written by Create, for reading and adding.
        /// </summary>
        public static PersonalStorage FromFile(string path)
        {
            PersonalStorage pst = new PersonalStorage(new FileStream(path, FileMode.Open, FileAccess.ReadWrite));
            ZipArchiveEntry index = pst.zip.GetEntry(IndexName);
            if (index == null)
                throw new InvalidDataException("Not a store: " + path);
            using (StreamReader reader = new StreamReader(index.Open(), Encoding.UTF8))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] f = line.Split('\t').Select(Uri.UnescapeDataString).ToArray();
                    if (f[0] == "S")
                    {
                        pst.Store.ChangeDisplayName(f[1]);
                        pst.version = (FileFormatVersion)Enum.Parse(typeof(FileFormatVersion), f[2]);
                    }
                    else if (f[0] == "F")
                    {
                        FolderInfo parent = pst.folders.First(x => x.Id == int.Parse(f[2]));
                        StandardIpmFolder? predefined = f[3].Length > 0 ? (StandardIpmFolder?)Enum.Parse(typeof(StandardIpmFolder), f[3]) : null;
                        pst.folders.Add(parent.Add(new FolderInfo(pst, int.Parse(f[1]), parent, f[5], f[4], predefined)));
                    }
                    else if (f[0] == "M")
                    {
                        pst.folders.First(x => x.Id == int.Parse(f[1])).Items.Add(new MessageInfo(f[2], f[3], f[4]));
                        pst.nextItem++;
                    }
                }
            }
            return pst;
        }

        /// <summary>
        /// The root's folder of that kind. It is returned when it exists under this name; a kind
        /// that the store already has under another name throws InvalidOperationException.
        /// </summary>
        public FolderInfo CreatePredefinedFolder(string name, StandardIpmFolder folder)
        {
            FolderInfo existing = GetPredefinedFolder(folder);
            if (existing != null && string.Equals(existing.DisplayName, name, StringComparison.OrdinalIgnoreCase))
                return existing;
            if (existing != null)
                throw new InvalidOperationException("The store already has the " + folder + " folder: " + existing.DisplayName);
            return RootFolder.AddFolder(name, PredefinedClasses[(int)folder], folder);
        }

        /// <summary>
        /// The folder made by CreatePredefinedFolder for that kind, or null.
        /// </summary>
        public FolderInfo GetPredefinedFolder(StandardIpmFolder folder)
        {
            return folders.FirstOrDefault(f => f.Predefined == folder);
        }

        /// <summary>
        /// Writes the index and the file; later calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (!file.CanWrite)
                return;
            ZipArchiveEntry old = zip.GetEntry(IndexName);
            if (old != null)
                old.Delete();
            using (StreamWriter w = new StreamWriter(zip.CreateEntry(IndexName).Open(), new UTF8Encoding(false)))
            {
                w.WriteLine(Line("S", Store.DisplayName, version.ToString()));
                foreach (FolderInfo f in folders.Skip(1))
                    w.WriteLine(Line("F", f.Id.ToString(), f.Parent.Id.ToString(), f.Predefined.ToString(), f.ContainerClass, f.DisplayName));
                foreach (FolderInfo f in folders)
                {
                    foreach (MessageInfo m in f.Items)
                        w.WriteLine(Line("M", f.Id.ToString(), m.Entry, m.MessageClass, m.Subject));
                }
            }
            zip.Dispose();
            file.Dispose();
        }

        private static string Line(params string[] fields)
        {
            return string.Join("\t", fields.Select(Uri.EscapeDataString));
        }

        internal FolderInfo NewFolder(FolderInfo parent, string name, string containerClass, StandardIpmFolder? predefined)
        {
            FolderInfo f = new FolderInfo(this, folders.Max(x => x.Id) + 1, parent, name, containerClass, predefined);
            folders.Add(f);
            return f;
        }

        internal MessageInfo AddItem(FolderInfo folder, IMapiMessageItem item)
        {
            string entry = folder.Id + "/" + (++nextItem) + ".eml";
            using (Stream s = zip.CreateEntry(entry).Open())
            {
                MapiMessage message = item as MapiMessage;
                if (message != null)
                    s.Write(message.MimeBytes, 0, message.MimeBytes.Length);
                else
                    item.ToMailMessage().ToMime().WriteTo(s);
            }
            return new MessageInfo(entry, item.MessageClass, item.Subject ?? string.Empty);
        }
    }

    public class FolderInfo
    {
        private readonly PersonalStorage store;
        private readonly List<FolderInfo> children = new List<FolderInfo>();

        internal FolderInfo(PersonalStorage store, int id, FolderInfo parent, string name, string containerClass, StandardIpmFolder? predefined)
        {
            this.store = store;
            Id = id;
            Parent = parent;
            DisplayName = name;
            ContainerClass = containerClass;
            Predefined = predefined;
            Items = new List<MessageInfo>();
        }

        internal int Id { get; private set; }
        internal FolderInfo Parent { get; private set; }
        internal StandardIpmFolder? Predefined { get; private set; }
        internal List<MessageInfo> Items { get; private set; }

        public string DisplayName { get; private set; }

        public string ContainerClass { get; private set; }

        /// <summary>
        /// A new sub-folder for mail; an empty name or one the folder already has throws.
        /// </summary>
        public FolderInfo AddSubFolder(string name)
        {
            return AddSubFolder(name, "IPF.Note");
        }

        public FolderInfo AddSubFolder(string name, string containerClass)
        {
            return AddFolder(name, containerClass, null);
        }

        internal FolderInfo AddFolder(string name, string containerClass, StandardIpmFolder? predefined)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentException("A folder needs a name.");
            if (GetSubFolder(name, true) != null)
                throw new InvalidOperationException("The folder already exists: " + name);
            return Add(store.NewFolder(this, name, containerClass, predefined));
        }

        internal FolderInfo Add(FolderInfo child)
        {
            children.Add(child);
            return child;
        }

        /// <summary>
        /// The sub-folder of that name, or null.
        /// </summary>
        public FolderInfo GetSubFolder(string name, bool ignoreCase)
        {
            return children.FirstOrDefault(f => string.Equals(f.DisplayName, name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal));
        }

        public FolderInfoCollection GetSubFolders()
        {
            return new FolderInfoCollection(children.ToList());
        }

        public void AddMessage(MapiMessage message)
        {
            AddMapiMessageItem(message);
        }

        public void AddMapiMessageItem(IMapiMessageItem item)
        {
            Items.Add(store.AddItem(this, item));
        }

        public MessageInfoCollection GetContents()
        {
            return new MessageInfoCollection(Items.ToList());
        }
    }

    public class FolderInfoCollection : ReadOnlyCollection<FolderInfo>
    {
        internal FolderInfoCollection(IList<FolderInfo> list) : base(list)
        {
        }
    }

    public class MessageInfo
    {
        internal MessageInfo(string entry, string messageClass, string subject)
        {
            Entry = entry;
            MessageClass = messageClass;
            Subject = subject;
        }

        internal string Entry { get; private set; }

        public string MessageClass { get; private set; }

        public string Subject { get; private set; }
    }

    public class MessageInfoCollection : ReadOnlyCollection<MessageInfo>
    {
        internal MessageInfoCollection(IList<MessageInfo> list) : base(list)
        {
        }
    }
}
