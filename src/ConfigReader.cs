using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the level files Resources/Levels/{level}.txt. A block is a list of entries, one per
/// line at the block's least indentation: "key" or "key value". The lines below an entry that are
/// indented deeper belong to it. An entry's value is the text after its key, followed by its own
/// lines with their common indentation removed, joined with "\r\n"; so a value can be a block
/// again. Blank lines are ignored. The optional hidden config is the top-level block "hide".
/// </summary>
public static class ConfigReader
{
    private const string LevelPath = "Levels/";
    private const string HideKey = "hide";

    private static readonly char[] TokenSeparators = new char[] { ' ', '\t', '\r', '\n' };

    public static string ReadConfig(int level)
    {
        TextAsset asset = Resources.Load<TextAsset>(LevelPath + level);
        if (asset == null)
        {
            return null;
        }
        return asset.text;
    }

    /// <summary>
    /// Empty when the level has no hidden config.
    /// </summary>
    public static string ReadHideConfig(int level)
    {
        string hideStr = ReadKey(ReadConfig(level), HideKey);
        if (hideStr == null)
        {
            return string.Empty;
        }
        return hideStr;
    }

    /// <summary>
    /// The value of the entry "key" directly in block, or null when there is none.
    /// </summary>
    public static string ReadKey(string block, string key)
    {
        if (string.IsNullOrEmpty(block))
        {
            return null;
        }
        string[] lines = block.Replace("\r\n", "\n").Split('\n');
        int baseIndent = int.MaxValue;
        foreach (string line in lines)
        {
            if (line.Trim().Length > 0)
            {
                baseIndent = Math.Min(baseIndent, Indent(line));
            }
        }

        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i].Trim();
            if (line.Length == 0 || Indent(lines[i]) != baseIndent)
            {
                continue;
            }
            int space = line.IndexOfAny(TokenSeparators);
            string lineKey = space < 0 ? line : line.Substring(0, space);
            if (lineKey != key)
            {
                continue;
            }

            List<string> valueLines = new List<string>();
            if (space >= 0)
            {
                valueLines.Add(line.Substring(space + 1).Trim());
            }
            List<string> children = new List<string>();
            int childIndent = int.MaxValue;
            for (int j = i + 1; j < lines.Length; j++)
            {
                if (lines[j].Trim().Length == 0)
                {
                    continue;
                }
                if (Indent(lines[j]) <= baseIndent)
                {
                    break;
                }
                children.Add(lines[j].TrimEnd());
                childIndent = Math.Min(childIndent, Indent(lines[j]));
            }
            foreach (string child in children)
            {
                valueLines.Add(child.Substring(childIndent));
            }
            return string.Join("\r\n", valueLines);
        }
        return null;
    }

    /// <summary>
    /// True when the value is "true" or "1"; an absent key is false.
    /// </summary>
    public static bool ReadKeyBool(string block, string key)
    {
        string value = ReadKey(block, key);
        if (value == null)
        {
            return false;
        }
        value = value.Trim();
        return value == "1" || value.Equals("true", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// All whitespace-separated numbers, row by row; empty when str is null or empty.
    /// </summary>
    public static List<int> ParseMatrix(string str)
    {
        List<int> result = new List<int>();
        foreach (string token in Tokens(str))
        {
            result.Add(int.Parse(token));
        }
        return result;
    }

    /// <summary>
    /// The first row * column numbers.
    /// </summary>
    public static List<int> ParseIntMatrix(string str, int row, int column)
    {
        return First(ParseMatrix(str), row * column);
    }

    public static List<string> ParseMatrixString(string str)
    {
        return Tokens(str);
    }

    /// <summary>
    /// The first row * column tokens.
    /// </summary>
    public static List<string> ParseMatrixString(string str, int row, int column)
    {
        return First(Tokens(str), row * column);
    }

    public static List<string> ParseMatrixStringV2(string str)
    {
        return Tokens(str);
    }

    /// <summary>
    /// The tokens in rows of column tokens each (the last row may be shorter).
    /// </summary>
    public static List<List<string>> ParseMatrixStringV3(string str, int column)
    {
        List<List<string>> result = new List<List<string>>();
        List<string> tokens = Tokens(str);
        for (int i = 0; i < tokens.Count; i += column)
        {
            result.Add(tokens.GetRange(i, Math.Min(column, tokens.Count - i)));
        }
        return result;
    }

    private static List<T> First<T>(List<T> list, int count)
    {
        if (list.Count > count)
        {
            list.RemoveRange(count, list.Count - count);
        }
        return list;
    }

    private static List<string> Tokens(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return new List<string>();
        }
        return new List<string>(str.Split(TokenSeparators, StringSplitOptions.RemoveEmptyEntries));
    }

    private static int Indent(string line)
    {
        int indent = 0;
        while (indent < line.Length && line[indent] == ' ')
        {
            indent++;
        }
        return indent;
    }
}
