/*
 * Loads notices page by page through PagedListViewModel, using NoticeClient as the fetcher. Each
 * API item becomes a display model whose date is reformatted as yyyy-MM-dd. Notices exposes the
 * base Items collection for binding.
 */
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

    public class NoticeViewModel : PagedListViewModel<NoticeItem, NoticeItemModel>, IDisposable
    {
        private readonly NoticeClient _noticeClient = new NoticeClient();

        public ObservableCollection<NoticeItemModel> Notices => Items;

        public Task LoadNotices(int page, int pageSize) => LoadFirstPage(page, pageSize);

        public Task LoadNoticesMore() => LoadNextPage();

        protected override Task<ListRoot<NoticeItem>> Fetch(int page, int pageSize) => _noticeClient.FetchNotices(page, pageSize);

        /// <summary>
        /// ToFormat returns the raw text when it does not parse as a date, so a parseable timestamp
        /// is cut to year-month-day, an unparseable one passes through unchanged, and null stays
        /// null.
        /// </summary>
        protected override NoticeItemModel ToItem(NoticeItem notice) =>
            new NoticeItemModel { No = notice.No, Title = notice.Title, RegDate = notice.RegDate.ToFormat("yyyy-MM-dd") };

        public void Dispose()
        {
            // Disposes the HttpClient owned by the notice client; any load after this fails inside
            // the base class and is only logged.
            _noticeClient.Dispose();
        }
    }
}
