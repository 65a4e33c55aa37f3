/*
 * Shows a progress box, kept out of the taskbar, while the VPN connects. Once loaded it centres
 * itself over its owner window and starts an endless spinner rotation. Its cancel button asks the
 * VPN connection to disconnect on a background task, and callers close it through Close_Box.
 */
using Telsavex.Core.Services;
using Telsavex.Core.Utils;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace IPBOX.App.Views.MessageBox
{
    public partial class ConnectingBox : Window
    {
        public ConnectingBox(Window? owner = null)
        {
            InitializeComponent();

            ShowInTaskbar = false;
            Owner = owner;

            // 레이아웃이 완료된 후 크기 계산
            Loaded += (_, __) =>
            {
                UpdatePosition();
                StartSpinnerAnimation();
            }; 
        }
        private void UpdatePosition()
        {
            // Without an owner the box keeps the position WPF gives it.
            if (Owner is not Window owner)
                return;

            // 현재 Window 크기 강제 계산
            UpdateLayout();

            // 부모 창 중앙에 위치
            Left = owner.Left + (owner.ActualWidth - ActualWidth) / 2;
            // Left above and Top here add half the size difference to the owner's position; e.g.
            // owner Top 100, height 600 and box height 200 give 100 + (600 - 200) / 2 = 300.
            Top = owner.Top + (owner.ActualHeight - ActualHeight) / 2;
        }
        private async void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // The disconnect runs on a thread-pool task so the dialog's UI thread stays free while
            // it completes; the box itself is not closed here.
            await Task.Run(async () =>
            {
                await VpnConnection.Instance.DisconnectAsync();
            });
        }
        public void Close_Box()
        {
            Close();
        }
        private void StartSpinnerAnimation()
        {
            try
            {
                // Going from 360 to 0 over two seconds turns the spinner one full
                // counter-clockwise turn every two seconds, repeated forever.
                var animation = new System.Windows.Media.Animation.DoubleAnimation
                {
                    From = 360,
                    To = 0,
                    Duration = new System.Windows.Duration(TimeSpan.FromSeconds(2.0)),
                    RepeatBehavior = System.Windows.Media.Animation.RepeatBehavior.Forever
                };
                spinnerRotate.BeginAnimation(System.Windows.Media.RotateTransform.AngleProperty, animation);
            }
            catch (Exception ex)
            {
                // Animation errors are only logged, so the box still opens with a still spinner.
                LogManager.Instance.Log(ex.Message);
            }
        }
    }
}
