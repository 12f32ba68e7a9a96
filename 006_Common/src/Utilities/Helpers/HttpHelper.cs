using System;
using System.IO;
using System.Net;
using System.Text;

namespace Common.Utilities.Helpers
{
    /// <summary>Plain HTTP calls; the answer is read as UTF-8 text. Errors (HTTP status, timeout) throw WebException.</summary>
    public static class HttpHelper
    {
        /// <summary>GET url; data, when given, is added to the query string ("a=1&amp;b=2").</summary>
        public static string Get(string url, int timeout, string data = "")
        {
            if (!string.IsNullOrEmpty(data)) url += (url.Contains("?") ? "&" : "?") + data;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "GET";
            request.Timeout = timeout;
            return ReadText(request);
        }

        /// <summary>POST to url with an empty form body.</summary>
        public static string Post(string url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = 0;
            return ReadText(request);
        }

        /// <summary>
        /// The text form-encoded in UTF-8 (space as +); upper keeps the %XX escapes in upper case
        /// ("%E4%B8%AD"), otherwise they are written in lower case ("%e4%b8%ad").
        /// </summary>
        public static string UrlEncode(string text, bool upper)
        {
            string encoded = WebUtility.UrlEncode(text ?? "");
            if (upper) return encoded;
            StringBuilder sb = new StringBuilder(encoded);
            for (int i = 0; i < sb.Length - 2; i++)
            {
                if (sb[i] == '%')
                {
                    sb[i + 1] = char.ToLowerInvariant(sb[i + 1]);
                    sb[i + 2] = char.ToLowerInvariant(sb[i + 2]);
                }
            }
            return sb.ToString();
        }

        /// <summary>The body of a GET to url as bytes (a photo on the platform).</summary>
        public static byte[] GetByteByRemoteURL(string url)
        {
            using (WebClient client = new WebClient())
            {
                return client.DownloadData(url);
            }
        }

        private static string ReadText(HttpWebRequest request)
        {
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
