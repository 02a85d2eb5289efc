using System;
using System.Collections.Generic;

/// <summary>
/// Reads INI text (AssetsList_N.ini): "[Section]" lines, then "key=value" lines; lines starting
/// with ';' or '#' are comments. Names match ignoring case.
/// </summary>
public static class MyIniFile
{
    /// <summary>
    /// Sets value to the key's value in section; leaves it as it is when there is none.
    /// </summary>
    public static void GetSectionsValue(string iniText, string section, string key, ref string value)
    {
        Dictionary<string, string> items = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        GetAllSectionsItems(iniText, section, ref items);
        string found;
        if (items.TryGetValue(key, out found))
        {
            value = found;
        }
    }

    /// <summary>
    /// Adds every key and value of section to items, in file order.
    /// </summary>
    public static void GetAllSectionsItems(string iniText, string section, ref Dictionary<string, string> items)
    {
        if (string.IsNullOrEmpty(iniText))
        {
            return;
        }
        bool inSection = false;
        foreach (string rawLine in iniText.Split('\n'))
        {
            string line = rawLine.Trim();
            if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#"))
            {
                continue;
            }
            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                continue;
            }
            int index = line.IndexOf('=');
            if (inSection && index > 0)
            {
                items[line.Substring(0, index).Trim()] = line.Substring(index + 1).Trim();
            }
        }
    }
}
