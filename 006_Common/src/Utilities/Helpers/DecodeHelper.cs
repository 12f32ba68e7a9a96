namespace Common.Utilities.Helpers
{
    public static class DecodeHelper
    {
        /// <summary>The text form-encoded in UTF-8 (space as +), for query strings sent to the devices.</summary>
        public static string UrlEncode(string text)
        {
            return HttpHelper.UrlEncode(text, true);
        }
    }
}
