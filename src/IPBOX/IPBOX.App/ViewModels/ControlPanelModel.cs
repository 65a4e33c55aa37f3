/*
 * View model for a window control panel, with minimize, close and logout commands. It mirrors the
 * shared App.State login flag and user id into LoginVisibility and LoginId. The constructor
 * applies the current state once and then subscribes to App.State.PropertyChanged, so later
 * changes to IsLogin or CurrentUserId run ApplyState again. Logout asks for confirmation through
 * the dialog service and clears stored tokens and auto-login settings. It then disposes the shared
 * state, disconnects the VPN if an instance exists, and opens the login window on the UI
 * dispatcher.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Telsavex.Core.Security;
using Telsavex.Core.Services;
using Telsavex.Core.Utils;
using IPBOX.App.Constants;
using IPBOX.App.Services.Interface;
using IPBOX.App.Views;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using IPBOX.App.Navigation;

namespace IPBOX.App.ViewModels
{
    public class ControlPanelModel : ObservableObject
    {
        private readonly IDialogService _dialogService;   // DialogService 인스턴스
        public ICommand MiniMizeWindowCommand { get; }
        public ICommand CloseWindowCommand { get; }
        /// <summary>
        /// Starts collapsed and becomes Visible only while App.State.IsLogin is true.
        /// </summary>
        private Visibility _loginVisibility = Visibility.Collapsed;
        public Visibility LoginVisibility
        {
            get => _loginVisibility;
            set => SetProperty(ref _loginVisibility, value);
        }
        public ICommand LogoutCommand { get; }
        private string _loginId = string.Empty;
        public string LoginId
        {
            get => _loginId;
            set => SetProperty(ref _loginId, value);
        }

        public ControlPanelModel(IDialogService dialogService)
        {
            _dialogService = dialogService;

            // 1. 최소화 커맨드 초기화
            MiniMizeWindowCommand = new RelayCommand(_ => MiniMizeWindow());

            //2. 닫기 커맨드 초기화
            CloseWindowCommand = new RelayCommand(_ => CloseWindow());

            // 4. 로그아웃 커맨드 초기화
            LogoutCommand = new RelayCommand(async _ => await Logout());


            // 초기 상태 반영
            ApplyState();

            // 3. 로그인 / 클래스 정보 변경 구독
            App.State.PropertyChanged += (_, e) =>
            {
                // Only these two property names trigger a refresh, and any other state change is
                // ignored.
                if (e.PropertyName == nameof(App.State.IsLogin) || e.PropertyName == nameof(App.State.CurrentUserId))
                {
                    ApplyState();
                }
            };
        }
        /// <summary>
        /// SetProperty raises a change notification only when the value actually differs, so
        /// repeated calls with the same state are silent.
        /// </summary>
        private void ApplyState()
        {
            LoginVisibility = App.State.IsLogin ? Visibility.Visible : Visibility.Collapsed;
            LoginId = App.State.CurrentUserId;
        }
        /// <summary>
        /// Minimize 버튼 클릭 시 실행되는 함수
        /// </summary>
        private void MiniMizeWindow()
        {
            try
            {
                if (Application.Current.MainWindow is Window window)
                {
                    window.WindowState = WindowState.Minimized; // 창 최소화
                }
            }
            catch (Exception ex)
            {
                LogManager.Instance.Log("ExecuteMinimize 오류: " + ex.Message);
            }
        }
        /// <summary>
        /// Close 버튼 클릭 시 실행되는 함수
        /// </summary>
        private void CloseWindow()
        {
            try
            {
                // The window is hidden, not closed, so the window object and the application keep
                // running; nothing happens if there is no main window.
                Application.Current.MainWindow?.Hide();
            }
            catch (Exception ex)
            {
                LogManager.Instance.Log("ExecuteClose 오류: " + ex.Message);
            }
        }
        private async Task Logout()
        {
            try
            {
                bool logoutConfirm = _dialogService.ShowConfirm(AppConstants.PopupMessages.LogoutConfirm);

                if (!logoutConfirm)
                    return;

                // The logout steps run only when the current main window is the app's MainWindow
                // type, so confirming from any other window does nothing.
                if (Application.Current.MainWindow is IPBOX.App.Views.MainWindow main)
                {
                    SecureSettings.Update(s =>
                    {
                        s.AccessToken = string.Empty;
                        s.RefreshToken = string.Empty;
                        s.IsAutoLogin = false;
                        s.AutoLoginId = string.Empty;
                        s.MemberType = string.Empty;
                    });

                    // Stored credentials are cleared before the shared state is disposed, and the
                    // null-conditional skips disposal when no state exists.
                    App.State?.Dispose();

                    if (VpnConnection.Instance != null)
                    {
                        await VpnConnection.Instance.DisconnectAsync();
                    }

                    // The login window is created through the dispatcher, so it is built on the UI
                    // thread after the awaited disconnect finishes.
                    await Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        PageFactory.CreateLoginWindow();
                    });
                }
            }
            catch (Exception ex)
            {
                // Any failure in the dialog, settings, state or disconnect is logged and
                // swallowed, so the command never throws to its caller.
                LogManager.Instance.Log("Logout Error " + ex.Message);
            }
        }
    }
}
