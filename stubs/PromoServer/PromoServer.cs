// Stand-in for the promo server and the geo-IP service that the cross-promotion banner asks. It
// answers on one loopback port, as a plain HTTP server and as the HTTP proxy that HTTP_PROXY names:
// /ad/<app id> a campaign from campaigns.json (never the asking app), /cpm/ and /cpc/ count
// impressions and clicks per campaign, /video/ a small blank file, /json the caller's address.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public sealed class PromoServer : IDisposable
{
    public class Campaign
    {
        [JsonPropertyName("id")] public string Id { get; set; }
        [JsonPropertyName("app")] public string App { get; set; }
        [JsonPropertyName("title")] public string Title { get; set; }
        [JsonPropertyName("button")] public string Button { get; set; }
        [JsonPropertyName("store")] public string Store { get; set; }
    }

    readonly TcpListener listener;
    readonly Campaign[] campaigns;
    int served;

    public readonly ConcurrentDictionary<string, int> Impressions = new ConcurrentDictionary<string, int>();
    public readonly ConcurrentDictionary<string, int> Clicks = new ConcurrentDictionary<string, int>();

    public PromoServer(int port)
    {
        campaigns = JsonSerializer.Deserialize<Campaign[]>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "campaigns.json")));
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Task.Run(Serve);
    }

    public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

    async Task Serve()
    {
        while (true)
        {
            TcpClient client;
            try
            {
                client = await listener.AcceptTcpClientAsync();
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
                return;
            }
            _ = Task.Run(() => Handle(client));
        }
    }

    void Handle(TcpClient client)
    {
        using (client)
        {
            NetworkStream stream = client.GetStream();
            var reader = new StreamReader(stream, Encoding.ASCII);
            string[] request = (reader.ReadLine() ?? "").Split(' ');
            string host = "localhost", line;
            while (!string.IsNullOrEmpty(line = reader.ReadLine()))
            {
                if (line.StartsWith("Host:", StringComparison.OrdinalIgnoreCase)) host = line.Substring(5).Trim();
            }
            if (request.Length < 2) return;
            // A proxy request names the whole address; a plain one only the path.
            var uri = new Uri(request[1].StartsWith("http://") ? request[1] : "http://" + host + request[1]);
            var (status, type, body) = Answer(uri, ((IPEndPoint)client.Client.RemoteEndPoint).Address);
            byte[] head = Encoding.ASCII.GetBytes($"HTTP/1.1 {status}\r\nContent-Type: {type}\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n");
            stream.Write(head);
            stream.Write(body);
        }
    }

    (string, string, byte[]) Answer(Uri uri, IPAddress caller)
    {
        string path = uri.AbsolutePath, campaignId = HttpUtility.ParseQueryString(uri.Query)["campaignId"];
        if (path == "/json")
        {
            // As the geo-IP service answers: a loopback caller is in a reserved range.
            object geo = IPAddress.IsLoopback(caller)
                ? new { status = "fail", message = "reserved range", query = caller.ToString() }
                : new { status = "success", message = (string)null, query = caller.ToString() };
            return Json(geo);
        }
        if (path.StartsWith("/ad/"))
        {
            string app = path.Substring("/ad/".Length);
            Campaign[] others = campaigns.Where(c => c.App != app).ToArray();
            Campaign ad = others[(Interlocked.Increment(ref served) - 1) % others.Length];
            string root = "http://" + uri.Authority;
            string query = $"?app={Uri.EscapeDataString(app)}&campaignId={ad.Id}&to={Uri.EscapeDataString(ad.Store)}";
            return Json(new
            {
                success = true,
                impUrl = root + "/cpm/" + query,
                clickUrl = root + "/cpc/" + query,
                data = new { videoUrl = root + "/video/" + ad.Id + ".mp4", adTitle = ad.Title, adButton = ad.Button }
            });
        }
        if (path.StartsWith("/cpm/") || path.StartsWith("/cpc/"))
        {
            bool click = path.StartsWith("/cpc/");
            int count = (click ? Clicks : Impressions).AddOrUpdate(campaignId ?? "", 1, (_, n) => n + 1);
            Console.WriteLine($"PromoServer: {(click ? "click" : "impression")} campaign {campaignId}: {count}");
            return Json(new { success = true });
        }
        if (path.StartsWith("/video/"))
        {
            return ("200 OK", "video/mp4", new byte[1024]);
        }
        return ("404 Not Found", "text/plain", Encoding.ASCII.GetBytes("not found"));
    }

    static (string, string, byte[]) Json(object value) => ("200 OK", "application/json", JsonSerializer.SerializeToUtf8Bytes(value));

    public void Dispose() => listener.Stop();
}
