/*
 * Integration tests that run the real AuthClient, NoticeClient, view models and VpnConnection
 * against the server and rasdial program configured by the StandIns fixture. The fixture is
 * created once for the class, so every test shares its server, the saved user settings,
 * SecureSettings.Options and the VpnConnection singleton. The fixture also logs in once before the
 * tests run.
 */
using IPBOX.App.ViewModels;
using System.Net.Http;
using Telsavex.Core.API;
using Telsavex.Core.Security;
using Telsavex.Core.Services;
using Telsavex.Core.Utils;

public class IpboxTests : IClassFixture<StandIns>
{
    [Fact]
    public async Task Login_saves_the_tokens_and_a_refused_login_throws_UnauthorizedAccessException()
    {
        // Clearing the token first means the NotEmpty checks prove that this login wrote it, not
        // the fixture's earlier login.
        SecureSettings.Update(s => s.AccessToken = string.Empty);
        using var auth = new AuthClient();

        await auth.Login("demo", "demo1234");
        var saved = SecureSettings.Load();
        Assert.NotEmpty(saved.AccessToken);
        Assert.NotEmpty(saved.RefreshToken);
        Assert.Equal("PERSONAL", saved.MemberType);

        // A refused login is expected to throw and to leave the saved token untouched.
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => auth.Login("demo", "wrong"));
        Assert.Equal(saved.AccessToken, SecureSettings.Load().AccessToken);
    }

    [Fact]
    public async Task Login_against_an_unreachable_server_throws_another_exception()
    {
        var apiUrl = SecureSettings.Options.ApiUrl;
        // Options is shared by every test, so the address is put back in finally even when the
        // assertion fails.
        SecureSettings.Options.ApiUrl = "http://127.0.0.1:9";
        try
        {
            using var auth = new AuthClient();
            // This must be an HttpRequestException, kept apart from the
            // UnauthorizedAccessException of a refused login.
            await Assert.ThrowsAsync<HttpRequestException>(() => auth.Login("demo", "demo1234"));
        }
        finally
        {
            SecureSettings.Options.ApiUrl = apiUrl;
        }
    }

    [Fact]
    public async Task The_service_list_loads_the_first_page_then_more_until_the_total()
    {
        using var list = new ServiceViewModel();
        // With pageSize 2, the first page holds two services. After two more loads, the list is
        // expected to hold exactly three, so loading past the total adds nothing and leaves both
        // loading flags false.
        await list.LoadServices(page: 1, pageSize: 2);
        Assert.Equal(new[] { "SUB-1001", "SUB-1002" }, list.Services.Select(s => s.SubId));

        await list.LoadServicesMore();
        await list.LoadServicesMore();
        Assert.Equal(new[] { "SUB-1001", "SUB-1002", "SUB-1003" }, list.Services.Select(s => s.SubId));
        Assert.False(list.Services[2].IsUsed);
        Assert.False(list.IsLoading || list.IsMoreLoading);
    }

    [Fact]
    public async Task The_notice_list_loads_pages_with_formatted_dates()
    {
        using var list = new NoticeViewModel();
        await list.LoadNotices(page: 1, pageSize: 2);
        await list.LoadNoticesMore();
        await list.LoadNoticesMore();

        // Notices are expected newest first, with RegDate already reformatted to year-month-day.
        Assert.Equal(new int?[] { 3, 2, 1 }, list.Notices.Select(n => n.No));
        Assert.Equal("2026-11-20", list.Notices[0].RegDate);
    }

    [Fact]
    public void Saved_login_options_come_back_in_the_settings_page()
    {
        SecureSettings.Update(s => { s.IsRememberId = true; s.IsAutoLogin = false; });
        // The constructor is expected to take both flags from what Update just saved.
        var settings = new SettingViewModel(null!);
        Assert.True(settings.IsRememberId);
        Assert.False(settings.IsAutoLogin);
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
    public async Task A_service_detail_dials_its_server_and_follows_connect_and_disconnect()
    {
        using var detail = new ServiceDetailViewModel("SUB-1002", null!);
        await detail.LoadService();
        var service = detail.Service!;
        Assert.Equal("vpn2.ipbox.test", service.ServerAddress);

        var states = new List<bool>();
        VpnConnection.Instance.ConnectionChanged += (_, connected) => states.Add(connected);
        // Subscribing before the dial lets detail.IsConnected follow ConnectionChanged. states
        // gets exactly one entry per real change, because SetConnected skips repeats.
        detail.SubscribeEvents();

        Assert.True(await VpnConnection.Instance.ConnectAsync(service.ServerAddress, service.VpnId, service.VpnPassword));
        Assert.True(detail.IsConnected);
        Assert.True(await VpnConnection.Instance.DisconnectAsync());
        Assert.False(detail.IsConnected);
        Assert.Equal(new[] { true, false }, states);
        detail.UnSubscribeEvents();
    }

    [Fact]
    public async Task A_dial_the_dialer_refuses_returns_false()
    {
        // The dialer is expected to refuse an empty password. Its nonzero exit makes ConnectAsync
        // return false, and IsConnected stays false.
        Assert.False(await VpnConnection.Instance.ConnectAsync("vpn1.ipbox.test", "demo-1001", ""));
        Assert.False(VpnConnection.Instance.IsConnected);
    }

    [Fact]
    public async Task Disconnect_during_a_dial_ends_the_dial()
    {
        var dial = VpnConnection.Instance.ConnectAsync("vpn1.ipbox.test", "demo-1001", "k3y-1001");
        // The delay gives ConnectAsync time to start rasdial and store it in _dial, so
        // DisconnectAsync has a process to kill and the pending dial returns false.
        await Task.Delay(300);
        await VpnConnection.Instance.DisconnectAsync();

        Assert.False(await dial);
        Assert.False(VpnConnection.Instance.IsConnected);
    }
}
