/*
 * Side navigation that highlights the button for the page currently shown and switches pages
 * through the main window. The selection tags are recomputed on construction and whenever the
 * shared app state reports a CurrentPage change, so the highlight follows navigation started
 * anywhere, not only from these buttons. Each button click asks the main window to navigate to a
 * newly built page, and the home link opens a configured address through the shell.
 */
using IPBOX.App.Navigation;
using IPBOX.App.Services;
using IPBOX.App.Services.Interface;
using IPBOX.App.ViewModels;
using IPBOX.App.Views;
using System.Windows;
using System.Windows.Controls;

namespace IPBOX.App.Views.Fragments
{
    public partial class NavigationPanel : UserControl
    {
        private readonly IDialogService _dialogService;

        public NavigationPanel()
        {
            InitializeComponent();

            _dialogService = new DialogService();

            ApplyCurrentPage();
            // Only CurrentPage changes trigger a refresh; changes to other state properties are
            // ignored.
            App.State.PropertyChanged += (_, e) =>
            {
                if (e.PropertyName == nameof(App.State.CurrentPage))
                    ApplyCurrentPage();
            };
        }

        /// <summary>
        /// NavigationPanel의 Tag를 CurrentPage 타입에 맞게 갱신합니다.
        /// </summary>
        private void ApplyCurrentPage()
        {
            var current = App.State.CurrentPage;

            // A null page counts as the service section, and the service detail page keeps the
            // service button highlighted; each tag ends up as either "Selected" or null.
            SERVICE.Tag = current is (null or ServiceView or ServiceDetailView) ? "Selected" : null;
            NOTICE.Tag = current is NoticeView ? "Selected" : null;
            SETTING.Tag = current is SettingView ? "Selected" : null;
        }

        private async void ServiceButton_Click(object sender, RoutedEventArgs e)
        {
            if (Application.Current.MainWindow is MainWindow mainWindow)
            {
                await mainWindow.NavigateToPage(PageFactory.CreateServiceEntry());
            }
        }

        private async void NoticeButton_Click(object sender, RoutedEventArgs e)
        {
            if (Application.Current.MainWindow is MainWindow mainWindow)
            {
                await mainWindow.NavigateToPage(new NoticeView());
            }
        }

        private async void SettingButton_Click(object sender, RoutedEventArgs e)
        {
            if (Application.Current.MainWindow is MainWindow mainWindow)
            {
                await mainWindow.NavigateToPage(new SettingView());
            }
        }

        private void HomePageLink_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Telsavex.Core.Security.SecureSettings.Options.HomeURL ?? "") { UseShellExecute = true });
        }
    }
}
