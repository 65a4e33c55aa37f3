using System.Net.Http;
using Telsavex.Core.API;
using Telsavex.Core.Security;
using Telsavex.Core.Services;
using Telsavex.Core.Utils;

public class CoreTests : IClassFixture<StandIns>
{
    [Fact]
    public async Task Login_saves_the_tokens_and_a_refused_login_throws_UnauthorizedAccessException()
    {
        SecureSettings.Update(s => s.AccessToken = string.Empty);
        using var auth = new AuthClient();

        await auth.Login("office", "office5678");
        var saved = SecureSettings.Load();
        Assert.NotEmpty(saved.AccessToken);
        Assert.NotEmpty(saved.RefreshToken);
        Assert.Equal("BUSINESS", saved.MemberType);

        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => auth.Login("office", "wrong"));
        Assert.Equal(saved.AccessToken, SecureSettings.Load().AccessToken);

        await auth.Login("demo", "demo1234");
    }

    [Fact]
    public async Task Login_against_an_unreachable_server_throws_another_exception()
    {
        var apiUrl = SecureSettings.Options.ApiUrl;
        SecureSettings.Options.ApiUrl = "http://127.0.0.1:9";
        try
        {
            using var auth = new AuthClient();
            await Assert.ThrowsAsync<HttpRequestException>(() => auth.Login("demo", "demo1234"));
        }
        finally
        {
            SecureSettings.Options.ApiUrl = apiUrl;
        }
    }

    [Fact]
    public async Task A_service_detail_carries_what_the_dial_needs()
    {
        using var services = new ServiceClient();
        var detail = (await services.FetchServiceDetail("SUB-1002")).Data!;
        Assert.Equal("vpn2.ipbox.test", detail.ServerAddress);
        Assert.Equal("demo-1002", detail.VpnId);
        Assert.True(detail.IsUsed);
    }

    [Fact]
    public async Task A_notice_detail_has_its_HTML_body_and_date()
    {
        using var notices = new NoticeClient();
        var notice = (await notices.FetchNoticeDetail(2)).Data!;
        Assert.Equal("새 버전 출시", notice.Title);
        Assert.Contains("<li>", notice.Content);
        Assert.Equal("2026-10-02", notice.RegDate.ToFormat("yyyy-MM-dd"));
    }

    [Fact]
    public void ToFormat_formats_a_date_and_returns_other_text_as_it_was()
    {
        Assert.Equal("2026.11.20", "2026-11-20T09:00:00".ToFormat("yyyy.MM.dd"));
        Assert.Equal("어제", "어제".ToFormat("yyyy-MM-dd"));
    }

    [Fact]
    public async Task Connect_then_disconnect_raises_the_state_event_each_time()
    {
        var states = new List<bool>();
        VpnConnection.Instance.ConnectionChanged += (_, connected) => states.Add(connected);

        Assert.True(await VpnConnection.Instance.ConnectAsync("vpn1.ipbox.test", "demo-1001", "k3y-1001"));
        Assert.True(VpnConnection.Instance.IsConnected);
        Assert.True(await VpnConnection.Instance.DisconnectAsync());

        Assert.False(VpnConnection.Instance.IsConnected);
        Assert.Equal(new[] { true, false }, states);
    }

    [Fact]
    public async Task A_dial_the_dialer_refuses_returns_false()
    {
        Assert.False(await VpnConnection.Instance.ConnectAsync("vpn1.ipbox.test", "demo-1001", ""));
        Assert.False(VpnConnection.Instance.IsConnected);
    }

    [Fact]
    public async Task Disconnect_during_a_dial_ends_the_dial()
    {
        var dial = VpnConnection.Instance.ConnectAsync("vpn1.ipbox.test", "demo-1001", "k3y-1001");
        await Task.Delay(300);
        await VpnConnection.Instance.DisconnectAsync();

        Assert.False(await dial);
        Assert.False(VpnConnection.Instance.IsConnected);
    }
}
