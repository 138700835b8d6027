using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using BlazorSystem.Server;
using Microsoft.AspNetCore.Hosting;
using Newtonsoft.Json;
using Xunit;

/// <summary>
/// The server as its start builds it, on a free port of 127.0.0.1 and the test MariaDB, once for
/// every test of the collection (its services are process-wide singletons).
/// </summary>
public class ServerFixture : IDisposable
{
    public string Address { get; }
    private readonly IWebHost host;
    private readonly HttpListener aiApi;
    private readonly string aiAddress = "http://127.0.0.1:" + FreePort() + "/";

    /// <summary>
    /// The AI API's key, padded base64 as such keys often are.
    /// </summary>
    const string Key = "dGVzdC1rZXk=";

    /// <summary>
    /// Each plan grants 2000 tokens, so a test can spend one.
    /// </summary>
    public const int Quota = 2000;

    public ServerFixture()
    {
        aiApi = AIApi.Program.Start(aiAddress, Key);
        Address = "http://127.0.0.1:" + FreePort();
        host = Program.BuildWebHost(Arguments(Address, TestDb.NewPrefix()));
        host.Start();
    }

    /// <summary>
    /// The server's command line: its address, the test MariaDB under the prefix, the stand-in
    /// of the AI API.
    /// </summary>
    public string[] Arguments(string address, string prefix) => new[]
    {
        "--urls", address, "--Database:Port", TestDb.Port, "--Database:Prefix", prefix,
        "--AI:Address", aiAddress + "v1", "--AI:Key", Key,
        "--DefaultPlan:LimitString", "{\"PlanedConsumption\":" + Quota + ",\"IsEnable\":true}",
    };

    public void Dispose()
    {
        host.Dispose();
        aiApi.Stop();
    }

    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public string Post(string path, object body) => Post(Address, path, body);

    public static string Post(string address, string path, object body)
    {
        using (var client = new HttpClient())
        {
            var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            return client.PostAsync(address + path, content).Result.Content.ReadAsStringAsync().Result;
        }
    }
}

[CollectionDefinition("Server")]
public class ServerCollection : ICollectionFixture<ServerFixture> { }
