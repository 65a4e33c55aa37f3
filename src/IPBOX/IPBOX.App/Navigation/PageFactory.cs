using IPBOX.App.Views;
using System.Windows;
using System.Windows.Controls;

namespace IPBOX.App.Navigation
{
    public static class PageFactory
    {
        public static MainWindow CreateMainWindow()
        {
            return Show(new MainWindow());
        }

        public static LoginWindow CreateLoginWindow()
        {
            return Show(new LoginWindow());
        }

        /// <summary>
        /// 서비스 탭의 첫 페이지
        /// </summary>
        public static UserControl CreateServiceEntry()
        {
            return new ServiceView();
        }

        // 새 창을 MainWindow로 바꾸고 이전 창은 숨김 (첫 창은 만들어질 때 이미 MainWindow)
        private static T Show<T>(T window) where T : Window
        {
            var previous = Application.Current.MainWindow;
            Application.Current.MainWindow = window;
            window.Show();
            if (previous != window)
                previous?.Hide();
            return window;
        }
    }
}
