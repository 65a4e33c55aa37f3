/*
 * Loading overlay control whose IsOpen dependency property drives both its visibility and a
 * spinning storyboard taken from its resources.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace IPBOX.App.Views.MessageBox
{
    public partial class Loading : UserControl
    {
        /// <summary>
        /// The default is false, and the callback runs only when the value changes, so the control
        /// keeps its XAML visibility until IsOpen is first set differently.
        /// </summary>
        public static readonly DependencyProperty IsOpenProperty =
        DependencyProperty.Register(
            nameof(IsOpen), typeof(bool), typeof(Loading),
                new PropertyMetadata(false, OnIsOpenChanged));

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        Storyboard _spin;

        public Loading()
        {
            InitializeComponent();
            // FindResource throws if the key is missing, so the control's resources must define
            // SpinStoryboard.
            _spin = (Storyboard)FindResource("SpinStoryboard");
        }

        static void OnIsOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var self = (Loading)d;
            bool show = (bool)e.NewValue;

            self.Visibility = show ? Visibility.Visible : Visibility.Collapsed;

            if (show)
                self._spin?.Begin(self, true);
            else
                self._spin?.Stop(self);
        }
    }
}
