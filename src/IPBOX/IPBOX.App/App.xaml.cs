/*
 * Sets up the tray icon and its menu window at startup, then opens the login window through
 * PageFactory. Clicks on the icon either bring up the main window or pop up the menu at the
 * cursor. App.State holds the shared session state that other classes, such as SettingViewModel,
 * read without a reference to App.
 */
using IPBOX.App.Navigation;
using IPBOX.App.ViewModels;
using IPBOX.App.Views;
using System.Windows;
using Forms = System.Windows.Forms;

namespace IPBOX.App
{
    public partial class App : Application
    {
        public static AppState State { get; } = new AppState();

        // true일 때만 창이 실제로 닫힘 (트레이 메뉴의 종료)
        public bool _isExit = false;

        public Forms.NotifyIcon TrayIcon { get; private set; } = null!;
        public TrayMenu TrayMenu { get; private set; } = null!;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            TrayMenu = new TrayMenu();
            // Hides the menu as soon as it loses focus, so clicking anywhere else dismisses it.
            TrayMenu.Deactivated += (_, _) => TrayMenu.Hide();

            TrayIcon = new Forms.NotifyIcon
            {
                Icon = System.Drawing.SystemIcons.Application,
                Text = "IPBOX",
                Visible = true
            };
            TrayIcon.MouseClick += TrayIcon_MouseClick;

            PageFactory.CreateLoginWindow();
        }

        private void TrayIcon_MouseClick(object sender, Forms.MouseEventArgs e)
        {
            // Any button except the right one, middle included, runs the tray menu model's
            // show-main-window command instead of opening the menu.
            if (e.Button != Forms.MouseButtons.Right)
            {
                ((TrayMenuModel)TrayMenu.DataContext).ShowMainWindowCommand.Execute(null);
                return;
            }

            // 마우스 위치 위에 트레이 메뉴 표시
            TrayMenu.Show();
            TrayMenu.Left = Forms.Control.MousePosition.X;
            // Positioned after Show, once the window is laid out and ActualHeight is set;
            // subtracting it puts the menu's bottom edge at the cursor, e.g. a 120-high menu
            // clicked at Y=1000 gets Top=880.
            TrayMenu.Top = Forms.Control.MousePosition.Y - TrayMenu.ActualHeight;
            TrayMenu.Activate();
        }
    }
}
