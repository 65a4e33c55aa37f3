/*
 * Shows one notice. The constructor creates a NoticeDetailViewModel for the given ID and binds it,
 * and Loaded gives the RichTextBox to the view model and awaits LoadNotice. Unloaded detaches both
 * handlers, replaces the document, disposes the view model if it implements IDisposable and drops
 * the binding.
 */
using IPBOX.App.ViewModels;

using System;
using System.Windows;
using System.Windows.Controls;

namespace IPBOX.App.Views
{
    public partial class NoticeDetailView:UserControl
    {
        private NoticeDetailViewModel _vm;

        public NoticeDetailView(int noticeId)
        {
            InitializeComponent();
            
            _vm = new NoticeDetailViewModel(noticeId);
             
            this.DataContext = _vm;

            this.Loaded += NoticeDetailView_Loaded;
            this.Unloaded += NoticeDetailView_Unloaded;
        }

        private async void NoticeDetailView_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The view model needs the control before loading, so this assignment must come
                // before LoadNotice. Load errors are logged because an exception escaping this
                // async void handler would not reach any caller.
                _vm.RichTextBox = RichText;

                await _vm.LoadNotice();
            }
            catch (Exception ex)
            {
                Telsavex.Core.Utils.LogManager.Instance.Log("NoticeDetailView_Loaded error: " + ex.Message);
            }
        }

        private void NoticeDetailView_Unloaded(object sender,RoutedEventArgs e)
        {
            this.Unloaded-=NoticeDetailView_Unloaded;
            // 메모리 누수 방지: 이벤트 핸들러 해제
            this.Loaded -= NoticeDetailView_Loaded;

            // 문서 참조 해제
            RichText.Document = new System.Windows.Documents.FlowDocument();

            // 뷰모델이 IDisposable이면 해제 호출
            (_vm as IDisposable)?.Dispose();

            // 바인딩 해제
            this.DataContext = null;
            _vm=null;
        }
    }
}
