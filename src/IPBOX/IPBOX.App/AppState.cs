/*
 * Holds the session shared through App.State: whether a user is logged in, their id and the
 * current page. Each setter goes through SetProperty, which raises PropertyChanged only when the
 * value really changes, so bindings to App.State stay current.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Windows.Controls;

namespace IPBOX.App
{
    /// <summary>
    /// 로그인 상태와 현재 페이지 (App.State)
    /// </summary>
    public class AppState : ObservableObject
    {
        private bool _isLogin;
        public bool IsLogin
        {
            get => _isLogin;
            set => SetProperty(ref _isLogin, value);
        }

        private string _currentUserId = string.Empty;
        public string CurrentUserId
        {
            get => _currentUserId;
            set => SetProperty(ref _currentUserId, value);
        }

        private UserControl? _currentPage;
        public UserControl? CurrentPage
        {
            get => _currentPage;
            set => SetProperty(ref _currentPage, value);
        }

        /// <summary>
        /// 로그아웃: 세션 정보를 비웁니다.
        /// </summary>
        public void Dispose()
        {
            // This class does not implement IDisposable; the method resets all three values to
            // their logged-out defaults, each raising a change notification if it differed.
            IsLogin = false;
            CurrentUserId = string.Empty;
            CurrentPage = null;
        }
    }
}
