// The game server's stand-in: the web app, routing by the X-Api-Host header, shared helpers and the assets host.
using System.Text.Json;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace GameServer;

public static class Program
{
    public static void Main(string[] args) => ServerApp.Create(args).Run();
}

public static class ServerApp
{
    /// <summary>Builds the server (args as for any ASP.NET Core program, e.g. --urls http://127.0.0.1:5080).</summary>
    public static WebApplication Create(string[] args)
    {
        // No settings files are watched: the tests start many servers in one process.
        var builder = WebApplication.CreateBuilder(args.Append("--hostBuilder:reloadConfigOnChange=false").ToArray());
        builder.Logging.SetMinimumLevel(LogLevel.Warning).AddFilter("Microsoft.Hosting.Lifetime", LogLevel.Information);
        builder.Services.ConfigureHttpJsonOptions(o => Http.Configure(o.SerializerOptions));
        // SERVER_STATE_FILE (a setting or --SERVER_STATE_FILE=PATH): the file the state is kept in; without it, in memory only.
        builder.Services.AddSingleton(new State(builder.Configuration["SERVER_STATE_FILE"]));
        var app = builder.Build();
        var state = app.Services.GetRequiredService<State>();
        var gate = new SemaphoreSlim(1);
        // Each request goes to "/{X-Api-Host}{path}" and runs alone, its body read first and the state saved after it.
        app.Use(async (c, next) =>
        {
            c.Request.Path = "/" + c.Request.Headers["X-Api-Host"] + c.Request.Path;
            c.Items["body"] = await new StreamReader(c.Request.Body).ReadToEndAsync();
            await gate.WaitAsync();
            try { await next(); state.Save(); } finally { gate.Release(); }
        });
        app.UseRouting();
        AuthApi.Map(app, state);
        MapApi.Map(app, state);
        ItemsApi.Map(app, state);
        SocialApi.Map(app, state);
        app.MapGet("/assets/{**path}", (string path) =>
            Results.Bytes(path.EndsWith(".png") ? BlankPng : Array.Empty<byte>(), path.EndsWith(".png") ? "image/png" : "application/octet-stream"));
        return app;
    }

    /// <summary>What the server holds (accounts, stats, inventories, defeated badges...).</summary>
    public static State State(WebApplication app) => app.Services.GetRequiredService<State>();

    /// <summary>The address the server listens on once started (the real port when started on port 0).</summary>
    public static string BaseUrl(WebApplication app) =>
        app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();

    static readonly byte[] BlankPng = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");
}

public static class Http
{
    public static readonly JsonSerializerOptions Json = Configure(new JsonSerializerOptions());

    public static JsonSerializerOptions Configure(JsonSerializerOptions o)
    {
        o.IncludeFields = true;
        o.PropertyNamingPolicy = null;
        o.DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull;
        return o;
    }

    public static IResult Err(int status, string message) => Results.Json(new { error = message }, Json, statusCode: status);

    public static JsonElement Body(HttpContext c)
    {
        try { return JsonDocument.Parse((string)c.Items["body"]).RootElement; }
        catch (JsonException) { return default; }
    }

    public static string Bearer(HttpContext c)
    {
        var auth = c.Request.Headers.Authorization.ToString();
        return auth.StartsWith("Bearer ") ? auth.Substring(7).Trim() : null;
    }

    public static JsonElement Get(this JsonElement e, string name) =>
        e.ValueKind == JsonValueKind.Object && e.TryGetProperty(name, out var v) ? v : default;

    public static string Str(this JsonElement e, string name) =>
        e.Get(name) is { ValueKind: JsonValueKind.String } v ? v.GetString() : null;

    public static double? Num(this JsonElement e, string name) =>
        e.Get(name) is { ValueKind: JsonValueKind.Number } v ? v.GetDouble() : null;
}
