// Replacement for LitJson's JsonReader and JsonException. Not LitJson's code: written from the game's calls,
// which only hand a reader over JSON text to JsonMapper.ToObject(new JsonReader(text)); the text is parsed
// there (by System.Text.Json). JsonException is what LitJson throws for text that is not JSON or a value
// that does not fit the type asked for.
using System;
using System.IO;

namespace LitJson
{
    public class JsonReader
    {
        readonly TextReader reader;

        public JsonReader(string json_text) : this(new StringReader(json_text ?? "")) { }
        public JsonReader(TextReader reader) { this.reader = reader ?? throw new ArgumentNullException(nameof(reader)); }

        // The rest of the input, consumed by JsonMapper.
        internal string ReadToEnd() => reader.ReadToEnd();
    }

    public class JsonException : Exception
    {
        public JsonException(string message) : base(message) { }
        public JsonException(string message, Exception inner_exception) : base(message, inner_exception) { }
    }
}
