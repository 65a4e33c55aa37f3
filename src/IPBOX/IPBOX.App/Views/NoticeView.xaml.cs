/*
 * Paged notice list that loads its first page when shown, fetches more when scrolled to the
 * bottom, and opens a detail page for a clicked notice. The view creates its own view model, binds
 * it as the DataContext, and tears both down on unload.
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
    public partial class NoticeView : UserControl
    {
        private readonly NoticeViewModel _noticeViewModel;
        private NoticeDetailView? _noticeDetailView;

        public NoticeView()
        {
            InitializeComponent();

            _noticeViewModel = new NoticeViewModel();
            DataContext = _noticeViewModel;

            Loaded += NoticeView_Loaded;
            Unloaded += NoticeView_Unloaded;
        }

        private async void NoticeView_Loaded(object sender, RoutedEventArgs e)
        {
            await _noticeViewModel.LoadNotices(page: 1, pageSize: 20);
        }

        private void NoticeView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Both handlers are removed here, so once this instance is unloaded it will not load
            // notices again if it is shown later.
            Loaded -= NoticeView_Loaded;
            Unloaded -= NoticeView_Unloaded;

            _noticeDetailView = null;

            (_noticeViewModel as IDisposable)?.Dispose();
            DataContext = null;
        }

        private async void OnNoticeClick(object sender, MouseButtonEventArgs e)
        {
            if (Application.Current.MainWindow is MainWindow mainWindow &&
                sender is FrameworkElement fe &&
                fe.DataContext is NoticeItemModel noticeItem &&
                noticeItem != null && noticeItem.No != null)
            {
                _noticeDetailView = new NoticeDetailView((int)noticeItem.No);
                await mainWindow.NavigateToPage(_noticeDetailView, false);
            }

            e.Handled = true;
        }

        private async void ScrollNotice_Change(object sender, ScrollChangedEventArgs e)
        {
            // Scroll events caused by content or viewport resizing are ignored, so only offset
            // changes can trigger paging. A zero scrollable height means the content fits the
            // view, and that case is skipped too.
            if (e.ExtentHeightChange != 0 || e.ViewportHeightChange != 0) return;
            if (sender is not ScrollViewer scroll) return;
            if (scroll.ScrollableHeight == 0) return;

            // The ratio reaches 1.0 only at the bottom. For example, an offset of 480 out of 480
            // requests more, while 479 does not. No further page is requested while the model
            // reports that one is loading.
            if (scroll.VerticalOffset / scroll.ScrollableHeight >= 1.0 && !_noticeViewModel.IsMoreLoading)
            {
                await _noticeViewModel.LoadNoticesMore();
            }
        }
    }
}
