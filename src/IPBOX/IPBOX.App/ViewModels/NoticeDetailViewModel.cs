/*
 * Loads one notice's detail through a NoticeClient and exposes it for binding, reformatting its
 * registration date before publishing it. After the data arrives, LoadNotice rebuilds the attached
 * RichTextBox's document from the notice's HTML content, so the view has to set RichTextBox before
 * a load for the body to render. The refresh command reruns the load, the back command returns the
 * main window to the notice list, and Dispose drops the view and client references once.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Telsavex.Core.API;
using Telsavex.Core.API.ApiModels;
using Telsavex.Core.Utils;
using IPBOX.App.Views;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IPBOX.App.ViewModels
{
    public class NoticeDetailViewModel : ObservableObject, IDisposable
    {
        /// <summary>
        /// Set on the first Dispose call so any later call returns at once.
        /// </summary>
        private bool _disposed;

        private NoticeClient? _noticeClient;
        int _noticeId;

        NoticeDetail? _notice;
        public NoticeDetail? Notice
        {
            get => _notice;
            set => SetProperty(ref _notice, value);
        }
        // UI
        public ICommand RefreshCommand { get; }
        public ICommand BackCommand { get; }
        RichTextBox? _richTextBox;
        public RichTextBox? RichTextBox
        {
            get => _richTextBox;
            set => SetProperty(ref _richTextBox, value);
        }
        public NoticeDetailViewModel(int noticeId)
        {
            _noticeClient = new NoticeClient();
            _noticeId = noticeId;

            // 새로고침 / BackView 커맨드 초기화
            RefreshCommand = new RelayCommand(
                execute: async _ => await LoadNotice()
            );

            BackCommand = new RelayCommand(
                execute: async _ => await OnBackAsync()
            );
        }
        /// <summary>
        /// 공지사항 정보를 서버에서 가져오는 함수.
        /// </summary>
        public async Task LoadNotice()
        {
            try
            {
                // Fetches the notice for the id given to the constructor; any exception here or
                // below is caught and logged, so a failed load leaves Notice as it was.
                NoticeDetailRoot responseNoticeDetailRoot = await _noticeClient.FetchNoticeDetail(_noticeId);

                // When Data is null, Notice keeps its previous value.
                if (responseNoticeDetailRoot.Data != null)
                {
                    var notice = responseNoticeDetailRoot.Data;

                    // The date string is rewritten with the pattern "yyyy-MM-dd" before it is
                    // assigned, so the bound view only ever sees the reformatted value.
                    notice.RegDate = notice.RegDate.ToFormat("yyyy-MM-dd");

                    Notice = notice;
                }

                if (RichTextBox is not null)
                {
                    // Waits 10 ms, then passes the box's font size and ActualWidth to the HTML
                    // parser along with the app-wide FontFamily resource.
                    await Task.Delay(10);

                    RichTextBox.Document = HtmlToFlowDocument.ParseHtml(
                        Notice.Content, 
                        (System.Windows.Media.FontFamily)Application.Current.Resources["FontFamily"],
                        RichTextBox.FontSize,
                        RichTextBox.ActualWidth);

                    // Removes the FlowDocument's default page padding so the text sits flush with
                    // the box edges.
                    RichTextBox.Document.PagePadding = new Thickness(0);
                }
            }
            catch (Exception ex)
            {
                LogManager.Instance.Log("Error loading services: " + ex.Message);
            }
        }
        private async Task OnBackAsync()
        {
            // Navigates only when the main window is a MainWindow; otherwise the back command does
            // nothing.
            if (Application.Current.MainWindow is MainWindow main)
            {
                await main.NavigateToPage(new NoticeView());
            }
        }
        public void Dispose()
        {
            if (_disposed)
                return;

            _disposed = true;
            _richTextBox = null;
            // Notice is cleared through its property and so raises a change notification, while
            // _richTextBox is cleared directly without one.
            Notice = null;

            (_noticeClient as IDisposable)?.Dispose();
            _noticeClient = null;
        }
    }
}
