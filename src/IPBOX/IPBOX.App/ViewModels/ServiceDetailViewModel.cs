/*
 * Shows one service's details and connects or disconnects the shared VPN connection for it.
 * LoadService fills Service from the API. Connect needs Service loaded and the user's
 * confirmation, then wraps the VPN call in a connecting box and shows an alert if the call fails.
 * IsConnected follows the VPN singleton only between SubscribeEvents and UnSubscribeEvents. These
 * calls must be paired, because a handler left on the singleton's event keeps this object
 * reachable.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using IPBOX.App.Constants;
using IPBOX.App.Navigation;
using IPBOX.App.Services.Interface;
using IPBOX.App.Views;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telsavex.Core.API;
using Telsavex.Core.API.ApiModels;
using Telsavex.Core.Services;
using Telsavex.Core.Utils;

namespace IPBOX.App.ViewModels
{
    public class ServiceDetailViewModel : ObservableObject, IDisposable
    {
        private readonly string _subId;
        private readonly IDialogService _dialogService;
        private readonly ServiceClient _serviceClient = new ServiceClient();

        private ServiceDetail? _service;
        public ServiceDetail? Service
        {
            get => _service;
            set => SetProperty(ref _service, value);
        }

        private bool _isConnected;
        public bool IsConnected
        {
            get => _isConnected;
            set => SetProperty(ref _isConnected, value);
        }

        public ICommand ConnectCommand { get; }
        public ICommand DisconnectCommand { get; }
        public ICommand BackCommand { get; }

        public ServiceDetailViewModel(string subId, IDialogService dialogService)
        {
            _subId = subId;
            _dialogService = dialogService;

            ConnectCommand = new RelayCommand(async _ => await Connect());
            DisconnectCommand = new RelayCommand(async _ => await Disconnect());
            BackCommand = new RelayCommand(async _ => await OnBackAsync());
        }

        /// <summary>
        /// VPN 연결 상태 변경 구독
        /// </summary>
        public void SubscribeEvents()
        {
            VpnConnection.Instance.ConnectionChanged += OnConnectionChanged;
            // Reads the current state right after subscribing, so a page opened while a connection
            // is already up shows it at once instead of waiting for the next change.
            IsConnected = VpnConnection.Instance.IsConnected;
        }

        public void UnSubscribeEvents()
        {
            VpnConnection.Instance.ConnectionChanged -= OnConnectionChanged;
        }

        private void OnConnectionChanged(object? sender, bool isConnected)
        {
            IsConnected = isConnected;
        }

        /// <summary>
        /// 서비스 정보를 서버에서 가져오는 함수.
        /// </summary>
        public async Task LoadService()
        {
            try
            {
                // On failure Service keeps its previous value; while it is null, Connect does
                // nothing.
                Service = (await _serviceClient.FetchServiceDetail(_subId)).Data;
            }
            catch (Exception ex)
            {
                LogManager.Instance.Log("Error loading service: " + ex.Message);
            }
        }

        private async Task Connect()
        {
            // Returns silently when the details have not loaded or the user cancels; the confirm
            // box gets the service id as well as the title and message.
            if (Service == null || !_dialogService.ShowConfirm(_subId, AppConstants.PopupMessages.ConnectConfirm))
                return;

            // 연결 중 창의 취소는 DisconnectAsync로 연결 시도를 멈춤
            _dialogService.ShowConnecting();
            // When ConnectAsync returns, Close_Box runs whatever the result. The alert is modal
            // and opens only after the connecting box is gone.
            bool isSuccess = await VpnConnection.Instance.ConnectAsync(Service.ServerAddress, Service.VpnId, Service.VpnPassword);
            _dialogService.Close_Box();

            if (!isSuccess)
                _dialogService.ShowAlert(AppConstants.PopupMessages.ConnectFailed);
        }

        private async Task Disconnect()
        {
            _dialogService.ShowDisConnecting();
            // IsConnected is not set here; it changes through the ConnectionChanged handler.
            await VpnConnection.Instance.DisconnectAsync();
            _dialogService.Close_Box();
        }

        private async Task OnBackAsync()
        {
            if (Application.Current.MainWindow is MainWindow main)
            {
                // isBackward makes the page slide in from the left; a new list page is created
                // rather than a previous one restored, and nothing happens when the main window is
                // not a MainWindow.
                await main.NavigateToPage(PageFactory.CreateServiceEntry(), isBackward: true);
            }
        }

        public void Dispose()
        {
            _serviceClient.Dispose();
        }
    }
}
