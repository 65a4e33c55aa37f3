using Microsoft.AspNetCore.Builder;
using Telsavex.Core.API;
using Telsavex.Core.Security;

/// <summary>
/// Starts the API server stand-in on a free loopback port and points the program's settings at it
/// and at the rasdial stand-in; the user settings and the dialer's state go to a folder of their own.
/// </summary>
public sealed class StandIns : IAsyncLifetime
{
    private readonly string _folder = Directory.CreateTempSubdirectory("ipbox-tests").FullName;
    private WebApplication? _server;

    public async Task InitializeAsync()
    {
        // Set before the server starts and before the login, so settings and dialer state land in
        // the temp folder.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", _folder);
        Environment.SetEnvironmentVariable("TMPDIR", _folder);

        // Port 0 lets the system pick a free port, and the real address is then read back from
        // Urls.
        _server = StubServer.Create("http://127.0.0.1:0");
        await _server.StartAsync();
        SecureSettings.Options.ApiUrl = _server.Urls.First();

        var root = new DirectoryInfo(AppContext.BaseDirectory);
        // Walks up from the build output to the folder holding IPBOX.sln, where the stubs live.
        while (!File.Exists(Path.Combine(root.FullName, "IPBOX.sln")))
            root = root.Parent!;
        SecureSettings.Options.Rasdial = Path.Combine(root.FullName, "stubs", "rasdial", "rasdial");

        using var auth = new AuthClient();
        await auth.Login("demo", "demo1234");
    }

    public async Task DisposeAsync()
    {
        await _server!.StopAsync();
        Directory.Delete(_folder, recursive: true);
    }
}
