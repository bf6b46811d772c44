using UnityEngine;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;

/// <summary>
/// Represent a message from UniWebView.
/// </summary>
/// <remarks>
/// You can get a UniWebViewMessage from <c>OnReceivedMessage</c> event.
/// </remarks>
public struct UniWebViewMessage
{
    /// <summary>
    /// Initializes a new UniWebViewMessage with the raw message string from webpage.
    /// </summary>
    public UniWebViewMessage(string rawMessage) : this()
    {
        this.rawMessage = rawMessage;

        // Splitting on "://" leaves the scheme in the first part; with no "://" the array has one
        // element and scheme, path and args all stay null.
        var schemeParts = rawMessage.Split(new[]{ "://" }, System.StringSplitOptions.None);
        if (schemeParts.Length >= 2)
        {
            this.scheme = schemeParts[0];
            var pathAndQuery = string.Empty;
            for (int i = 1; i < schemeParts.Length; i++)
            {
                pathAndQuery += schemeParts[i];
            }
            // Only the text between the first and second "?" is parsed as the query; anything
            // after a second "?" is ignored.
            var queryParts = pathAndQuery.Split("?"[0]);
            this.path = queryParts[0].TrimEnd("/"[0]);
            this.args = new Dictionary<string, string>();
            if (queryParts.Length>1)
            {
                var pairs = queryParts[1].Split("&"[0]);
                foreach (var item in pairs)
                {
                    var keyValue = item.Split("="[0]);
                    // Items without "=" are skipped, and text after a second "=" is lost. A
                    // repeated key keeps its last value.
                    if (keyValue.Length > 1)
                    {
                        // Only values are unescaped; keys are used as written.
                        this.args[keyValue[0]] = WWW.UnEscapeURL(keyValue[1]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The raw message string which is passed by shouldStartLoadWithRequest from the web content.
    /// </summary>
    public string rawMessage { get; private set; }

    /// <summary>
    /// The scheme of the message, it should be "uniwebview" for a valid message.
    /// </summary>
    public string scheme { get; private set; }

    /// <summary>
    /// The action path of this message.
    /// </summary>
    public string path { get; private set; }

    /// <summary>
    /// Arguments of the message, it is a Dictionary class with key-value pairs presentation of all URL query strings in the message.
    /// </summary>
    public Dictionary<string, string> args { get; private set; }
}
