// Stand-in for the Facebook SDK's GraphUtil (namespace Facebook.Unity): reading a picture's URL out of a Graph API
// reply's JSON text.
using System.Text.Json;

namespace Facebook.Unity
{
    public static class GraphUtil
    {
        /// <summary>The url of {"picture":{"data":{"url":...}}} (or of a bare {"data":{"url":...}}); null when absent.</summary>
        public static string DeserializePictureURL(string response)
        {
            if (string.IsNullOrEmpty(response))
                return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(response))
                {
                    JsonElement e = doc.RootElement, picture, data, url;
                    if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("picture", out picture))
                        e = picture;
                    if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("data", out data) && data.ValueKind == JsonValueKind.Object
                        && data.TryGetProperty("url", out url) && url.ValueKind == JsonValueKind.String)
                        return url.GetString();
                }
            }
            catch (JsonException)
            {
            }
            return null;
        }
    }
}
