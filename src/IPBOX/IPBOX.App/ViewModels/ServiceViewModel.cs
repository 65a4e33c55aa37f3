using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Telsavex.Core.API;
using Telsavex.Core.API.ApiModels;
using Telsavex.Core.Utils;

namespace IPBOX.App.ViewModels
{
    public class ServiceItemModel
    {
        public string SubId { get; set; } = string.Empty;
        public string ServiceName { get; set; } = string.Empty;
        public bool IsUsed { get; set; }
    }

    public class ServiceViewModel : ObservableObject, IDisposable
    {
        private readonly ServiceClient _serviceClient = new ServiceClient();
        private int _page;
        private int _pageSize;
        private int _totalCount;

        public ObservableCollection<ServiceItemModel> Services { get; } = new ObservableCollection<ServiceItemModel>();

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
        public async Task LoadServices(int page, int pageSize)
        {
            IsLoading = true;
            try
            {
                var response = await _serviceClient.FetchServices(page, pageSize);
                Services.Clear();
                AddPage(response, page, pageSize);
            }
            catch (Exception ex)
            {
                LogManager.Instance.Log("Error loading services: " + ex.Message);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// 스크롤이 끝에 닿으면 다음 페이지를 불러옵니다. 전체를 다 받았으면 하지 않습니다.
        /// </summary>
        public async Task LoadServicesMore()
        {
            if (_pageSize == 0 || Services.Count >= _totalCount)
                return;

            IsMoreLoading = true;
            try
            {
                AddPage(await _serviceClient.FetchServices(_page + 1, _pageSize), _page + 1, _pageSize);
            }
            catch (Exception ex)
            {
                LogManager.Instance.Log("Error loading more services: " + ex.Message);
            }
            finally
            {
                IsMoreLoading = false;
            }
        }

        private void AddPage(ListRoot<ServiceItem> response, int page, int pageSize)
        {
            _page = page;
            _pageSize = pageSize;
            _totalCount = response.TotalCount;
            foreach (var service in response.Data ?? new())
                Services.Add(new ServiceItemModel { SubId = service.SubId, ServiceName = service.ServiceName, IsUsed = service.IsUsed });
        }

        public void Dispose()
        {
            _serviceClient.Dispose();
        }
    }
}
