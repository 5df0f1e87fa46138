// Stands in for the GameScribe records API (api.php) that GameScribe and GameScribeConnector post to.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Services
{
    /// <summary>
    /// action=register (key, mode, optional userID) remembers the registration; action=save (data)
    /// appends one record; action=list answers the records as a JSON array, each parsed as JSON
    /// where it parses, else as a string. Every answer but list is plain text.
    /// </summary>
    internal class RecordsApi
    {
        private readonly object _lock = new object();
        private readonly List<string> _records = new List<string>();
        private readonly List<string> _registrations = new List<string>();

        public IReadOnlyList<string> Records
        {
            get { lock (_lock) return _records.ToArray(); }
        }

        public IReadOnlyList<string> Registrations
        {
            get { lock (_lock) return _registrations.ToArray(); }
        }

        public Reply Handle(Request req)
        {
            string action = req.Field("action");
            switch (action)
            {
                case "register":
                    string key = req.Field("key");
                    string mode = req.Field("mode");
                    if (key == null || mode == null)
                        return Reply.Text(400, "register needs key and mode");
                    lock (_lock)
                        _registrations.Add(key + "|" + mode + "|" + (req.Field("userID") ?? ""));
                    return Reply.Text(200, "ok");
                case "save":
                    string data = req.Field("data");
                    if (data == null)
                        return Reply.Text(400, "save needs data");
                    lock (_lock)
                        _records.Add(data);
                    return Reply.Text(200, "ok");
                case "list":
                    return Reply.Of(200, listJson(), "application/json; charset=utf-8");
                default:
                    return Reply.Text(400, "unknown action: " + (action ?? "(none)"));
            }
        }

        private string listJson()
        {
            MemoryStream buffer = new MemoryStream();
            JsonWriterOptions options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            using (Utf8JsonWriter w = new Utf8JsonWriter(buffer, options))
            {
                w.WriteStartArray();
                foreach (string record in Records)
                {
                    JsonDocument doc = null;
                    try
                    {
                        doc = JsonDocument.Parse(record);
                    }
                    catch (JsonException)
                    {
                    }
                    if (doc == null)
                        w.WriteStringValue(record);
                    else
                        using (doc)
                            doc.RootElement.WriteTo(w);
                }
                w.WriteEndArray();
            }
            return Encoding.UTF8.GetString(buffer.ToArray());
        }
    }
}
