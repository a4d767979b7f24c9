namespace WelneLix
{
    /// <summary>
    /// Another name for the hidden strings; see EncodedStrings.
    /// </summary>
    public static class localize
    {
        public static string Get(int key)
        {
            return EncodedStrings.Get(key);
        }
    }
}
