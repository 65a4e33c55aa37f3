/*
 * Settings panel that creates its own view model with a new dialog service, displays the executing
 * assembly's version, and releases the view model when unloaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace IPBOX.App.Views
{
    public partial class SettingView : UserControl
    {
        private readonly ViewModels.SettingViewModel _vm;
        public SettingView()
        {
            InitializeComponent();

            _vm = new(new Services.DialogService());
            DataContext = _vm;

            ApplicationVersion.Content = "ver. " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

            Unloaded += SettingView_Unloaded;
        }

        private void SettingView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaching first stops a later unload from disposing the same view model again.
            Unloaded -= SettingView_Unloaded;

            (_vm as IDisposable)?.Dispose();
            DataContext = null;
        }
    }
}
