using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;

[Serializable]
public class Level
{
    public string levelid;

    public static string GetStoragePath(string levelid, string extension)
    {
        // The id becomes part of a file path, so callers pass only ids matched against
        // ^[a-z0-9-]+$; e.g. "song-1" and ".json" give persistentDataPath/song-1.json.
        return Path.Combine(Application.persistentDataPath, levelid + extension);
    }

    public static async Task<Level> ReadLevel(string levelid)
    {
        // A missing file throws, but JSON that fails to parse gives null.
        return FromJSON(await File.ReadAllTextAsync(GetStoragePath(levelid, ".json")), levelid);
    }

    public static Level FromJSON(string json, string levelid)
    {
        Level level;
        try
        {
            level = JsonUtility.FromJson<Level>(json);
        }
        catch (Exception)
        {
            return null;
        }
        if (level != null)
        {
            // The id always comes from the file name, overriding any levelid in the JSON.
            level.levelid = levelid;
        }
        return level;
    }

    public void UpdateFromJSON(string json)
    {
        // FromJsonOverwrite would take levelid from the JSON too; restoring it keeps this object
        // tied to its own file.
        string id = levelid;
        JsonUtility.FromJsonOverwrite(json, this);
        levelid = id;
    }

    public string ToJSON()
    {
        return JsonUtility.ToJson(this, true);
    }

    private static List<string> StoredLevelIds()
    {
        List<string> ids = new List<string>();
        foreach (string file in Directory.GetFiles(Application.persistentDataPath, "*.json"))
        {
            ids.Add(Path.GetFileNameWithoutExtension(file));
        }
        // An ordinal sort gives the same order under every culture.
        ids.Sort(StringComparer.Ordinal);
        return ids;
    }

    // A level can be played once both its JSON and its audio are stored.
    public static List<string> ListLevelIds()
    {
        return StoredLevelIds().FindAll(levelid => File.Exists(GetStoragePath(levelid, ".ogg")));
    }

    public static async Task<LevelCollection> ListLevels()
    {
        LevelCollection collection = new LevelCollection();
        // This includes levels with no .ogg, and a file that fails to parse adds a null entry.
        foreach (string levelid in StoredLevelIds())
        {
            collection.levels.Add(await ReadLevel(levelid));
        }
        return collection;
    }
}

// JsonUtility writes no bare list: the levels go in an object.
[Serializable]
public class LevelCollection
{
    public List<Level> levels = new List<Level>();
}
