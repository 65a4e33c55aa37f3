/*
 * Hosts the main application shell. The constructor places the service entry page in the content
 * area, and Loaded creates a MainViewModel with a DialogService and sets it as DataContext. Once
 * the window has a native source, a global input hook forwards Alt+key presses to that view model
 * as hotkeys. NavigateToPage records the page in shared app state and slides it in, ShowDim counts
 * overlay requests, and Unloaded removes the hook and disposes the page's view model and its own.
 */
using IPBOX.App.ViewModels;

using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

using Telsavex.Core.Animations;

namespace IPBOX.App.Views
{
    public partial class MainWindow:Window
    {
        /// <summary>
        /// Created in Loaded rather than in the constructor, so it is null until the window loads;
        /// the hotkey hook reads DataContext instead of this field.
        /// </summary>
        private MainViewModel _viewModel;
        private int           _dimCount=0;

        public MainWindow()
        {
            InitializeComponent();
            ContentArea.Content=Navigation.PageFactory.CreateServiceEntry();
            

            this.Loaded+=MainWindow_Loaded;
            this.Unloaded+=MainWindow_Unloaded;
        }
        private void MainWindow_Loaded(object sender,RoutedEventArgs e)
        {
           
            _viewModel=new MainViewModel(
                dialogService: new Services.DialogService()
            );
            this.DataContext=_viewModel;
        }

        private void MainWindow_Unloaded(object sender,RoutedEventArgs e)
        {
            // The PreProcessInput hook belongs to the process-wide InputManager, so it must be
            // removed here or the input pipeline keeps referencing this window.
            System.Windows.Input.InputManager.Current.PreProcessInput-=OnPreProcessInput;
            // 1) Content 정리
            if(ContentArea.Content is FrameworkElement fe)
            {
                if(fe.DataContext is IDisposable disposable)
                    disposable.Dispose();
            }
            ContentArea.Content=null;

            // 2) 윈도우 자신 정리
            _viewModel?.Dispose();
            _viewModel=null;

            // 3) 이벤트 해제
            this.Loaded-=MainWindow_Loaded;
            this.Unloaded-=MainWindow_Unloaded;
            this.DataContext=null;
        }

        // 윈도우가 원시 입력을 받는 시점에 핸들 확보
        protected override void OnSourceInitialized(EventArgs e)
        {
            // The hook is attached only after base initialization, when the window has its native
            // source.
            base.OnSourceInitialized(e);

            // 전역 입력 파이프라인 계측 (QWERTY/기능키 실호출 + 레이아웃 선택)
            System.Windows.Input.InputManager.Current.PreProcessInput+=OnPreProcessInput;
        }

        /// <summary>
        /// Runs for every input in the application before routing, so each guard exits as early as
        /// possible. Only a key-down with Alt held, in this active window and with a MainViewModel
        /// as DataContext, reaches TryHandleHotKey.
        /// </summary>
        private void OnPreProcessInput(object sender,PreProcessInputEventArgs e)
        {
            // 1) 키보드 이벤트만
            if(!(e.StagingItem.Input is KeyEventArgs ke))
                return;

            // 2) KeyDown만 (UP/Repeat 잡음 차단)
            if(!ReferenceEquals(ke.RoutedEvent,Keyboard.PreviewKeyDownEvent))
                return;

            // 3) Alt 조합만
            if((Keyboard.Modifiers&ModifierKeys.Alt)!=ModifierKeys.Alt)
                return;

            // 4) 이 창이 활성화 상태일 때만
            if(!IsActive)
                return;

            // 5) 가드 (DataContext 교체 이슈 방지)
            if(!(DataContext is MainViewModel vm))
                return;

            // 6) 레이아웃 무시하는 키 코드 사용
            //    - 숫자/문자/기능키 모두 SystemKey 우선
            //    - Key.System일 때만 ke.SystemKey로 치환 (보조키만 눌렸을 때 null 키 방지)
            var key=ke.Key==Key.System?ke.SystemKey:ke.Key;

            // 7) 시도 → 처리되면 라우팅 차단
            if(vm.TryHandleHotKey(key))
                ke.Handled=true;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
        }

        /// <summary>
        /// The page is stored in App.State before the slide starts, so the state already names the
        /// target page while the transition is still running.
        /// </summary>
        public async Task NavigateToPage(UserControl page,bool isBackward=false)
        {
            App.State.CurrentPage=page;
            await PageTransitionHelper.SlideTransitionAsync(ContentArea,App.State.CurrentPage,isBackward);
        }

        /// <summary>
        /// Uses the same counting as the login window's ShowDim, without the spinner restart: the
        /// layer shows while any show request is unmatched.
        /// </summary>
        public void ShowDim(bool show)
        {
            if(show)
                _dimCount++;
            else
                _dimCount=Math.Max(0,_dimCount-1);
            DimLayer.Visibility=_dimCount>0?Visibility.Visible:Visibility.Collapsed;
        }

        private void FocusOut(object sender,System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Windows.Input.FocusManager.SetFocusedElement(System.Windows.Input.FocusManager.GetFocusScope(this),null);
            System.Windows.Input.Keyboard.ClearFocus();
        }

        private void Window_Closing(object sender,System.ComponentModel.CancelEventArgs e)
        {
            // App.xaml.cs에 Public으로 선언한 _isExit 값이 False(=X버튼으로 종료 시)는 진행하지 않고 숨김 처리
            if(!((App)Application.Current)._isExit)
            {
                // Unless the app has set its exit flag, closing only hides the window and keeps it
                // alive.
                e.Cancel=true;
                this.Hide();
            }
        }
    }
}
