using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Telsavex.Core.API;
using Telsavex.Core.API.ApiModels;
using Telsavex.Core.Utils;

namespace IPBOX.App.ViewModels
{
    public class NoticeItemModel
    {
        public int? No { get; set; }
        public string Title { get; set; } = string.Empty;
        public string? RegDate { get; set; }
    }

    public class NoticeViewModel : ObservableObject, IDisposable
    {
        private readonly NoticeClient _noticeClient = new NoticeClient();
        private int _page;
        private int _pageSize;
        private int _totalCount;

        public ObservableCollection<NoticeItemModel> Notices { get; } = new ObservableCollection<NoticeItemModel>();

        private bool _isLoading;
        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }

        private bool _isMoreLoading;
        public bool IsMoreLoading
        {
            get => _isMoreLoading;
            set => SetProperty(ref _isMoreLoading, value);
        }

        /// <summary>
        /// 첫 페이지를 불러옵니다.
        /// </summary>
        public async Task LoadNotices(int page, int pageSize)
        {
            IsLoading = true;
            try
            {
                var response = await _noticeClient.FetchNotices(page, pageSize);
                Notices.Clear();
                AddPage(response, page, pageSize);
            }
            catch (Exception ex)
            {
                LogManager.Instance.Log("Error loading notices: " + ex.Message);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// 스크롤이 끝에 닿으면 다음 페이지를 불러옵니다. 전체를 다 받았으면 하지 않습니다.
        /// </summary>
        public async Task LoadNoticesMore()
        {
            if (_pageSize == 0 || Notices.Count >= _totalCount)
                return;

            IsMoreLoading = true;
            try
            {
                AddPage(await _noticeClient.FetchNotices(_page + 1, _pageSize), _page + 1, _pageSize);
            }
            catch (Exception ex)
            {
                LogManager.Instance.Log("Error loading more notices: " + ex.Message);
            }
            finally
            {
                IsMoreLoading = false;
            }
        }

        private void AddPage(ListRoot<NoticeItem> response, int page, int pageSize)
        {
            _page = page;
            _pageSize = pageSize;
            _totalCount = response.TotalCount;
            foreach (var notice in response.Data ?? new())
                Notices.Add(new NoticeItemModel { No = notice.No, Title = notice.Title, RegDate = notice.RegDate.ToFormat("yyyy-MM-dd") });
        }

        public void Dispose()
        {
            _noticeClient.Dispose();
        }
    }
}
