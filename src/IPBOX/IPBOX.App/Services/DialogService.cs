/*
 * Shows message windows over the main window and dims it while they are open. Confirm and alert
 * boxes are modal: ShowDialog blocks until the box closes, and only then is the result read from
 * the box. The connecting and disconnecting boxes are modeless and kept in fields so Close_Box can
 * close them after the VPN call finishes. Opening either one first closes any tracked box, so at
 * most one is tracked at a time.
 */
using IPBOX.App.Services.Interface;
using IPBOX.App.Views;
using IPBOX.App.Views.MessageBox;
using System.Windows;

namespace IPBOX.App.Services
{
    /// <summary>
    /// 메인 창 위에 메시지 창을 띄웁니다. 열려 있는 동안 메인 창은 어둡게 표시됩니다.
    /// </summary>
    public class DialogService : IDialogService
    {
        private ConnectingBox? _connectingBox;
        private DisConnectingBox? _disConnectingBox;

        /// <summary>
        /// Null when the current main window is not a MainWindow, e.g. while the login window is
        /// the main window; the dim calls are then skipped.
        /// </summary>
        private static MainWindow? Main => Application.Current.MainWindow as MainWindow;

        public bool ShowConfirm(string[] contents)
        {
            var box = new ConfirmBoxType2(contents, Main);
            ShowDialog(box);
            return box.Result;
        }

        public bool ShowConfirm(string id, string[] contents)
        {
            var box = new ConfirmBoxType1(id, contents, Main);
            ShowDialog(box);
            return box.Result;
        }

        public void ShowAlert(string[] contents)
        {
            ShowDialog(new AlertBox(contents, Main));
        }

        public void ShowConnecting()
        {
            Close_Box();
            _connectingBox = Show(new ConnectingBox(Main));
        }

        public void ShowDisConnecting()
        {
            Close_Box();
            _disConnectingBox = Show(new DisConnectingBox(Main));
        }

        public void Close_Box()
        {
            _connectingBox?.Close_Box();
            _disConnectingBox?.Close_Box();
            _connectingBox = null;
            _disConnectingBox = null;
        }

        /// <summary>
        /// The finally block lifts the dim even if the modal box throws while it is open.
        /// </summary>
        private static void ShowDialog(Window box)
        {
            Main?.ShowDim(true);
            try
            {
                box.ShowDialog();
            }
            finally
            {
                Main?.ShowDim(false);
            }
        }

        private static T Show<T>(T box) where T : Window
        {
            var main = Main;
            main?.ShowDim(true);
            // Captures main at open time, so the dim is lifted on that same window when the box
            // closes, even if MainWindow has changed in the meantime.
            box.Closed += (_, _) => main?.ShowDim(false);
            box.Show();
            return box;
        }
    }
}
