using System.Collections.Generic;

/// <summary>
/// String parameters that live across scene loads.
/// </summary>
public static class Scenes
{
    public static Dictionary<string, string> parameters = new Dictionary<string, string>();

    /// <summary>
    /// An unset key reads as an empty string.
    /// </summary>
    public static string getParam(string key)
    {
        string value;
        return parameters.TryGetValue(key, out value) ? value : "";
    }

    public static void setParam(string key, string value)
    {
        parameters[key] = value;
    }
}
