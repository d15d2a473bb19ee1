/*
 * Static localisation table: LoadData reads one language's text asset from Resources and parses it
 * into a key-to-string dictionary that GetText and GetTextFormat read. LoadData must succeed
 * before any lookup. Later calls do nothing, so the first language loaded stays for the session.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class Loc
{
    public static Language curLang;
    public static string GetText(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            return null;
        }
        string value;
        if (dict.TryGetValue(id, out value))
        {
            return value;
        } else
        {
            Debug.Log("Wrong text key: " + id);
            return null;
        }
    }

    public static string GetTextFormat(string id, params object[] args)
    {
        if (string.IsNullOrEmpty(id))
        {
            Debug.Log("Empty id");
            return null;
        }
        string text = GetText(id);
        return text == null ? null : String.Format(text, args);
    }

    public static void LoadData(Language lang)
    {
        if (isLoaded)
        {
            return;
        }
        curLang = lang;
        // The path uses the enum name, e.g. Language.Rus loads Local/Text_Rus.
        var asset = Resources.Load<TextAsset>("Local/Text_" + curLang);
        if (asset == null)
        {
            Debug.LogError("Can't load text file");
            return;
        }
        dict = GetDictionary(new MemoryStream(asset.bytes), true);
        isLoaded = true;
    }

    public static Dictionary<string, string> GetDictionary(Stream stream, bool replaceCarret)
    {
        var dict = new Dictionary<string, string>();

        string str;
        StreamReader sr = new StreamReader(stream);
        int lineIndx = 0;
        while ((str = sr.ReadLine()) != null)
        {
            lineIndx++;
            // Lines shorter than three characters or starting with '/' are skipped as blank or
            // comment lines.
            if (str.Length < 3 || str[0] == '/')
            {
                continue;
            }
            // The key ends at the first ';' and one optional space after it is dropped; "title;
            // Hi%nthere" gives key "title" and a two-line value when replaceCarret is set.
            int i = str.IndexOf(';');
            if (i == -1)
            {
                Debug.LogError("Error in line: " + lineIndx + ". Current line have no ; ");
                continue;
            }
            var key = str.Substring(0, i);
            i += 1;
            if (i < str.Length && str[i] == ' ')
            {
                i++;
            }
            string value = str.Substring(i);
            // On a duplicate key the first value is kept and the line is reported.
            if (dict.ContainsKey(key))
            {
                Debug.LogError("Error in line: " + lineIndx + ". Current key already have value.");
            } else
            {
                dict.Add(key, replaceCarret ? value.Replace("%n", "\n") : value);
            }
        }
        sr.Close();
        return dict;
    }

    private static Dictionary<string, string> dict;
    private static bool isLoaded;


}
