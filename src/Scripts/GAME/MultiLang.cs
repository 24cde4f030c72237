using System.Collections.Generic;
using System.Text;
using UnityEngine;

// The string table: Get(key) is the text of a key; Format(format, args) puts the text of each `key` in the
// format and then the arguments, as string.Format does. A key that the table lacks stands for itself.
public static class MultiLang
{
    private static Dictionary<string, string> ms_texts = new Dictionary<string, string>();

    // Reads Resources/MultiLang: one "key=text" a line; "\n" in a text is a line break.
    public static void Init()
    {
        ms_texts.Clear();
        TextAsset asset = Resources.Load("MultiLang") as TextAsset;
        foreach (string line in asset.text.Split('\n'))
        {
            string l = line.TrimEnd('\r');
            int eq = l.IndexOf('=');
            if (eq <= 0 || l.StartsWith("#"))
            {
                continue;
            }
            ms_texts[l.Substring(0, eq)] = l.Substring(eq + 1).Replace("\\n", "\n");
        }
    }

    public static string Get(string key)
    {
        string text;
        return ms_texts.TryGetValue(key, out text) ? text : key;
    }

    public static string Format(string format, params object[] args)
    {
        StringBuilder sb = new StringBuilder();
        int pos = 0;
        while (pos < format.Length)
        {
            int start = format.IndexOf('`', pos);
            int end = start < 0 ? -1 : format.IndexOf('`', start + 1);
            if (end < 0)
            {
                sb.Append(format, pos, format.Length - pos);
                break;
            }
            sb.Append(format, pos, start - pos);
            sb.Append(Get(format.Substring(start + 1, end - start - 1)));
            pos = end + 1;
        }
        return string.Format(sb.ToString(), args);
    }
}
