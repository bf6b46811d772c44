using System;

namespace TelteRex.LitJson
{
    /// <summary>Thrown when JSON text can't be read or a value can't be mapped to the asked type.</summary>
    public class JsonException : Exception
    {
        public JsonException(string message) : base(message) { }

        public JsonException(string message, Exception inner) : base(message, inner) { }
    }
}
