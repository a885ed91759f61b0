// Stand-in for the app's back end: hosts both base URLs (api …/rs/ and pay …/pay/) over HTTP on
// 127.0.0.1, with its state in memory, seeded from data.json afresh on every Start().
using System.Net;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace Server;

public class StandInServer : IDisposable
{
    readonly WebApplication app;

    /// <summary>Stands for https://api.vrcontent.example/rs/.</summary>
    public string ApiUrl { get; }
    /// <summary>Stands for https://4g.vrcontent.example/.</summary>
    public string PayUrl { get; }
    /// <summary>Whether Apple receipts pass. Only a test's own call sets it.</summary>
    public bool AcceptAppleReceipts { get; set; }

    StandInServer(int port, string dataFile)
    {
        dataFile ??= Path.Combine(Path.GetDirectoryName(typeof(StandInServer).Assembly.Location) is { Length: > 0 } dir
            ? dir : AppContext.BaseDirectory, "data.json");
        var data = Data.Load(dataFile);
        var backend = new Backend(data, () => AcceptAppleReceipts);

        // An empty builder reads no settings, environment or command line: only what is set here.
        var builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions());
        builder.WebHost.UseKestrelCore().ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
        builder.Services.AddRoutingCore();
        app = builder.Build();
        app.UseRouting();
        backend.Map(app);
        // The avatar host: every picture under img/ is the same plain one.
        string avatar = Path.Combine(Path.GetDirectoryName(dataFile), "avatar.png");
        app.MapGet("/img/{name}", (string name) => Results.File(avatar, "image/png"));
        app.StartAsync().GetAwaiter().GetResult();

        var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
        var bound = new Uri(address).Port;
        ApiUrl = $"http://127.0.0.1:{bound}/rs/";
        PayUrl = $"http://127.0.0.1:{bound}/pay/";
        // Seeded avatars name a picture of the avatar host (img/…): they point at this server.
        foreach (var u in data.Users.Where(u => u.Avatar != null && u.Avatar.StartsWith("img/"))) u.Avatar = $"http://127.0.0.1:{bound}/" + u.Avatar;
    }

    /// <summary>Starts listening on http://127.0.0.1:port (0 = a free port) and returns once it listens.</summary>
    public static StandInServer Start(int port = 0, string dataFile = null) => new(port, dataFile);

    public void Dispose()
    {
        app.StopAsync().GetAwaiter().GetResult();
        ((IDisposable)app).Dispose();
    }

    /// <summary>dotnet run --project stubs/Server -- --urls http://127.0.0.1:PORT [--data FILE]</summary>
    public static int Main(string[] args)
    {
        int port = 5000;
        string data = null;
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--urls") port = new Uri(args[i + 1].Split(';')[0]).Port;
            if (args[i] == "--data") data = args[i + 1];
        }
        using var server = Start(port, data);
        Console.WriteLine($"api {server.ApiUrl}  pay {server.PayUrl}");
        var done = new ManualResetEventSlim();
        using var term = System.Runtime.InteropServices.PosixSignalRegistration.Create(
            System.Runtime.InteropServices.PosixSignal.SIGTERM, c => { c.Cancel = true; done.Set(); });
        using var interrupt = System.Runtime.InteropServices.PosixSignalRegistration.Create(
            System.Runtime.InteropServices.PosixSignal.SIGINT, c => { c.Cancel = true; done.Set(); });
        done.Wait();
        return 0;
    }
}

/// <summary>
/// One request's fields, from a JSON body (nested keys joined with '.', e.g. "subMaj.subjectid"),
/// a form, or the query string. Numbers and strings are both kept as text.
/// </summary>
public class Req
{
    public readonly Dictionary<string, string> Fields = new();
    public IFormFile File;

    public static async Task<Req> Read(HttpRequest r)
    {
        var q = new Req();
        foreach (var kv in r.Query) q.Fields[kv.Key] = kv.Value.ToString();
        if (r.HasFormContentType)
        {
            var form = await r.ReadFormAsync();
            foreach (var kv in form) q.Fields[kv.Key] = kv.Value.ToString();
            q.File = form.Files.FirstOrDefault();
        }
        else
        {
            var body = await new StreamReader(r.Body).ReadToEndAsync();
            if (body.Trim().Length > 0) q.Flatten("", JsonNode.Parse(body));
        }
        return q;
    }

    void Flatten(string prefix, JsonNode node)
    {
        if (node is JsonObject o)
            foreach (var kv in o) Flatten(prefix + kv.Key + (kv.Value is JsonObject ? "." : ""), kv.Value);
        else if (node is JsonValue v)
            Fields[prefix] = v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString();
        else if (node is JsonArray a)
            Fields[prefix] = a.ToJsonString();
    }

    public bool Has(string key) => Fields.ContainsKey(key);
    public string S(string key) => Fields.TryGetValue(key, out var v) ? v : null;

    /// <summary>The field as an int, from a number or a numeric string; null when absent or not a whole number.</summary>
    public int? I(string key)
    {
        var s = S(key)?.Trim();
        if (int.TryParse(s, out var i)) return i;
        if (double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var d)
            && d == Math.Floor(d) && Math.Abs(d) < int.MaxValue) return (int)d;
        return null;
    }
}

/// <summary>A reply that is a picture rather than JSON.</summary>
public record Png(byte[] Bytes);
/// <summary>A JSON refusal sent with status 400.</summary>
public record Failed(object Body);

public static class Reply
{
    static readonly JsonSerializerOptions Options = new()
    {
        IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
    };

    public static async Task Write(HttpContext ctx, object result, int status = 200)
    {
        if (result is Failed f) (result, status) = (f.Body, 400);
        ctx.Response.StatusCode = status;
        if (result is Png png)
        {
            ctx.Response.ContentType = "image/png";
            await ctx.Response.Body.WriteAsync(png.Bytes);
            return;
        }
        ctx.Response.ContentType = "application/json; charset=utf-8";
        await ctx.Response.WriteAsync(JsonSerializer.Serialize(result, result.GetType(), Options));
    }
}
