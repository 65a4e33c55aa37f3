/*
 * Maps number-key hot keys to the three top-level pages and asks the main window to go to them.
 * The page is built before the main window is checked. The navigation task is discarded rather
 * than awaited, so the method returns before the slide finishes.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using IPBOX.App.Navigation;
using IPBOX.App.Services.Interface;
using IPBOX.App.Views;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IPBOX.App.ViewModels
{
    public class MainViewModel : ObservableObject, IDisposable
    {
        private readonly IDialogService _dialogService;

        public MainViewModel(IDialogService dialogService)
        {
            _dialogService = dialogService;
        }

        /// <summary>
        /// Alt+1/2/3: 서비스, 공지사항, 설정 페이지로 이동 (NavigationPanel 버튼과 같음). 처리했으면 true.
        /// </summary>
        public bool TryHandleHotKey(Key key)
        {
            UserControl? page = key switch
            {
                Key.D1 or Key.NumPad1 => PageFactory.CreateServiceEntry(),
                Key.D2 or Key.NumPad2 => new NoticeView(),
                Key.D3 or Key.NumPad3 => new SettingView(),
                _ => null
            };

            // Returns false for unmapped keys so the caller can pass the key on, and also when the
            // main window is not a MainWindow, e.g. while the login window is still the main
            // window.
            if (page == null || Application.Current.MainWindow is not MainWindow main)
                return false;

            _ = main.NavigateToPage(page);
            return true;
        }

        public void Dispose()
        {
        }
    }
}
