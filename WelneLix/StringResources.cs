namespace WelneLix
{
    /// <summary>
    /// Another name for the hidden strings; see EncodedStrings.
    /// </summary>
    public class StringResources
    {
        public static readonly StringResources Instance = new StringResources();

        public string GetString(int key)
        {
            return EncodedStrings.Get(key);
        }
    }
}
