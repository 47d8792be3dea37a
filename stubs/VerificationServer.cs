// Stand-in for the purchase verification server: a small HTTP server on 127.0.0.1 that answers a
// form POST of purchaseData and signature with JSON {status, message, productId}: status 200 and
// the product id read from the purchase data when a signature is given, 401 when not.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public static class VerificationServer
{
    /// <summary>Starts the server on a free loopback port and returns its address.</summary>
    public static string Start()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string url = "http://127.0.0.1:" + port + "/verify/";
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                Answer(await listener.GetContextAsync());
            }
        });
        return url;
    }

    static void Answer(HttpListenerContext context)
    {
        string body = new StreamReader(context.Request.InputStream).ReadToEnd();
        Dictionary<string, string> form = body.Split('&').Select(p => p.Split('='))
            .ToDictionary(p => WebUtility.UrlDecode(p[0]), p => p.Length > 1 ? WebUtility.UrlDecode(p[1]) : "");
        string data, signature, productId = "";
        form.TryGetValue("purchaseData", out data);
        form.TryGetValue("signature", out signature);
        int status = 401;
        string message = "signature missing";
        if (!string.IsNullOrEmpty(signature) && !string.IsNullOrEmpty(data))
        {
            using (JsonDocument doc = JsonDocument.Parse(data))
            {
                productId = doc.RootElement.GetProperty("productId").GetString();
            }
            status = 200;
            message = "purchase of " + productId + " verified";
        }
        byte[] reply = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new { status, message, productId }));
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(reply, 0, reply.Length);
        context.Response.Close();
    }
}
