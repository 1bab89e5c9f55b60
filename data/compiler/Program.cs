// The static data compiler: each source file under SOURCE (one record, e.g.
// FactionData/Player.txt) becomes DEST/<same path>.bytes, written value by value with the game's own
// StaticDataSerializer in Write state, in the order the record's Deserialize reads them.
//
// A source line is `[Key:] TYPE VALUE`; the key only names the field for the reader, `#` starts a
// comment line. TYPE is int, float, bool, string, Vector3/4, Color, Type, TextLabel or an enum
// (short or full name). Values: numbers separated by spaces for vectors and colours (r g b a); a
// type's full name for Type; for TextLabel either "literal text" or a label ID; a string is the rest
// of the line ("" for an empty one).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DalreDex.Core.Serialization;
using DalreDex.Localization;
using DalreDex.StaticData;
using DalreDex.Utility;
using UnityEngine;

if (args.Length != 2)
{
    Console.Error.WriteLine("usage: DataCompiler SOURCE_DIR DEST_DIR");
    return 2;
}
string sourceRoot = Path.GetFullPath(args[0]);
// The compiled folder mirrors the sources: a record whose source is gone is gone too.
if (Directory.Exists(args[1]))
{
    Directory.Delete(args[1], true);
}
int count = 0;
foreach (string file in Directory.GetFiles(sourceRoot, "*.txt", SearchOption.AllDirectories))
{
    string relative = Path.GetRelativePath(sourceRoot, file);
    string target = Path.Combine(args[1], Path.ChangeExtension(relative, ".bytes"));
    Directory.CreateDirectory(Path.GetDirectoryName(target));
    using MemoryStream stream = new MemoryStream();
    StaticDataSerializer serializer = new StaticDataSerializer(stream, ESerializerState.Write);
    string[] lines = File.ReadAllLines(file);
    for (int i = 0; i < lines.Length; ++i)
    {
        string line = lines[i].Trim();
        if (line.Length == 0 || line.StartsWith("#"))
        {
            continue;
        }
        try
        {
            WriteValue(serializer, line);
        }
        catch (Exception e)
        {
            Console.Error.WriteLine($"{file}:{i + 1}: {e.Message}");
            return 1;
        }
    }
    File.WriteAllBytes(target, stream.ToArray());
    ++count;
}
Console.WriteLine($"Compiled {count} static data records into {args[1]}");
return 0;

static void WriteValue(StaticDataSerializer a_Serializer, string a_Line)
{
    string[] words = a_Line.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
    if (words[0].EndsWith(":"))
    {
        words = words[1].Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
    }
    string typeName = words[0];
    string text = words.Length > 1 ? words[1].Trim() : string.Empty;
    if (typeName == "Type")
    {
        Type type = ResolveType(text);
        a_Serializer.Serialize(ref type);
        return;
    }
    Type valueType = ResolveType(typeName);
    object value = ParseValue(valueType, text);
    a_Serializer.Serialize(valueType, ref value);
}

static object ParseValue(Type a_Type, string a_Text)
{
    float[] Numbers() => a_Text.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray();
    if (a_Type.IsEnum) return Enum.Parse(a_Type, a_Text);
    if (a_Type == typeof(int)) return int.Parse(a_Text, CultureInfo.InvariantCulture);
    if (a_Type == typeof(float)) return float.Parse(a_Text, CultureInfo.InvariantCulture);
    if (a_Type == typeof(bool)) return bool.Parse(a_Text);
    if (a_Type == typeof(string)) return Unquote(a_Text);
    if (a_Type == typeof(Vector3)) { float[] n = Numbers(); return new Vector3(n[0], n[1], n[2]); }
    if (a_Type == typeof(Vector4)) { float[] n = Numbers(); return new Vector4(n[0], n[1], n[2], n[3]); }
    if (a_Type == typeof(Color)) { float[] n = Numbers(); return new Color(n[0], n[1], n[2], n[3]); }
    if (a_Type == typeof(TextLabel)) return ParseTextLabel(a_Text);
    throw new InvalidDataException("No source syntax for values of type " + a_Type.FullName);
}

static TextLabel ParseTextLabel(string a_Text)
{
    if (a_Text.StartsWith("\""))
    {
        return new TextLabel(Unquote(a_Text));
    }
    return new TextLabel((ELabelID)Enum.Parse(typeof(ELabelID), a_Text));
}

static string Unquote(string a_Text)
{
    return a_Text.Length >= 2 && a_Text.StartsWith("\"") && a_Text.EndsWith("\"") ? a_Text.Substring(1, a_Text.Length - 2) : a_Text;
}

static Type ResolveType(string a_Name)
{
    switch (a_Name)
    {
        case "int": return typeof(int);
        case "float": return typeof(float);
        case "bool": return typeof(bool);
        case "string": return typeof(string);
    }
    Type found = AssemblyUtilities.FindType(a_Name);
    if (found != null)
    {
        return found;
    }
    Type[] candidates = new[] { typeof(StaticDataManager).Assembly, typeof(Vector3).Assembly }
        .SelectMany(a => a.GetTypes()).Where(t => t.Name == a_Name || t.FullName == a_Name).ToArray();
    if (candidates.Length != 1)
    {
        throw new InvalidDataException($"Type '{a_Name}' matches {candidates.Length} types");
    }
    return candidates[0];
}
