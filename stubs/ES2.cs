// Stand-in for the ES2 (Easy Save 2) storage plug-in, a real file store written from the scripts'
// calls: each identifier is a file of JSON text under Application.persistentDataPath, holding one
// value (ES2.Save/Load) or tagged values (ES2Writer/ES2Reader).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public static class ES2
{
    internal static string PathOf(string identifier) => Path.Combine(Application.persistentDataPath, identifier);

    public static bool Exists(string identifier) => File.Exists(PathOf(identifier));

    public static void Save<T>(T value, string identifier) => File.WriteAllText(PathOf(identifier), JsonSerializer.Serialize(value));

    public static void Save<T>(List<T> value, string identifier) => Save<List<T>>(value, identifier);

    public static T Load<T>(string identifier) => JsonSerializer.Deserialize<T>(File.ReadAllText(PathOf(identifier)));

    public static List<T> LoadList<T>(string identifier) => Load<List<T>>(identifier);
}

public class ES2Writer : IDisposable
{
    readonly string identifier;
    readonly Dictionary<string, object> values = new Dictionary<string, object>();

    ES2Writer(string identifier) => this.identifier = identifier;

    public static ES2Writer Create(string identifier) => new ES2Writer(identifier);

    public void Write<T>(T value, string tag) => values[tag] = value;

    /// <summary>Merges the written tags into the file; its other tags stay.</summary>
    public void Save()
    {
        var file = ES2.Exists(identifier) ? JsonNode.Parse(File.ReadAllText(ES2.PathOf(identifier))).AsObject() : new JsonObject();
        foreach (var value in values)
            file[value.Key] = JsonSerializer.SerializeToNode(value.Value);
        File.WriteAllText(ES2.PathOf(identifier), file.ToJsonString());
    }

    public void Dispose() { }
}

public class ES2Reader : IDisposable
{
    readonly JsonObject file;

    ES2Reader(string identifier) => file = JsonNode.Parse(File.ReadAllText(ES2.PathOf(identifier))).AsObject();

    public static ES2Reader Create(string identifier) => new ES2Reader(identifier);

    public T Read<T>(string tag) => (file[tag] ?? throw new KeyNotFoundException("No tag '" + tag + "' in the file")).Deserialize<T>();

    public T[] ReadArray<T>(string tag) => Read<T[]>(tag);

    public void Dispose() { }
}
