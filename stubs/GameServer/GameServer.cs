// Stand-in for the game's server: the HTTP side. Listens on Prefix, decrypts the client's `a` field
// (AES-128-CBC, Base64, as src/Encrypt.cs) and answers each <name>.php request with <response><code>N</code>...</response>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public partial class GameServer
{
    public const string Prefix = "http://localhost:80/htdocs/game/";

    static readonly byte[] Key = Encoding.ASCII.GetBytes("ralronex-bbtan-k");
    static readonly byte[] IV = Encoding.ASCII.GetBytes("bbtan-ralronex-v");

    readonly HttpListener listener = new HttpListener();
    volatile bool stopped;

    /// <summary>Null when something already accepts TCP connections on localhost:80; else a started server.</summary>
    public static GameServer StartIfNoneListening()
    {
        if (SomethingListens()) return null;
        var server = new GameServer();
        server.listener.Prefixes.Add(Prefix);
        server.listener.Start();
        _ = server.AcceptLoop();
        return server;
    }

    static bool SomethingListens()
    {
        try
        {
            using (var client = new TcpClient())
                return client.ConnectAsync("localhost", 80).Wait(500) && client.Connected;
        }
        catch (Exception) { return false; }
    }

    public void Stop()
    {
        if (stopped) return;
        stopped = true;
        try { listener.Stop(); listener.Close(); } catch (Exception) { }
    }

    async Task AcceptLoop()
    {
        while (!stopped)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync().ConfigureAwait(false); }
            catch (Exception) { if (stopped) return; continue; }
            _ = Task.Run(() => Serve(context));
        }
    }

    void Serve(HttpListenerContext context)
    {
        string reply;
        try
        {
            string path = context.Request.Url.AbsolutePath;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            name = name.EndsWith(".php") ? name.Substring(0, name.Length - 4) : "";
            Dictionary<string, string> fields = ReadFields(context.Request);
            lock (members) reply = Handle(name, fields);
        }
        catch (Exception) { reply = Reply(-9999); }
        try
        {
            byte[] bytes = new UTF8Encoding(false).GetBytes(reply);
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
        catch (Exception) { try { context.Response.Abort(); } catch (Exception) { } }
    }

    // The form fields; the encrypted `a` field, when there, holds the real ones as k=v&k=v (values escaped).
    static Dictionary<string, string> ReadFields(HttpListenerRequest request)
    {
        var form = new Dictionary<string, string>();
        if (!request.HasEntityBody) return form;
        string body;
        using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
        foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
            form[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
        }
        string a;
        if (!form.TryGetValue("a", out a)) return form;

        var fields = new Dictionary<string, string>();
        foreach (string pair in Decrypt(a).Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            fields[eq < 0 ? pair : pair.Substring(0, eq)] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
        }
        return fields;
    }

    static string Decrypt(string base64)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = Key;
            // A '+' sent unescaped arrives as a space.
            byte[] cipher = Convert.FromBase64String(base64.Replace(' ', '+'));
            return Encoding.UTF8.GetString(aes.DecryptCbc(cipher, IV));
        }
    }
}

namespace GameServerStandIn
{
    static class Program
    {
        static void Main()
        {
            GameServer server = GameServer.StartIfNoneListening();
            if (server == null)
            {
                Console.WriteLine("Something already listens on localhost:80; using that one.");
                return;
            }
            Console.WriteLine("Game server stand-in listening on " + GameServer.Prefix);

            var done = new ManualResetEventSlim();
            Console.CancelKeyPress += (sender, e) => { e.Cancel = true; done.Set(); };
            var stdin = new Thread(() =>
            {
                try
                {
                    string line;
                    while ((line = Console.In.ReadLine()) != null)
                        if (line.Trim() != "") Console.WriteLine(Command(server, line));
                }
                catch (Exception) { }
                done.Set();
            });
            stdin.IsBackground = true;
            stdin.Start();

            done.Wait();
            server.Stop();
        }

        // A person's command: `reward <memberNo> <category> <id> <count>` fills that member's reward inbox.
        static string Command(GameServer server, string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            int[] numbers = new int[4];
            if (words.Length != 5 || words[0] != "reward" || !Enumerable.Range(0, 4).All(i => int.TryParse(words[i + 1], out numbers[i])))
                return "usage: reward <memberNo> <category> <id> <count>";
            try { server.GiveReward(numbers[0], numbers[1], numbers[2], numbers[3]); }
            catch (ArgumentException e) { return e.Message; }
            return "member " + numbers[0] + " gets it at its next login";
        }
    }
}
