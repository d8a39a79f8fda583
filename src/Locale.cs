using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts, read from the string table Resources/Locale/&lt;locale code&gt;, one KEY=text
/// a line. A key the table lacks reads as the key itself.
/// </summary>
public class Locale
{
    static Dictionary<string, string> s_strings;

    public static void init()
    {
        s_strings = new Dictionary<string, string>();
        TextAsset table = Resources.Load("Locale/" + getLocaleCode()) as TextAsset;
        if (table == null)
        {
            Debug.Log("Locale: no string table for " + getLocaleCode());
            return;
        }
        foreach (string line in table.text.Split('\n'))
        {
            int eq = line.IndexOf('=');
            if (eq > 0)
            {
                s_strings[line.Substring(0, eq)] = line.Substring(eq + 1).TrimEnd('\r');
            }
        }
    }

    public static string getString(string key)
    {
        if (s_strings == null)
        {
            init();
        }
        string text;
        return s_strings.TryGetValue(key, out text) ? text : key;
    }

    public static string getLocaleCode()
    {
        return "en";
    }
}
