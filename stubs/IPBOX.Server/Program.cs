// Stand-in for the IPBOX API server, which this machine does not have. It serves the routes that
// Telsavex.Core's clients call from data.json: login with the users' passwords, tokens it hands out
// and remembers, 401 without a valid token, and the users' services and the notices by page.
using System.Collections.Concurrent;
using System.Text.Json;

StubServer.Create(args.FirstOrDefault() ?? "http://127.0.0.1:5080").Run();

public record LoginRequest(string UserId, string Password);
public record Service(string SubId, string ServiceName, bool IsUsed, string ServerAddress, string VpnId, string VpnPassword);
public record User(string UserId, string Password, string MemberType, Service[] Services);
public record Notice(int No, string Title, string RegDate, string Content);
public record StubData(User[] Users, Notice[] Notices);

public static class StubServer
{
    public static WebApplication Create(string url)
    {
        var data = JsonSerializer.Deserialize<StubData>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")),
            new JsonSerializerOptions(JsonSerializerDefaults.Web))!;
        var tokens = new ConcurrentDictionary<string, User>();
        var builder = WebApplication.CreateBuilder();
        builder.WebHost.UseUrls(url);
        var app = builder.Build();

        User? Caller(HttpRequest request) =>
            tokens.GetValueOrDefault(request.Headers.Authorization.ToString().Replace("Bearer ", ""));

        object Page<T>(IEnumerable<T> items, int page, int pageSize) =>
            new { totalCount = items.Count(), data = items.Skip((page - 1) * pageSize).Take(pageSize) };

        app.MapPost("/api/auth/login", (LoginRequest login) =>
        {
            var user = data.Users.FirstOrDefault(u => u.UserId == login.UserId && u.Password == login.Password);
            if (user is null)
                return Results.Unauthorized();
            var token = Guid.NewGuid().ToString("N");
            tokens[token] = user;
            return Results.Ok(new { accessToken = token, refreshToken = Guid.NewGuid().ToString("N"), memberType = user.MemberType });
        });

        app.MapGet("/api/services", (HttpRequest request, int page, int pageSize) =>
            Caller(request) is { } user
                ? Results.Ok(Page(user.Services.Select(s => new { s.SubId, s.ServiceName, s.IsUsed }), page, pageSize))
                : Results.Unauthorized());

        app.MapGet("/api/services/{subId}", (HttpRequest request, string subId) =>
            Caller(request) is not { } user ? Results.Unauthorized()
            : user.Services.FirstOrDefault(s => s.SubId == subId) is { } service ? Results.Ok(new { data = service })
            : Results.NotFound());

        app.MapGet("/api/notices", (HttpRequest request, int page, int pageSize) =>
            Caller(request) is null
                ? Results.Unauthorized()
                : Results.Ok(Page(data.Notices.Select(n => new { n.No, n.Title, n.RegDate }), page, pageSize)));

        app.MapGet("/api/notices/{no:int}", (HttpRequest request, int no) =>
            Caller(request) is null ? Results.Unauthorized()
            : data.Notices.FirstOrDefault(n => n.No == no) is { } notice ? Results.Ok(new { data = notice })
            : Results.NotFound());

        return app;
    }
}
