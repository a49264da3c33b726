// Stand-in for the maker's X.CommLib (not served anywhere): settings base, string comparison and JSON on Newtonsoft.Json.
namespace X.CommLib.Miscellaneous
{
    using System;
    using Newtonsoft.Json;

    public abstract class AppConfigReader
    {
    }

    public static class StringExtensions
    {
        public static bool Same(this string value, string other, bool ignoreCase)
        {
            return string.Equals(value, other, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }
    }

    public class ObjectDetailOutput
    {
        private readonly object value;

        public ObjectDetailOutput(object value)
        {
            this.value = value;
        }

        public string SaveToJsonString(bool indented)
        {
            return JsonConvert.SerializeObject(this.value, indented ? Formatting.Indented : Formatting.None);
        }

        public static T LoadFromJsonString<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
