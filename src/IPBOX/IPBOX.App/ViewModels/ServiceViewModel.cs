/*
 * Lists services page by page through PagedListViewModel, fetching with ServiceClient and copying
 * each API item's id, name and in-use flag into a display model. Services exposes the base Items
 * collection for binding. The two Load methods are the public entry points to the base class's
 * first-page and next-page loads.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Telsavex.Core.API;
using Telsavex.Core.API.ApiModels;

namespace IPBOX.App.ViewModels
{
    public class ServiceItemModel
    {
        public string SubId { get; set; } = string.Empty;
        public string ServiceName { get; set; } = string.Empty;
        public bool IsUsed { get; set; }
    }

    public class ServiceViewModel : PagedListViewModel<ServiceItem, ServiceItemModel>, IDisposable
    {
        private readonly ServiceClient _serviceClient = new ServiceClient();

        public ObservableCollection<ServiceItemModel> Services => Items;

        public Task LoadServices(int page, int pageSize) => LoadFirstPage(page, pageSize);

        public Task LoadServicesMore() => LoadNextPage();

        protected override Task<ListRoot<ServiceItem>> Fetch(int page, int pageSize) => _serviceClient.FetchServices(page, pageSize);

        protected override ServiceItemModel ToItem(ServiceItem service) =>
            new ServiceItemModel { SubId = service.SubId, ServiceName = service.ServiceName, IsUsed = service.IsUsed };

        public void Dispose()
        {
            _serviceClient.Dispose();
        }
    }
}
