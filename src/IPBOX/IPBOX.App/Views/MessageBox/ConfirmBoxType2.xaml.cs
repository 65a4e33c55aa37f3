/*
 * Confirmation window that shows a title and a message, centres itself over an optional owner once
 * loaded, and closes after recording in Result whether the confirm or the cancel handler ran.
 */
using System.Windows;

namespace IPBOX.App.Views.MessageBox
{
    public partial class ConfirmBoxType2 : Window
    {
        /// <summary>
        /// Stays false unless Confirm_Click runs, so closing the window any other way reads as a
        /// cancel.
        /// </summary>
        public bool Result { get; private set; } = false;

        public ConfirmBoxType2(string[] contents, Window? owner = null)
        {

            InitializeComponent();

            ShowInTaskbar = false;           
  
            if (owner != null)
            {
                Owner = owner;
            }

            Loaded += (_, __) =>
            {
                UpdatePosition();
            };

            // contents needs at least two entries (index 0 is the title, index 1 the message); a
            // shorter array throws here.
            titleBlock.Text = contents[0];
            messageBlock.Text = contents[1];
        }

        private void UpdatePosition()
        {
            if (Owner == null) return;

            UpdateLayout();

            // Example: owner at Left 100 and 800 wide, dialog 300 wide, gives Left = 100 + (800 −
            // 300) / 2 = 350.
            Left = Owner.Left + (Owner.ActualWidth - ActualWidth) / 2;
            Top = Owner.Top + (Owner.ActualHeight - ActualHeight) / 2;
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
