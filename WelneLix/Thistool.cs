namespace WelneLix
{
    /// <summary>
    /// Another name for the hidden strings; see EncodedStrings.
    /// </summary>
    public static class Thistool
    {
        public static string ReturnString(int key)
        {
            return EncodedStrings.Get(key);
        }
    }
}
