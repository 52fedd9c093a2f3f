// Stand-in for NGUI's Localization: Get(key) from Resources/Localization.txt when there is one, else the key.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    static Dictionary<string, string> mDictionary;

    public static string Get(string key)
    {
        if (key == null) return null;
        if (mDictionary == null) Load();
        return mDictionary.TryGetValue(key, out var val) ? val : key;
    }

    static void Load()
    {
        mDictionary = new Dictionary<string, string>();
        var asset = Resources.Load<TextAsset>("Localization");
        if (asset == null) return;
        var lines = asset.text.Replace("\r\n", "\n").Split('\n');
        bool csv = lines.Length > 0 && lines[0].TrimStart().StartsWith("KEY,");
        for (int i = csv ? 1 : 0; i < lines.Length; ++i)
        {
            var line = lines[i];
            if (line.Trim().Length == 0 || line.StartsWith("//")) continue;
            string key, val;
            if (csv)
            {
                var cols = SplitCsv(line);
                if (cols.Count < 2) continue;
                // Always the first language column, while NGUI reads the column of the selected
                // language.
                key = cols[0];
                val = cols[1];
            }
            else
            {
                int eq = line.IndexOf('='), comma = line.IndexOf(',');
                int at = eq < 0 ? comma : comma < 0 ? eq : System.Math.Min(eq, comma);
                if (at < 0) continue;
                key = line.Substring(0, at).Trim();
                val = line.Substring(at + 1).Trim();
            }
            if (key.Length > 0) mDictionary[key] = val.Replace("\\n", "\n");
        }
    }

    static List<string> SplitCsv(string line)
    {
        var cols = new List<string>();
        var sb = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < line.Length; ++i)
        {
            char c = line[i];
            if (quoted)
            {
                if (c != '"') sb.Append(c);
                else if (i + 1 < line.Length && line[i + 1] == '"') { sb.Append('"'); ++i; }
                else quoted = false;
            }
            else if (c == '"') quoted = true;
            else if (c == ',') { cols.Add(sb.ToString()); sb.Clear(); }
            else sb.Append(c);
        }
        cols.Add(sb.ToString());
        return cols;
    }
}
