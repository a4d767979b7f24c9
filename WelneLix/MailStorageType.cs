namespace WelneLix
{
    /// <summary>
    /// Targets by the codes ReadFolderStructure is called with (11 from the Office 365 upload,
    /// 21 from the IMAP upload).
    /// </summary>
    public enum MailStorageType
    {
        Exchange365 = 11,
        IMAP = 21
    }
}
