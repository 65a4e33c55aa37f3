/*
 * Shows one service's details. The constructor builds a ServiceDetailViewModel for the sub ID with
 * a new DialogService and binds it, and construction errors are logged, not rethrown. Loaded
 * subscribes the view model's events before fetching server data, and Unloaded reverses this by
 * detaching handlers, unsubscribing, disposing and clearing the binding.
 */
using IPBOX.App.Services;
using IPBOX.App.ViewModels;

using System;
using System.Windows;
using System.Windows.Controls;

namespace IPBOX.App.Views
{
    public partial class ServiceDetailView:UserControl
    {
        private ServiceDetailViewModel _vm;

        public ServiceDetailView(string subId)
        {
            try
            {
                InitializeComponent();

                _vm =new ServiceDetailViewModel(subId,new DialogService());
             
                this.DataContext=_vm;
                
                this.Loaded +=ServiceDetailView_Loaded;
                this.Unloaded +=ServiceDetailView_Unloaded;
             }
            catch(Exception ex)
            {
                Telsavex.Core.Utils.LogManager.Instance.Log("Exception:::: "+ex.Message);
             }
           
            
           
        }
        /// <summary>
        /// Subscribing before LoadService means messages raised during the load are already
        /// handled; exceptions from this async void handler are not caught here.
        /// </summary>
        private async void ServiceDetailView_Loaded(object sender, RoutedEventArgs e)
        {
            //메세지 구독
            _vm.SubscribeEvents();

            //서버 데이터 조회
            await _vm.LoadService();
        
        }
        private void ServiceDetailView_Unloaded(object sender, RoutedEventArgs e)
        {
            // 이벤트 구독 해제(가장 흔한 누수 원인!)
            this.Unloaded -= ServiceDetailView_Unloaded;
            this.Loaded -= ServiceDetailView_Loaded;

            _vm?.UnSubscribeEvents();

            (_vm as IDisposable)?.Dispose();

            this.DataContext = null;

            _vm = null;
        }
    }
}
