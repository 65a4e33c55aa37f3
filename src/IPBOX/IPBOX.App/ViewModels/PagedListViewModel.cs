/*
 * Base for paged lists: derived classes supply Fetch to call the API and ToItem to map each
 * response item, and this class keeps the paging state. LoadFirstPage replaces the list with the
 * requested page. LoadNextPage appends the page after the last loaded one, reusing its page size,
 * until the item count reaches the server's total. Errors are logged, not thrown, and IsLoading or
 * IsMoreLoading is true only while its request is running.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Telsavex.Core.API.ApiModels;
using Telsavex.Core.Utils;

namespace IPBOX.App.ViewModels
{
    /// <summary>
    /// 페이지 단위로 받는 목록 (서비스, 공지사항): 첫 페이지, 스크롤 끝에서 다음 페이지, 전체 개수까지.
    /// </summary>
    public abstract class PagedListViewModel<TResponse, TItem> : ObservableObject
    {
        /// <summary>
        /// Set only by AddPage after a successful fetch; _pageSize stays 0 until then, which
        /// LoadNextPage treats as nothing loaded yet.
        /// </summary>
        private int _page;
        private int _pageSize;
        private int _totalCount;

        protected ObservableCollection<TItem> Items { get; } = new ObservableCollection<TItem>();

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

        protected abstract Task<ListRoot<TResponse>> Fetch(int page, int pageSize);

        protected abstract TItem ToItem(TResponse response);

        protected async Task LoadFirstPage(int page, int pageSize)
        {
            IsLoading = true;
            try
            {
                // Items is cleared only after the fetch succeeds, so a failed reload leaves the
                // old list on screen.
                var response = await Fetch(page, pageSize);
                Items.Clear();
                AddPage(response, page, pageSize);
            }
            catch (Exception ex)
            {
                LogManager.Instance.Log($"Error loading {GetType().Name}: {ex.Message}");
            }
            finally
            {
                IsLoading = false;
            }
        }

        // 전체를 다 받았으면 하지 않음
        protected async Task LoadNextPage()
        {
            // Example: total 25, page size 10; after pages 1 and 2 there are 20 items, so page 3
            // is fetched; with 25 items loaded, later calls return at once.
            if (_pageSize == 0 || Items.Count >= _totalCount)
                return;

            IsMoreLoading = true;
            try
            {
                AddPage(await Fetch(_page + 1, _pageSize), _page + 1, _pageSize);
            }
            catch (Exception ex)
            {
                LogManager.Instance.Log($"Error loading more {GetType().Name}: {ex.Message}");
            }
            finally
            {
                IsMoreLoading = false;
            }
        }

        private void AddPage(ListRoot<TResponse> response, int page, int pageSize)
        {
            _page = page;
            _pageSize = pageSize;
            _totalCount = response.TotalCount;
            // A null Data is treated as an empty page, while TotalCount is still taken from the
            // response.
            foreach (var item in response.Data ?? new())
                Items.Add(ToItem(item));
        }
    }
}
