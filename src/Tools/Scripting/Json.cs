using System.Collections.Generic;
using System.IO;

namespace Quaratia.Tools.Scripting {
    /// <summary>
    /// Writes small key and value sets as JSON text for generated scripts.
    /// </summary>
    internal static class Json {
        /// <summary>
        /// One JSON object on one line, the keys in the order given, every value a string. For
        /// example {"color":"#FF0000"}.
        /// </summary>
        public static string GetJson(IEnumerable<KeyValuePair<string, string>> values) {
            var text = new StringWriter();
            var writer = new JsonWriter(text);
            writer.StartObject(false);
            foreach (var pair in values)
                writer.WriteKeyAndValue(pair.Key, pair.Value);
            writer.FinishObject();
            return text.ToString();
        }
    }
}
