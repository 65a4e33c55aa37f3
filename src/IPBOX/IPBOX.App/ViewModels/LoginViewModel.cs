/*
 * Validates login input, calls AuthClient, saves the remember-id and auto-login choices into
 * SecureSettings and marks the shared App.State as logged in. Results reach the view only through
 * the Ui event, as LoginEvents values. While the request runs, a dim overlay on the current
 * LoginWindow is shown, and the finally block always hides it again.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using CommunityToolkit.Mvvm.ComponentModel;
using Telsavex.Core.API;
using Telsavex.Core.Security;
using Telsavex.Core.UiActions;
using Telsavex.Core.Utils;
using IPBOX.App.Views;

namespace IPBOX.App.ViewModels
{
    public class LoginViewModel : ObservableObject, IDisposable
    {
        private readonly AuthClient _authClient;

        // Dispose 호출 유무
        private bool _disposed;

        bool _isPasswordVisible;

        public bool IsPasswordVisible
        {
            get => _isPasswordVisible;
            set => SetProperty(ref _isPasswordVisible, value);
        }

        public event EventHandler<UiSignal<LoginEvents, object?>>? Ui;
        public LoginViewModel()
        {
            _authClient = new AuthClient();
        }
        /// <summary>
        /// 로그인 함수, 로그인 시 실행
        /// </summary>
        /// <param name="userId">아이디 파라미터</param>
        /// <param name="password">비밀번호 파라미터</param>
        /// <param name="isRememberId">아이디 저장 유무 파라미터</param>
        /// <param name="isAutoLogin">자동 로그인 유무 파라미터</param>
        public async Task Login(string userId, string password, bool isRememberId, bool isAutoLogin)
        {
            // A whitespace-only id counts as empty, and the id is checked first, so with both
            // fields empty only IdEmpty is raised and no request is sent.
            if (string.IsNullOrWhiteSpace(userId))
            {
                Ui?.Invoke(this, new(LoginEvents.IdEmpty));
                return;
            }

            if (string.IsNullOrWhiteSpace(password))
            {
                Ui?.Invoke(this, new(LoginEvents.PasswordEmpty));
                return;
            }

            // This is null when the main window is not a LoginWindow; the dim calls are then
            // skipped but the login still proceeds.
            LoginWindow? login = Application.Current.MainWindow as LoginWindow;

            try
            {
                // 로그인Dim 나타내기
                login?.ShowDim(true);
                // Api Client 에서 로그인 시도
                await _authClient.Login(userId, password);
                // SecureSettings 업데이트
                SecureSettings.Update(s =>
                {
                    // Example: with isRememberId false and isAutoLogin true, UserId is stored
                    // empty while AutoLoginId holds the user id.
                    s.UserId = isRememberId ? userId : string.Empty;
                    s.IsRememberId = isRememberId;
                    s.IsAutoLogin = isAutoLogin;
                    s.AutoLoginId = isAutoLogin ? userId : string.Empty;
                });
                // State 정보 변경
                App.State.IsLogin = true;
                // Settings and state change only after the auth call has returned without an
                // exception.
                App.State.CurrentUserId = userId;

                // 로그인 성공 이벤트 전달
                Ui?.Invoke(this, new(LoginEvents.LoginSucced));
            }
            catch (UnauthorizedAccessException ex)
            {
                LogManager.Instance.Log("로그인 실패: " + ex.Message);
                // An UnauthorizedAccessException maps to Unauthorized, and every other exception
                // maps to the Exception event.
                Ui?.Invoke(this, new(LoginEvents.Unauthorized));
            }
            catch (Exception ex)
            {
                LogManager.Instance.Log($"요청 실패: {ex}");
                Ui?.Invoke(this, new(LoginEvents.Exception));
            }
            finally
            {
                login?.ShowDim(false);
            }
        }
        public void Dispose()
        {
            // Repeated calls are no-ops after the first.
            if (_disposed)
                return;

            _disposed = true;

            // Clearing the event drops every subscriber, so the view model raises nothing to the
            // view afterwards.
            Ui = null; // 구독자 전부 제거

            (_authClient as IDisposable)?.Dispose();
        }
    }
}
