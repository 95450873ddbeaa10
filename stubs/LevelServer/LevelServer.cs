// Stand-in for the level-update server: serves a level file as JSON for GET /api/bubble.json, whatever host was asked for.
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

public class LevelServer
{
    readonly string file;
    readonly HttpListener listener = new HttpListener();

    // Any host name on the port, so a request sent through http_proxy=http://127.0.0.1:PORT reaches it.
    public LevelServer(int port, string file)
    {
        this.file = file;
        listener.Prefixes.Add("http://*:" + port + "/");
    }

    public void Start()
    {
        listener.Start();
        Task.Run(Serve);
    }

    public void Stop() => listener.Close();

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext c;
            try { c = await listener.GetContextAsync(); }
            catch (Exception) { return; }
            try
            {
                if (c.Request.Url.AbsolutePath != "/api/bubble.json") { c.Response.StatusCode = 404; c.Response.Close(); continue; }
                c.Response.ContentType = "application/json";
                c.Response.Close(File.ReadAllBytes(file), true);
            }
            catch (Exception) { c.Response.Abort(); }
        }
    }
}
