namespace WelneLix
{
    /// <summary>
    /// Another name for the hidden strings; see EncodedStrings.
    /// </summary>
    public static class LicensingClass
    {
        public static string H(string key)
        {
            return EncodedStrings.Get(key);
        }
    }
}
