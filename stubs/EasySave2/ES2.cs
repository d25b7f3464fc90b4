// Stand-in for Easy Save 2 (ES2): values saved as JSON files (public fields only) and images as PNG files.
// A path without a folder is under Application.persistentDataPath. A path may end with "?tag=NAME": one file
// keeps several tagged values as a JSON object tag -> value; an untagged path uses a fixed default tag.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

public static class ES2
{
    const string DefaultTag = "default";

    // Fields only: properties (such as Vector2.magnitude) are dropped from every type's contract.
    static readonly JsonSerializerOptions options = new JsonSerializerOptions
    {
        IncludeFields = true,
        WriteIndented = true,
        TypeInfoResolver = new DefaultJsonTypeInfoResolver
        {
            Modifiers =
            {
                info =>
                {
                    foreach (var p in info.Properties.Where(p => p.AttributeProvider is PropertyInfo).ToList())
                        info.Properties.Remove(p);
                },
            },
        },
    };

    static string FilePath(string path, out string tag)
    {
        int i = path.IndexOf("?tag=", StringComparison.Ordinal);
        tag = i < 0 ? DefaultTag : path.Substring(i + 5);
        string file = i < 0 ? path : path.Substring(0, i);
        return file.Contains('/') ? file : Path.Combine(Application.persistentDataPath, file);
    }

    static JsonObject ReadTags(string file) =>
        File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)) as JsonObject ?? new JsonObject() : new JsonObject();

    public static bool Exists(string path)
    {
        string file = FilePath(path, out string tag);
        if (!path.Contains("?tag=")) return File.Exists(file);
        return File.Exists(file) && ReadTags(file).ContainsKey(tag);
    }

    public static void Save<T>(T data, string path)
    {
        string file = FilePath(path, out string tag);
        var tags = ReadTags(file);
        tags[tag] = JsonSerializer.SerializeToNode(data, options);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, tags.ToJsonString(options));
    }

    public static T Load<T>(string path)
    {
        string file = FilePath(path, out string tag);
        if (!File.Exists(file)) throw new FileNotFoundException("ES2: no file " + file);
        var tags = ReadTags(file);
        if (!tags.TryGetPropertyValue(tag, out var node)) throw new ArgumentException("ES2: no tag '" + tag + "' in " + file);
        return node.Deserialize<T>(options);
    }

    /// <summary>Deletes the whole file, tags and all.</summary>
    public static void Delete(string path)
    {
        string file = FilePath(path, out _);
        if (File.Exists(file)) File.Delete(file);
    }

    public static void SaveImage(Texture2D texture, string path)
    {
        string file = FilePath(path, out _);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllBytes(file, texture.EncodeToPNG());
    }

    /// <summary>The texture is named after the file name with its extension; a missing file gives null.</summary>
    public static Texture2D LoadImage(string path)
    {
        string file = FilePath(path, out _);
        if (!File.Exists(file)) return null;
        var tex = new Texture2D(1, 1);
        if (!tex.LoadImage(File.ReadAllBytes(file))) return null;
        tex.name = Path.GetFileName(file);
        return tex;
    }

    /// <summary>File names (not paths) in the folder in ordinal order; none for a missing folder.</summary>
    public static string[] GetFiles(string folder)
    {
        string dir = FilePath(folder, out _);
        if (!Directory.Exists(dir)) return new string[0];
        return Directory.GetFiles(dir).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
    }
}
