using Newtonsoft.Json;

namespace Common.Utilities.Helpers
{
    /// <summary>
    /// JSON through Newtonsoft.Json. GetJson fills properties typed object with the JToken it reads,
    /// so their ToString() gives the JSON of that part back.
    /// </summary>
    public static class JsonHelper
    {
        public static string GetJsonString(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>As GetJsonString, with dates written "yyyy-MM-dd HH:mm:ss" (the platform's form).</summary>
        public static string GetJsonStringFormartTime(object obj)
        {
            return JsonConvert.SerializeObject(obj, new JsonSerializerSettings { DateFormatString = "yyyy-MM-dd HH:mm:ss" });
        }

        /// <summary>The object read from the JSON text; null for empty text.</summary>
        public static T GetJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json ?? "");
        }
    }
}
