using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Mono.Data.Sqlite;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Test helper: starts the program as mivilor.exe does, on a persistent data folder of the test's own,
// with every address pointed at the stand-in server, which it starts on a free loopback port.
public static class App
{
    public static readonly string Server;
    /// <summary>
    /// Field initializers run before the static constructor body, so this folder exists by the time
    /// the server is started on it.
    /// </summary>
    public static readonly string ServerData = NewFolder();

    static App()
    {
        // Port 0 lets the system pick a free port; the probe is stopped so that StubServer can
        // bind the same port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        new StubServer(port, ServerData).Start();
        // No trailing slash: callers append paths that start with "/".
        Server = "http://127.0.0.1:" + port;
    }

    public static string NewFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "breakpro-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    // A new start on a fresh data folder; settings and prefs may be stored first.
    public static void Start(string storedSql = null)
    {
        // A new folder for each start keeps one test's user.db and files out of the next.
        Application.persistentDataPath = NewFolder();
        // Runs before Restart so the program finds these settings on its first load.
        if (storedSql != null)
            Sql(storedSql);
        Restart();
    }

    // The program started again on the same data folder.
    public static void Restart()
    {
        // Set again on every restart because a test may point it elsewhere, as the
        // unreachable-server test does.
        Environment.SetEnvironmentVariable("STUB_SERVER", Server);
        // Runs globals' static constructor again to reset state left by an earlier start; this
        // throws if globals has no type initializer.
        typeof(globals).TypeInitializer.Invoke(null, null);
        MainScene.Load();
        // Components start on the frame after Load, so a few frames are needed before tests use
        // them.
        Frames(3);
    }

    /// <summary>
    /// Returns false as soon as a frame returns false, as tests expect once the program has quit;
    /// the remaining frames are not run.
    /// </summary>
    public static bool Frames(int count, float seconds = 0.1f)
    {
        bool running = true;
        for (int i = 0; i < count && running; i++)
            running = PlayerLoop.Frame(seconds);
        return running;
    }

    // Frames until the condition holds, with real time for the network; false after 10 s.
    public static bool Until(Func<bool> condition, float seconds = 0.1f)
    {
        // The deadline is wall-clock time, while each frame advances the program's time by the
        // given seconds.
        var end = DateTime.Now.AddSeconds(10);
        while (!condition())
        {
            if (DateTime.Now > end)
                return false;
            PlayerLoop.Frame(seconds);
            // Gives the server and download threads time between frames.
            Thread.Sleep(2);
        }
        return true;
    }

    // A view's time: noon, some days ago.
    public static long Noon(int daysAgo)
    {
        // For example, daysAgo 1 gives 12:00 local time yesterday, well away from either day
        // boundary.
        return globals.ToUnixTime(DateTime.Today.AddDays(-daysAgo).AddHours(12));
    }

    public static T Get<T>() where T : Component
    {
        return MainScene.Get<T>();
    }

    // Runs SQL on user.db, made from the shipped schema when it is missing.
    public static object Sql(string sql, string file = "user.db")
    {
        string path = Path.Combine(Application.persistentDataPath, file);
        bool bNew = !File.Exists(path);
        using (var c = new SqliteConnection("Data Source=" + path))
        {
            c.Open();
            var cmd = c.CreateCommand();
            // Only a new user.db gets the schema; any other new file is left empty.
            if (bNew && file == "user.db")
            {
                cmd.CommandText = File.ReadAllText(Path.Combine(Application.dataPath, "Resources", "user_db.sql"));
                cmd.ExecuteNonQuery();
            }
            cmd.CommandText = sql;
            // Gives the first column of the first row, or null for a statement that returns no
            // rows.
            return cmd.ExecuteScalar();
        }
    }

    public static string Text(string key, string language)
    {
        foreach (var line in File.ReadAllLines(Path.Combine(Application.dataPath, "Resources", "texts", language + ".txt")))
        {
            // The "=" is part of the match, so a key never matches a longer key that starts with
            // it.
            if (line.StartsWith(key + "="))
                return line.Substring(key.Length + 1);
        }
        return null;
    }

    // What an action prints.
    public static string Printed(Action action)
    {
        var output = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(output);
        }
        return printed.ToString();
    }

    public static string Http(string path, string form = null)
    {
        using (var web = new WebClient())
        {
            web.Encoding = System.Text.Encoding.UTF8;
            // With no form this is a GET; with a form it is a form-encoded POST. WebClient throws
            // on an error status such as a 404.
            if (form == null)
                return web.DownloadString(Server + path);
            web.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
            return web.UploadString(Server + path, form);
        }
    }
}
