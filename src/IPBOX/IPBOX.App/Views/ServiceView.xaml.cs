/*
 * Paged service list that loads its first page when shown, requests more when scrolled to the
 * bottom, and opens a detail page for a chosen service. The view creates and binds its own view
 * model, then releases it and its event handlers on unload.
 */
using Telsavex.Core.Services;
using IPBOX.App.Services;
using IPBOX.App.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IPBOX.App.Views
{
    public partial class ServiceView : UserControl
    {
        private readonly ServiceViewModel _serviceViewModel;
        private ServiceDetailView? _serviceDetailView;

        public ServiceView()
        {
            InitializeComponent();

            _serviceViewModel = new ServiceViewModel();
            DataContext = _serviceViewModel;

            Loaded += ServiceView_Loaded;
            Unloaded += ServiceView_Unloaded;
        }

        private async void ServiceView_Loaded(object sender, RoutedEventArgs e)
        {
            await _serviceViewModel.LoadServices(page: 1, pageSize: 20);
        }

        private void ServiceView_Unloaded(object sender, RoutedEventArgs e)
        {
            Loaded -= ServiceView_Loaded;
            Unloaded -= ServiceView_Unloaded;

            _serviceDetailView = null;

            (_serviceViewModel as IDisposable)?.Dispose();
            // Clearing the DataContext after the dispose detaches the bindings from the released
            // view model.
            DataContext = null;
        }

        private async void OnServiceClick(object sender, MouseButtonEventArgs e)
        {
            if (App.Current.MainWindow is MainWindow mainWindow &&
                sender is FrameworkElement fe &&
                fe.DataContext is ServiceItemModel serviceItem &&
                serviceItem != null)
            {
                // Items not marked as used return here before the event is marked handled, so the
                // click keeps routing and no detail page opens.
                if (!serviceItem.IsUsed)
                    return;

                _serviceDetailView = new ServiceDetailView(serviceItem.SubId);

                await mainWindow.NavigateToPage(_serviceDetailView, false);
            }

            e.Handled = true;
        }

        private async void ScrollService_Change(object sender, ScrollChangedEventArgs e)
        {
            // Only scrolls with no extent or viewport change count. With an offset of 300 out of a
            // scrollable 300, the ratio is 1.0 and the next page is requested unless one is
            // already loading.
            if (e.ExtentHeightChange != 0 || e.ViewportHeightChange != 0) return;
            if (sender is not ScrollViewer scroll) return;
            if (scroll.ScrollableHeight == 0) return;

            if (scroll.VerticalOffset / scroll.ScrollableHeight >= 1.0 && !_serviceViewModel.IsMoreLoading)
            {
                await _serviceViewModel.LoadServicesMore();
            }
        }
    }
}
