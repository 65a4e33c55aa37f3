/*
 * Backs the tray menu: each command first hides the tray menu on the dispatcher, then restores the
 * main window, opens the settings page, logs in or out, opens the home page, or shuts the app
 * down. LoginStateText and IsLogin mirror App.State.IsLogin; they are set in the constructor and
 * refreshed whenever App.State reports a change to that property. Logout clears the stored tokens
 * and auto-login settings, disposes the shared state, disconnects the VPN and brings up the login
 * window. Exit proceeds only once per instance through an interlocked flag.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Telsavex.Core.Security;
using Telsavex.Core.Services;
using Telsavex.Core.Utils;
using IPBOX.App.Navigation;
using IPBOX.App.Views;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace IPBOX.App.ViewModels
{
    public class TrayMenuModel : ObservableObject
    {
        // 프로세스 종료 시 최초 1회만 실행되도록 해주는 것
        private int _isExiting = 0;

        public ICommand ShowMainWindowCommand { get; }
        public ICommand MoveSettingWindowCommand { get; }
        public ICommand MoveLoginOrLogoutCommand { get; }
        public ICommand HomePageLinkCommand { get; }
        public ICommand OnExitCommand { get; }

        string _loginStateText;
        public string LoginStateText
        {
            get => _loginStateText;
            set => SetProperty(ref _loginStateText, value);
        }

        private bool _isLogin;
        public bool IsLogin
        {
            get => _isLogin;
            set => SetProperty(ref _isLogin, value);
        }

        public TrayMenuModel()
        {
            ShowMainWindowCommand = new RelayCommand(_ => ShowMainWindow());
            MoveSettingWindowCommand = new RelayCommand(async _ => await MoveSettingWindow());
            MoveLoginOrLogoutCommand = new RelayCommand(async _ => await MoveLoginOrLogout());
            HomePageLinkCommand = new RelayCommand(_ => HomePageLink());
            OnExitCommand = new RelayCommand(async _ => await OnExit());

            UpdateLoginText();

            // 로그인 상태 변경 구독
            App.State.PropertyChanged += (_, e) =>
            {
                // Only changes to IsLogin refresh the menu; other state property changes are
                // ignored.
                if (e.PropertyName == nameof(App.State.IsLogin))
                {
                    UpdateLoginText();
                }
            };
        }
        void UpdateLoginText()
        {
            IsLogin = App.State.IsLogin;
            // The text names the action the item will perform: "로그아웃" (log out) while logged in,
            // "로그인" (log in) otherwise.
            LoginStateText = App.State.IsLogin ? "로그아웃" : "로그인";
        }
        /// <summary>
        /// 메인 창을 활성화 시키는 메서드
        /// </summary>
        void ShowMainWindow()
        {
            // Hiding goes through Dispatcher.Invoke so the menu is closed on the UI thread
            // whichever thread runs the command; every command here starts with the same step.
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (Application.Current is App app)
                    app.TrayMenu.Hide();
            });

            var window = Application.Current.MainWindow;
            if (window == null) return;

            if (window.WindowState == WindowState.Minimized)
                window.WindowState = WindowState.Normal;

            window.Show();
            window.Activate();
            // Switching Topmost on and straight back off brings the window in front of other
            // windows without leaving it pinned above them.
            window.Topmost = true;
            window.Topmost = false;
            window.Focus();
        }
        /// <summary>
        /// 메인 창의 설정 화면으로 이동하는 메서드
        /// </summary>
        async Task MoveSettingWindow()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (Application.Current is App app)
                    app.TrayMenu.Hide();
            });

            if (Application.Current.MainWindow is IPBOX.App.Views.MainWindow main)
            {
                await main.NavigateToPage(new SettingView(), isBackward: false);
            }
        }
        /// <summary>
        /// 로그인 창으로 이동하거나 로그아웃 처리를 하는 메서드
        /// </summary>
        async Task MoveLoginOrLogout()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {

                if (Application.Current is App app)
                    app.TrayMenu.Hide();
            });

            // The logout work runs only when the main window is a MainWindow, so with any other
            // main window nothing is cleared or disconnected.
            if (App.State.IsLogin)
            {
                try
                {
                    if (Application.Current.MainWindow is IPBOX.App.Views.MainWindow main)
                    {
                        // Empties both tokens, the auto-login id and member type, and turns
                        // auto-login off, so no saved session remains in the stored settings.
                        SecureSettings.Update(s =>
                        {
                            s.AccessToken = string.Empty;
                            s.RefreshToken = string.Empty;
                            s.IsAutoLogin = false;
                            s.AutoLoginId = string.Empty;
                            s.MemberType = string.Empty;
                        });

                        App.State?.Dispose();

                        if (VpnConnection.Instance != null)
                        {
                            await VpnConnection.Instance.DisconnectAsync();
                        }

                        // On the UI thread, unless a LoginWindow is already the main window,
                        // creates the login window and then brings the current main window
                        // forward.
                        await Application.Current.Dispatcher.InvokeAsync(() =>
                        {
                            if (Application.Current.MainWindow is not LoginWindow)
                            {
                                PageFactory.CreateLoginWindow();
                                ShowMainWindow();
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Instance.Log("Logout Error " + ex.Message);
                }
            }
            else
            {
                // When logged out but a MainWindow is still the main window, a login window is
                // created before showing; otherwise the current main window is only shown.
                if (Application.Current.MainWindow is IPBOX.App.Views.MainWindow)
                {
                    PageFactory.CreateLoginWindow();
                    ShowMainWindow();
                }
                else
                {
                    ShowMainWindow();
                }
            }
        }
        /// <summary>
        /// 해당 프로세스를 종료하는 메서드
        /// </summary>
        async Task OnExit()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (Application.Current is App app)
                    app.TrayMenu.Hide();
            });

            // The menu is hidden before this check, so a repeated exit request still closes the
            // menu but does nothing more.
            if (Interlocked.Exchange(ref _isExiting, 1) == 1)
                return;

            // After the VPN disconnect, the App is flagged as exiting and its tray icon hidden so
            // it leaves the notification area before Shutdown ends the application.
            await VpnConnection.Instance?.DisconnectAsync();

            (Application.Current as App)._isExit = true;
            (Application.Current as App).TrayIcon.Visible = false;

            Application.Current.Shutdown();
        }
        /// <summary>
        /// 홈페이지로 이동시켜주는 메서드
        /// </summary>
        void HomePageLink()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (Application.Current is App app)
                    app.TrayMenu.Hide();
            });

            // Opens the configured home URL with the shell's default handler; UseShellExecute must
            // be true for Process.Start to accept a URL.
            Process.Start(new ProcessStartInfo(SecureSettings.Options.HomeURL ?? "") { UseShellExecute = true });
        }
    }
}
