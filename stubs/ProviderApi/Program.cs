// Stand-in for the provider's web API (the client's NEW_API_URL), which cannot be had here. It
// serves only what the client calls, from the JSON and XML files beside it. Start it with
// dotnet run --project stubs/ProviderApi --urls http://localhost:5080
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

string dataFolder = AppContext.BaseDirectory;
string serversFile = Path.Combine(dataFolder, "servers.json");

WebApplication app = WebApplication.Create(args);

app.MapPost("/v1/openvpn/servers/", () => Results.Text(File.ReadAllText(serversFile), "application/json"));

app.MapPost("/v1/openvpn/config/", async (HttpRequest request) =>
{
    IFormCollection form = await request.ReadFormAsync();
    string domain = form["main_domain"].ToString();
    string service = form["service_name"].ToString();

    JsonArray servers = JsonNode.Parse(File.ReadAllText(serversFile))["data"].AsArray();
    if (!servers.Any(server => (string)server["main_domain"] == domain))
    {
        return Results.Json(new { status = "error", message = "Unknown server: " + domain });
    }

    string proto;
    string port;
    if (service == "OPENVPN_TCP")
    {
        proto = "tcp-client";
        port = "443";
    }
    else if (service == "OPENVPN_UDP")
    {
        proto = "udp";
        port = "1194";
    }
    else
    {
        return Results.Json(new { status = "error", message = "Unknown service: " + service });
    }

    string config = string.Join("\n", "client", "dev tun", "proto " + proto, "remote " + domain + " " + port,
        "resolv-retry infinite", "nobind", "persist-key", "persist-tun", "remote-cert-tls server",
        "cipher AES-256-GCM", "verb 3", "");
    return Results.Json(new { status = "success", data = config });
});

app.MapPost("/v1/authorize/", async (HttpRequest request) =>
{
    IFormCollection form = await request.ReadFormAsync();
    Dictionary<string, string> users = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(dataFolder, "users.json")));
    if (users.TryGetValue(form["username"].ToString(), out string hash) && hash == form["password"].ToString())
    {
        return Results.Json(new { status = "success" });
    }
    return Results.Json(new { status = "error", message = "Wrong user name or password" });
});

app.MapGet("/update.xml", () => Results.Text(File.ReadAllText(Path.Combine(dataFolder, "update.xml")), "application/xml"));

app.Run();
