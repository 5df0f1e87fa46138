// Stand-in for AndroidDeepLink, the Android plug-in that hands the app the URL it was launched
// with (NativeInterfaceReceiver.cs reads the sim name and user id from it). Off a device there is
// no launch URL, so it answers "null", like the plug-in, unless one is set: AndroidDeepLink.URL
// (for tests) or else the environment variable STATSIMS_DEEPLINK, read on each call.
// Example: "statsims://open?simName=stat_dice&userID=u42".

public static class AndroidDeepLink
{
    /// <summary>
    /// The environment variable that holds the launch URL when URL is not set.
    /// </summary>
    private const string ENV_VAR = "STATSIMS_DEEPLINK";

    /// <summary>
    /// When not null, this is the launch URL and the environment variable is ignored; set it to ""
    /// to force "no link".
    /// </summary>
    public static string URL { get; set; }

    /// <summary>
    /// The launch URL, or the text "null" when there is none (the receiver compares with "null").
    /// </summary>
    public static string GetURL()
    {
        string url = currentURL();
        return string.IsNullOrEmpty(url) ? "null" : url;
    }

    /// <summary>
    /// The decoded value of key in the launch URL's query string; "" when the key is there with no
    /// value, and "null" when there is no URL or no such key, the same "none" as GetURL.
    /// </summary>
    public static string GetValueInString(string key)
    {
        string url = currentURL();
        if (string.IsNullOrEmpty(url) || key == null)
        {
            return "null";
        }

        int queryStart = url.IndexOf('?');
        if (queryStart < 0)
        {
            return "null";
        }
        string query = url.Substring(queryStart + 1);
        int fragmentStart = query.IndexOf('#');
        if (fragmentStart >= 0)
        {
            query = query.Substring(0, fragmentStart);
        }

        // The first pair whose name matches (case-sensitive) wins.
        foreach (string pair in query.Split('&'))
        {
            int equals = pair.IndexOf('=');
            string name = equals < 0 ? pair : pair.Substring(0, equals);
            if (System.Uri.UnescapeDataString(name) == key)
            {
                return equals < 0 ? "" : System.Uri.UnescapeDataString(pair.Substring(equals + 1));
            }
        }
        return "null";
    }

    private static string currentURL()
    {
        if (URL != null)
        {
            return URL;
        }
        return System.Environment.GetEnvironmentVariable(ENV_VAR);
    }
}
