using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace TelteRex.LitJson
{
    /// <summary>
    /// Writes JSON text token by token; the mapper and the registered exporters write through it.
    /// The text itself is produced by the framework's Utf8JsonWriter.
    /// </summary>
    public class JsonWriter
    {
        private readonly MemoryStream _stream = new MemoryStream();
        private readonly Utf8JsonWriter _w;

        public JsonWriter()
        {
            _w = new Utf8JsonWriter(_stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }

        public void Write(bool value) { _w.WriteBooleanValue(value); }
        public void Write(int value) { _w.WriteNumberValue(value); }
        public void Write(long value) { _w.WriteNumberValue(value); }
        public void Write(ulong value) { _w.WriteNumberValue(value); }
        public void Write(float value) { Write((double)value, value); }
        public void Write(double value) { Write(value, value); }
        public void Write(decimal value) { _w.WriteNumberValue(value); }

        /// <summary>NaN and infinities, which JSON numbers can't hold, are written as strings ("NaN", "Infinity").</summary>
        private void Write(double d, IFormattable value)
        {
            if (double.IsNaN(d) || double.IsInfinity(d))
                _w.WriteStringValue(value.ToString(null, CultureInfo.InvariantCulture));
            else if (value is float)
                _w.WriteNumberValue((float)value);
            else
                _w.WriteNumberValue(d);
        }

        /// <summary>Writes a string, or a JSON null for null.</summary>
        public void Write(string value)
        {
            if (value == null)
                _w.WriteNullValue();
            else
                _w.WriteStringValue(value);
        }

        public void WritePropertyName(string name) { _w.WritePropertyName(name); }
        public void WriteObjectStart() { _w.WriteStartObject(); }
        public void WriteObjectEnd() { _w.WriteEndObject(); }
        public void WriteArrayStart() { _w.WriteStartArray(); }
        public void WriteArrayEnd() { _w.WriteEndArray(); }

        /// <summary>The text written so far.</summary>
        public override string ToString()
        {
            _w.Flush();
            return Encoding.UTF8.GetString(_stream.GetBuffer(), 0, (int)_stream.Length);
        }
    }
}
