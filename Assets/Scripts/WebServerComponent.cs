/*
 * Hosts one WebServer per running game and wires it to level storage. Files under the Web folder
 * beside the data folder are served as static content, and the GET and POST callbacks read and
 * write level JSON and audio files. The component that first creates a server keeps it; later
 * copies destroy their own objects on enable. After a level save or an audio upload, open GameLoop
 * and LevelList objects are refreshed so the running game shows the change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using UnityEngine;

public class WebServerComponent : MonoBehaviour
{
    private WebServer server;

    /// <summary>
    /// A copy whose server is still null does not count, so only an object that actually started a
    /// server blocks this one.
    /// </summary>
    private void OnEnable()
    {
        foreach(WebServerComponent c in GameObject.FindObjectsOfType<WebServerComponent>())
        {
            if(c == this)
            {
                continue;
            }

            if(c.server != null)
            {
                GameObject.Destroy(this.gameObject);
                return;
            }
        }

        try
        {
            server = new WebServer();
            InitServer();
            GameObject.DontDestroyOnLoad(this.gameObject);
        }
        catch(Exception)
        {
            // Any exception while creating or setting up the server removes this object; OnDisable
            // then disposes a server that was already created.
            GameObject.Destroy(this.gameObject);
            return;
        }
    }

    public static Stream Streamify(string s)
    {
        return new MemoryStream(System.Text.Encoding.UTF8.GetBytes(s ?? ""));
    }

    /// <summary>
    /// Swaps the new data into every GameLoop playing the same level id, then updates each
    /// LevelList; the id list is read from storage once, and only when at least one list exists.
    /// </summary>
    private void ReloadLevel(Level level)
    {
        foreach(GameLoop loop in GameObject.FindObjectsOfType<GameLoop>())
        {
            if(loop.level.levelid == level.levelid)
            {
                loop.level = level;
                loop.ReloadLevel();
            }
        }

        List<string> levels = null;
        foreach(LevelList list in GameObject.FindObjectsOfType<LevelList>())
        {
            if(levels == null)
            {
                levels = Level.ListLevelIds();
            }
            list.UpdateLevel(levels, level);
        }
    }

    private void ReloadLevelList()
    {
        List<string> levels = null;
        foreach(LevelList list in GameObject.FindObjectsOfType<LevelList>())
        {
            if(levels == null)
            {
                levels = Level.ListLevelIds();
            }
            list.ShowLevels(levels);
        }
    }
    
    /// <summary>
    /// Walks a directory tree recursively; filename carries the URL path built so far, so
    /// Web/js/app.js is registered under "/js/app.js" with its full disk path.
    /// </summary>
    private void AddPath(string path, string filename)
    {
        if((File.GetAttributes(path) & FileAttributes.Directory) > 0)
        {
            foreach(string p in Directory.GetFileSystemEntries(path))
            {
                AddPath(p, filename + "/" + Path.GetFileName(p));
            }
            return;
        }
        WebServer.ContentType type = WebServer.ContentType.none;
        if(filename.EndsWith(".js"))
        {
            type = WebServer.ContentType.javascript;
        }
        else if(filename.EndsWith(".html"))
        {
            type = WebServer.ContentType.html;
        }

        Debug.Log("Adding file " + filename + " " + path);
        server.AddFile(filename, path, type);
    }

    private void InitServer()
    {
        server.AddAllowedOrigin("https://editor.example");
        server.AddAllowedOrigin("http://localhost:9080");
        server.AddAllowedOrigin("http://127.0.0.1:8018");

        string webPath = Path.Combine(Application.dataPath, "..", "Web");

        // A missing Web folder makes GetAttributes throw an IOException subclass, which is ignored
        // so the server still runs with just the callbacks.
        try
        {
            AddPath(webPath, "");
        }
        catch (IOException) { }

        // Also the page WebServer serves when OnGet returns null.
        server.AddFile("/", Path.Combine(webPath, "index.html"), WebServer.ContentType.html);


        server.OnPost += async (string path, Stream body) => {
            Debug.Log("OnPost " + path);
            if(path.StartsWith("/level/"))
            {
                string levelid = path.Replace("/level/", "");
                // Only lowercase letters, digits and hyphens pass, so ids with slashes or dots
                // never reach Level.GetStoragePath; "/level/song-1" passes, "/level/Song_1" is
                // rejected.
                if(!new Regex("^[a-z0-9-]+$").IsMatch(levelid))
                {
                    return "{\"Bad level name\": \"Only use lowercase letters of english alphabet, numbers and -\"}";
                }

                string content = await new StreamReader(body).ReadToEndAsync();
                Level level = null;
                // A missing or unreadable stored level is treated as new, so the body is parsed
                // from scratch instead of merged.
                try {
                    level = await Level.ReadLevel(levelid);
                }
                catch(Exception) {}
                
                if(level == null)
                {
                    level = Level.FromJSON(content, levelid);
                }
                else
                {
                    level.UpdateFromJSON(content);
                }
                if(level == null)
                {
                    return "{ \"error\": \"Invalid JSON\" }";
                }

                try{
                    using(StreamWriter writer = new StreamWriter(Level.GetStoragePath(levelid, ".json")))
                    {
                        await writer.WriteAsync(level.ToJSON());
                    }
                }
                catch(Exception e)
                {
                    Debug.LogError(e);
                    return "{ \"error\": \"Write failed!\" }";
                }


                // The JSON is already saved at this point; a level without its audio file is
                // stored but not pushed into running games.
                if(!File.Exists(Level.GetStoragePath(levelid, ".ogg")))
                {
                    return "{ \"ogg\": \"missing\" }";
                }

                ReloadLevel(level);

                return "{ \"success\": true }";
            }
            if(path.StartsWith("/audio/") && path.EndsWith(".ogg"))
            {
                string ogg = path.Replace("/audio/", "");
                // Strips the suffix after the prefix, so "/audio/song-1.ogg" becomes "song-1"
                // before validation.
                ogg = new Regex(".ogg$").Replace(ogg, "");

                Debug.Log(ogg);

                if(!new Regex("^[a-z0-9-]+$").IsMatch(ogg))
                {
                    return "{\"Bad level name\": \"Only use lowercase letters of english alphabet, numbers and -\"}";
                }

                using (FileStream file = File.Create(Level.GetStoragePath(ogg, ".ogg")))
                {
                    await body.CopyToAsync(file);
                }

                ReloadLevelList();

                return "{ \"success\": true }";
            }
            return "{ \"Not found!\": 404 }";
        };
        server.OnGet += async (string path, WebHeaderCollection headers) => {
            Debug.Log("OnGet " + path);
            if(path.StartsWith("/level/"))
            {
                string levelid = path.Replace("/level/", "");
                if(!new Regex("^[a-z0-9-]+$").IsMatch(levelid))
                {
                    return Streamify("{\"Bad level name\": \"Only use lowercase letters of english alphabet, numbers and -\"}");
                }
                return Streamify((await Level.ReadLevel(levelid)).ToJSON());
            }
            if(path == "/levels")
            {
                return Streamify(JsonUtility.ToJson(await Level.ListLevels(), true));
            }
            if(path.StartsWith("/audio/") && path.EndsWith(".ogg"))
            {
                string levelid = path.Replace("/audio/", "");
                levelid = new Regex(".ogg$").Replace(levelid, "");

                if(!new Regex("^[a-z0-9-]+$").IsMatch(levelid))
                {
                    // headers is the live response header collection passed in by WebServer, so
                    // these Set calls decide the content type of the reply.
                    headers.Set("content-type", "application/json");
                    return Streamify("{\"Bad level name\": \"Only use lowercase letters of english alphabet, numbers and -\"}");
                }

                headers.Set("content-type", "audio/ogg");
                // The stream opened here is disposed by WebServer after it is copied into the
                // response.
                return new StreamReader(Level.GetStoragePath(levelid, ".ogg")).BaseStream;
            }
            // Null tells WebServer to serve the "/" page instead.
            return null;
        };
    }

    private void OnDisable()
    {
        // Stops the listener when the component is disabled or destroyed; clearing server lets a
        // later OnEnable start a new one.
        server?.Dispose();
        server = null;
    }

    private void Update()
    {
        
    }
}
