/*
 * Code-behind for an alert window that shows a title and a message, centres itself over its owner
 * once loaded and reports true as its DialogResult when confirmed.
 */
using System.Windows;

namespace IPBOX.App.Views.MessageBox
{
    public partial class AlertBox : Window
    {
        public AlertBox(Window? owner = null)
        {
            InitializeComponent();

            ShowInTaskbar = false;

            // 레이아웃이 완료된 후 크기 계산
            Loaded += (_, __) =>
            {
                UpdatePosition();
            };
        }

        public AlertBox(string[] contents, Window? owner = null)
        {
            InitializeComponent();

            ShowInTaskbar = false;

            if (owner != null)
            {
                Owner = owner;
            }

            // 레이아웃이 완료된 후 크기 계산
            Loaded += (_, __) =>
            {
                UpdatePosition();
            };

            // contents needs at least two entries, title at index 0 and message at index 1, or an
            // IndexOutOfRangeException is thrown.
            titleBlock.Text = contents[0];
            messageBlock.Text = contents[1];

        }
        private void UpdatePosition()
        {
            if (Owner is not Window owner)
                return;

            // 현재 Window 크기 강제 계산
            UpdateLayout();

            // 부모 창 중앙에 위치
            Left = owner.Left + (owner.ActualWidth - this.ActualWidth) / 2;
            // Example: an owner at Left 100 and 800 wide with a 400-wide alert gives Left = 100 +
            // (800 - 400) / 2 = 300.
            Top = owner.Top + (owner.ActualHeight - this.ActualHeight) / 2;

        }
        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            // The DialogResult is what ShowDialog returns to the caller when the alert was opened
            // modally.
            DialogResult = true;
            Close();
        }
    }
}
