/*
 * Code-behind for a two-button confirm window that shows an id, a title and a message, centres
 * itself over its owner and exposes the user's choice through Result.
 */
using System.Windows;

namespace IPBOX.App.Views.MessageBox
{
    public partial class ConfirmBoxType1 : Window
    {
        /// <summary>
        /// Callers read this after the window closes, and closing by any route other than the
        /// confirm button leaves it false.
        /// </summary>
        public bool Result { get; private set; } = false; // 기본 false

        public ConfirmBoxType1(string id, string[] contents, Window? owner = null) 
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

            // As with the alert, contents must hold a title at index 0 and a message at index 1.
            subId.Text = id;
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
            // Centring happens only when an owner was set; otherwise the window keeps its default
            // position.
            Top = owner.Top + (owner.ActualHeight - this.ActualHeight) / 2;
        }
        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            Result = true;
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Result = false;
            Close();
        }

    }
}
