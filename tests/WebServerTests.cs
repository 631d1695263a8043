using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class WebServerTests : SceneTest
{
    private const string BadName = "{\"Bad level name\": \"Only use lowercase letters of english alphabet, numbers and -\"}";
    /// <summary>
    /// One client is shared by every test. Its port must match the server's fixed port, which is
    /// why tests never run in parallel.
    /// </summary>
    private static readonly HttpClient client = new HttpClient { BaseAddress = new System.Uri("http://127.0.0.1:8018/") };

    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own empty folder. Dispose
    /// deletes it.
    /// </summary>
    private readonly string root = Directory.CreateTempSubdirectory().FullName;

    public WebServerTests()
    {
        // Levels and editor files then live under the test's folder. The editor files sit in
        // root/Web, beside Assets rather than inside it, and the tests expect the server to find
        // them there.
        Application.dataPath = Path.Combine(root, "Assets");
        Application.persistentDataPath = Path.Combine(root, "levels");
        Directory.CreateDirectory(Path.Combine(root, "Web"));
        File.WriteAllText(Path.Combine(root, "Web", "index.html"), "<p>editor</p>");
        File.WriteAllText(Path.Combine(root, "Web", "editor.js"), "let level;");
    }

    public override void Dispose()
    {
        // The scene is destroyed first, which stops the server before its folder is deleted.
        base.Dispose();
        Directory.Delete(root, true);
    }

    private static WebServerComponent StartServer()
    {
        return new GameObject("WebServer").AddComponent<WebServerComponent>();
    }

    private static async Task<string> Post(string path, string body)
    {
        return await (await client.PostAsync(path, new StringContent(body))).Content.ReadAsStringAsync();
    }

    [Fact]
    public async Task ComponentStartsOneServerAndStopsIt()
    {
        WebServerComponent server = StartServer();
        GameObject second = new GameObject("Second");
        second.AddComponent<WebServerComponent>();
        // A second server component destroys its own GameObject. A destroyed Unity object converts
        // to false.
        Assert.False(second);
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/")).StatusCode);

        server.enabled = false;
        // While disabled, nothing listens on the port, so the connection itself fails instead of
        // returning a status.
        await Assert.ThrowsAsync<HttpRequestException>(() => client.GetAsync("/"));
        server.enabled = true;
        Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("/")).StatusCode);
        Object.Destroy(server);
        await Assert.ThrowsAsync<HttpRequestException>(() => client.GetAsync("/"));
    }

    [Fact]
    public async Task ServesEditorFilesAndIndexForUnknownPaths()
    {
        StartServer();
        HttpResponseMessage index = await client.GetAsync("/");
        Assert.Equal("text/html", index.Content.Headers.ContentType.MediaType);
        Assert.Equal("<p>editor</p>", await index.Content.ReadAsStringAsync());
        HttpResponseMessage script = await client.GetAsync("/editor.js");
        Assert.Equal("text/javascript", script.Content.Headers.ContentType.MediaType);
        Assert.Equal("let level;", await script.Content.ReadAsStringAsync());
        // Any path the server does not know gets index.html, not a 404.
        Assert.Equal("<p>editor</p>", await client.GetStringAsync("/no/such/page"));
    }

    [Fact]
    public async Task AnswersAllowedOriginsOnly()
    {
        StartServer();
        HttpRequestMessage allowed = new HttpRequestMessage(HttpMethod.Get, "/");
        allowed.Headers.Add("Origin", "http://localhost:9080");
        HttpResponseMessage response = await client.SendAsync(allowed);
        Assert.Equal("http://localhost:9080", response.Headers.GetValues("Access-Control-Allow-Origin").Single());

        // A preflight from another allowed origin echoes that origin and allows only the
        // content-type header.
        HttpRequestMessage preflight = new HttpRequestMessage(HttpMethod.Options, "/level/song");
        preflight.Headers.Add("Origin", "https://editor.example");
        response = await client.SendAsync(preflight);
        Assert.Equal("https://editor.example", response.Headers.GetValues("Access-Control-Allow-Origin").Single());
        Assert.Equal("content-type", response.Headers.GetValues("Access-Control-Allow-Headers").Single());

        HttpRequestMessage other = new HttpRequestMessage(HttpMethod.Get, "/");
        other.Headers.Add("Origin", "http://elsewhere.example");
        response = await client.SendAsync(other);
        // A disallowed origin gets neither the header nor a body.
        Assert.False(response.Headers.Contains("Access-Control-Allow-Origin"));
        Assert.Empty(await response.Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task SavingALevelReloadsItOnceItsAudioIsStored()
    {
        StartServer();
        GameLoop loop = new GameObject("GameLoop").AddComponent<GameLoop>();
        loop.level = new Level { levelid = "song" };
        loop.secondsPlayed = 5f;
        GameLoop other = new GameObject("OtherLoop").AddComponent<GameLoop>();
        other.level = new Level { levelid = "other" };
        other.secondsPlayed = 5f;
        LevelList list = new GameObject("LevelList").AddComponent<LevelList>();

        // The name is checked before the body is parsed, and neither rejection writes a file.
        Assert.Equal(BadName, await Post("/level/Bad_Name", "{}"));
        Assert.Equal("{ \"error\": \"Invalid JSON\" }", await Post("/level/song", "not json"));
        Assert.Empty(Directory.GetFiles(Application.persistentDataPath));

        // Without audio the level is still saved, under the name from the path, not the body's
        // levelid. No loop is reset.
        Assert.Equal("{ \"ogg\": \"missing\" }", await Post("/level/song", "{\"levelid\": \"renamed\"}"));
        Assert.Equal("song", (await Level.ReadLevel("song")).levelid);
        Assert.Equal(5f, loop.secondsPlayed);

        // Once the audio exists, only the loop playing "song" restarts: its secondsPlayed drops
        // from 5 to 0, while the other loop keeps 5.
        File.WriteAllBytes(Level.GetStoragePath("song", ".ogg"), new byte[] { 1 });
        Assert.Equal("{ \"success\": true }", await Post("/level/song", "{\"levelid\": \"renamed\"}"));
        Assert.Equal("song", loop.level.levelid);
        Assert.Same(loop.level, list.updatedLevel);
        Assert.Equal(0f, loop.secondsPlayed);
        Assert.Equal(5f, other.secondsPlayed);
        Assert.Equal(new[] { "song" }, list.levels);
        // An unknown path answers with this body rather than an HTTP error.
        Assert.Equal("{ \"Not found!\": 404 }", await Post("/nothing", "{}"));
    }

    [Fact]
    public async Task ReadsASavedLevel()
    {
        StartServer();
        // An empty object is enough to save a level. The saved file is then served unchanged.
        await Post("/level/song", "{}");
        string json = await client.GetStringAsync("/level/song");
        Assert.Equal(File.ReadAllText(Level.GetStoragePath("song", ".json")), json);
        Assert.Contains("\"levelid\": \"song\"", json);
        Assert.Equal(BadName, await client.GetStringAsync("/level/Bad_Name"));
    }

    [Fact]
    public async Task ListsStoredLevels()
    {
        StartServer();
        // Saved b before a, but listed in id order.
        await Post("/level/b-level", "{}");
        await Post("/level/a-level", "{}");
        LevelCollection collection = JsonUtility.FromJson<LevelCollection>(await client.GetStringAsync("/levels"));
        Assert.Equal(new[] { "a-level", "b-level" }, collection.levels.Select(level => level.levelid));
    }

    [Fact]
    public async Task UploadsAudioAndListsThePlayableLevels()
    {
        StartServer();
        LevelList list = new GameObject("LevelList").AddComponent<LevelList>();
        await Post("/level/song", "{}");
        HttpResponseMessage response = await client.PostAsync("/audio/song.ogg", new ByteArrayContent(new byte[] { 79, 103, 103, 83 }));
        Assert.Equal("{ \"success\": true }", await response.Content.ReadAsStringAsync());
        Assert.Equal(new byte[] { 79, 103, 103, 83 }, File.ReadAllBytes(Level.GetStoragePath("song", ".ogg")));
        // Storing the audio alone updates the LevelList.
        Assert.Equal(new[] { "song" }, list.levels);

        Assert.Equal(BadName, await Post("/audio/Bad_Name.ogg", "x"));
        Assert.False(File.Exists(Level.GetStoragePath("Bad_Name", ".ogg")));
    }

    [Fact]
    public async Task DownloadsAudio()
    {
        StartServer();
        File.WriteAllBytes(Level.GetStoragePath("song", ".ogg"), new byte[] { 79, 103, 103, 83 });
        HttpResponseMessage response = await client.GetAsync("/audio/song.ogg");
        Assert.Equal("audio/ogg", response.Content.Headers.ContentType.MediaType);
        Assert.Equal(new byte[] { 79, 103, 103, 83 }, await response.Content.ReadAsByteArrayAsync());
    }
}
