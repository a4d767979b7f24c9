namespace WelneLix
{
    /// <summary>
    /// Holds the program's hidden strings. Their texts are not part of this tree, so each key
    /// stands for itself as a visible placeholder, "[" + key + "]".
    /// </summary>
    public static class EncodedStrings
    {
        public static string Get(object key)
        {
            return "[" + key + "]";
        }
    }
}
