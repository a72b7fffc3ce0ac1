// Stand-in for the studio's web endpoints (a plain replacement, not the real server): the game
// reaches it through http_proxy, so paths are matched whatever the host.
//   GameServer PORT DATAFILE [PASSWORD...]
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

public class GameServer
{
    readonly HttpListener listener = new HttpListener();
    readonly string dataFile;
    readonly string[] passwords;

    public GameServer(int port, string dataFile, string[] passwords)
    {
        this.dataFile = dataFile;
        this.passwords = passwords;
        listener.Prefixes.Add("http://*:" + port + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public static void Main(string[] args)
    {
        var server = new GameServer(int.Parse(args[0]), args[1], args.Skip(2).ToArray());
        Console.WriteLine("GameServer listening on port " + args[0]);
        Thread.Sleep(Timeout.Infinite);
        server.Stop();
    }

    public void Stop() { listener.Close(); }

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; }
            string answer;
            int status = 200;
            string path = context.Request.Url.AbsolutePath;
            string[][] fields = Fields(context.Request);
            if (path.EndsWith("/portfolio/in/php/signup_player.php"))
                answer = Guid.NewGuid().ToString("N");
            else if (path.EndsWith("/portfolio/in/php/user_access.php"))
                answer = fields.Any(f => f[0] == "password" && passwords.Contains(f[1])) ? "true" : "false";
            else if (path.EndsWith("/portfolio/in/php/send_playtest_data.php"))
            {
                string line = string.Join(", ", fields.Select(f => f[0] + "=" + f[1]));
                lock (this) File.AppendAllText(dataFile, line + Environment.NewLine);
                Console.WriteLine(line);
                answer = "ok";
            }
            else
            {
                status = 404;
                answer = "not found";
            }
            byte[] body = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    static string[][] Fields(HttpListenerRequest request)
    {
        if (!request.HasEntityBody) return new string[0][];
        string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
        return body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(p => p.Split(new[] { '=' }, 2).Select(s => Uri.UnescapeDataString(s.Replace('+', ' '))).ToArray())
            .Select(p => p.Length == 2 ? p : new[] { p[0], "" }).ToArray();
    }
}
