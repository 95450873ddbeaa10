// Stand-in for the level-update server: serves a level file as JSON for GET /api/bubble.json, whatever host was asked for.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

public class LevelServer
{
    readonly int port;
    readonly string file;
    HttpListener listener;

    public LevelServer(int port, string file)
    {
        this.port = port;
        this.file = file;
    }

    // Any host name on the port, so a request sent through http_proxy=http://127.0.0.1:PORT reaches it.
    public void Start()
    {
        foreach (string host in new[] { "+", "*" })
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://" + host + ":" + port + "/");
            try { listener.Start(); break; }
            catch (HttpListenerException) when (host == "+") { listener.Close(); }
        }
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
            try { Answer(c); }
            catch (Exception) { c.Response.Abort(); }
        }
    }

    void Answer(HttpListenerContext c)
    {
        bool found = c.Request.HttpMethod == "GET" && c.Request.Url.AbsolutePath == "/api/bubble.json";
        byte[] body = found ? File.ReadAllBytes(file) : Encoding.UTF8.GetBytes("not found");
        c.Response.StatusCode = found ? 200 : 404;
        c.Response.ContentType = found ? "application/json" : "text/plain";
        c.Response.ContentLength64 = body.Length;
        c.Response.OutputStream.Write(body, 0, body.Length);
        c.Response.Close();
    }
}
