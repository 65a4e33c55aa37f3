/*
 * Runs the login screen. The constructor creates a LoginViewModel, subscribes to its Ui signal and
 * wires the input, button and key handlers, and the Unloaded handler detaches that same set. Once
 * the window has loaded, saved settings are read at idle priority to prefill the ID and check
 * boxes. When auto-login is saved with an ID, the shared app state is marked as logged in and the
 * main window opens without a password. A login click passes the trimmed entries to the view
 * model, whose signals come back through UiHandler on the UI thread to show errors or open the
 * main window; typing clears error marks, and closing only hides the window unless the app is
 * exiting.
 */
using IPBOX.App.ViewModels;

using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;

using DispatcherPriority = System.Windows.Threading.DispatcherPriority;

namespace IPBOX.App.Views
{
    public partial class LoginWindow:Window
    {
        private readonly LoginViewModel _loginViewModel;
        /// <summary>
        /// Counts ShowDim(true) calls not yet matched by ShowDim(false); the dim layer stays
        /// visible while this is above zero, so callers must pair show and hide.
        /// </summary>
        private int                     _dimCount=0;

        public LoginWindow()
        {
            InitializeComponent();
            _loginViewModel=new LoginViewModel();
            // The subscription stays until Unloaded, so signals raised after the window unloads no
            // longer touch these controls.
            _loginViewModel.Ui+=UiHandler;

            UserIdBox.TextChanged+=Input_TextChanged;
            // PasswordChanged shares the TextChanged handler because both only need to clear error
            // state and never read the event data.
            PasswordBox.PasswordChanged+=Input_TextChanged;
            LoginButton.Click+=LoginButton_Click;
            // Enter in either field is turned into a login button click, so keyboard and mouse
            // logins take the same path.
            UserIdBox.KeyDown+=LoginView_KeyDown;
            PasswordBox.KeyDown+=LoginView_KeyDown;

            this.Loaded+=LoginWindow_Loaded;
            this.Unloaded+=LoginWindow_Unloaded;
            // Starting the spinner here means it is already rotating when the dim layer first
            // appears.
            StartSpinnerAnimation();
            
        }

        private void LoginWindow_Loaded(object sender,RoutedEventArgs e)
        {
            // Queuing at ApplicationIdle lets the window finish rendering before settings are read
            // and a possible auto-login opens the main window.
            this.Dispatcher.BeginInvoke(new Action(LoadSettings),DispatcherPriority.ApplicationIdle);
           
        }

        /// <summary>
        /// Detaches every handler the constructor attached, so neither the view model nor the
        /// controls keep calling into this window, then disposes the view model if it implements
        /// IDisposable.
        /// </summary>
        private void LoginWindow_Unloaded(object sender,RoutedEventArgs e)
        {
            _loginViewModel.Ui-=UiHandler;
            UserIdBox.TextChanged-=Input_TextChanged;
            PasswordBox.PasswordChanged-=Input_TextChanged;
            LoginButton.Click-=LoginButton_Click;
            UserIdBox.KeyDown-=LoginView_KeyDown;
            PasswordBox.KeyDown-=LoginView_KeyDown;
            this.Loaded-=LoginWindow_Loaded;
            this.Unloaded-=LoginWindow_Unloaded;
            
            // 필요하면 ViewModel도 정리
            (_loginViewModel as IDisposable)?.Dispose();
            this.DataContext=null;
        }

        /// <summary>
        /// Prefills the form from saved settings and shows the assembly version. Only the
        /// auto-login block is guarded: a failure there is logged and leaves the form shown, while
        /// exceptions from the Load call or the version text above it are not caught here.
        /// </summary>
        private void LoadSettings()
        {
            var savedData =Telsavex.Core.Security.SecureSettings.Load();
            UserIdBox.Text=savedData.UserId;
            RememberIdCheck.IsChecked=savedData.IsRememberId;
            AutoLoginCheck.IsChecked=savedData.IsAutoLogin;
            ApplicationVersion.Content="ver. "+Assembly.GetExecutingAssembly().GetName().Version.ToString();

            try
            {
                // IsAutoLogin alone is not enough; a blank or whitespace AutoLoginId skips
                // auto-login and keeps the user on the form.
                if(savedData.IsAutoLogin&&!string.IsNullOrWhiteSpace(savedData.AutoLoginId))
                {
                    AutoLoginCheck.IsChecked=savedData.IsAutoLogin;
                    App.State.IsLogin=true;
                    App.State.CurrentUserId=savedData.AutoLoginId;
                    Navigation.PageFactory.CreateMainWindow();
                }
                this.Focus(); // 창 활성화, 배경 클릭으로 포커스 해제
            }
            catch(Exception ex)
            {
                Telsavex.Core.Utils.LogManager.Instance.Log("AutoLogin Failed "+ex.Message);
                return;
            }
        }

        /// <summary>
        /// Marshals each signal onto the UI thread with a blocking Invoke and maps the event kind
        /// to navigation or an error display; any event kind not listed is ignored.
        /// </summary>
        private void UiHandler(object sender,Telsavex.Core.UiActions.UiSignal<Telsavex.Core.UiActions.LoginEvents,object> s)
        {
            this.Dispatcher.Invoke(()=>
            {
                switch(s.Event)
                {
                    case Telsavex.Core.UiActions.LoginEvents.LoginSucced:
                        // Navigation runs only while the application's main window is still a
                        // LoginWindow.
                        if(Application.Current.MainWindow is LoginWindow)
                            Navigation.PageFactory.CreateMainWindow();
                        break;

                    case Telsavex.Core.UiActions.LoginEvents.IdEmpty:
                    case Telsavex.Core.UiActions.LoginEvents.PasswordEmpty:
                        // Both empty-field signals share one branch that tags each empty field as
                        // Error. The ID check runs second, so when both fields are empty, focus
                        // ends on the ID box.
                        if(PasswordBox.Password.Length==0)
                        {
                            PasswordBorder.Tag="Error";
                            PasswordBox.Focus();
                        }

                        if(UserIdBox.Text.Length==0)
                        {
                            UserIdBorder.Tag="Error";
                            UserIdBox.Focus();
                        }
                        ErrorMessageBlock.Text="아이디/비밀번호가 일치하지 않습니다.";
                        ErrorPanel.Visibility=Visibility.Visible;
                        break;
                    case Telsavex.Core.UiActions.LoginEvents.Unauthorized:
                        // On rejected credentials only the password is cleared and focused; the ID
                        // is kept for the retry.
                        PasswordBox.Password=string.Empty;
                        PasswordBox.Focus();
                        ErrorMessageBlock.Text="아이디/비밀번호가 일치하지 않습니다.";
                        ErrorPanel.Visibility=Visibility.Visible;
                        break;
                    case Telsavex.Core.UiActions.LoginEvents.Exception:
                        ErrorMessageBlock.Text="서버와의 통신이 원활하지 않습니다.";
                        ErrorPanel.Visibility=Visibility.Visible;
                        break;
                }
            });

        }

        /// <summary>
        /// Any edit removes both Error tags and hides the panel, so the message disappears as soon
        /// as the user starts correcting. ClearValue drops the local Tag value rather than setting
        /// a new one.
        /// </summary>
        private void Input_TextChanged(object sender,RoutedEventArgs e)
        {
            if(Equals(UserIdBorder.Tag,"Error"))
            {
                UserIdBorder.ClearValue(FrameworkElement.TagProperty);
            }

            if(Equals(PasswordBorder.Tag,"Error"))
            {
                PasswordBorder.ClearValue(FrameworkElement.TagProperty);
            }

            if(!string.IsNullOrWhiteSpace(ErrorMessageBlock.Text))
            {
                ErrorMessageBlock.Text=string.Empty;
                ErrorPanel.Visibility=Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Both entries are trimmed before sending, so leading or trailing spaces in the password
        /// are not sent. A check box that is unchecked or indeterminate (null) counts as false.
        /// </summary>
        private async void LoginButton_Click(object sender,RoutedEventArgs e)
        {
            string userId = UserIdBox.Text.Trim();
            string password=PasswordBox.Password.Trim();
            bool   isAutoLogin      = AutoLoginCheck.IsChecked??false;
            bool   isRememberId     = RememberIdCheck.IsChecked??false;
            await _loginViewModel?.Login(userId,password,isRememberId,isAutoLogin);
        }

        private void LoginView_KeyDown(object sender,System.Windows.Input.KeyEventArgs e)
        {
            if(e.Key==System.Windows.Input.Key.Return)
            {
                // Raising ButtonBase.ClickEvent runs LoginButton_Click, and marking the key
                // handled stops Enter from reaching further handlers.
                LoginButton.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                e.Handled=true; // 이벤트 전달 중단
            }
        }

        private void HomePageLink_Click(object sender,RoutedEventArgs e)
        {
            // 브라우저에서 URL 열기
            Process.Start(new ProcessStartInfo("https://homepage.example"));
        }

        private void MiniMizeButton_Click(object sender,RoutedEventArgs e)
        {
            Application.Current.MainWindow.WindowState=WindowState.Minimized;
        }

        private void CloseButton_Click(object sender,RoutedEventArgs e)
        {
            Application.Current.MainWindow?.Hide();
        }

        /// <summary>
        /// Reference-counts dim requests. For example, two show calls followed by one hide leave
        /// the count at 1 and the layer visible; a second hide drops it to 0 and collapses the
        /// layer, and extra hides stay clamped at 0. The spinner is restarted on every call.
        /// </summary>
        public void ShowDim(bool show)
        {
            if(show)
                _dimCount++;
            else
                _dimCount=Math.Max(0,_dimCount-1);
            StartSpinnerAnimation();
            DimLayer.Visibility=_dimCount>0?Visibility.Visible:Visibility.Collapsed;
        }

        private void DragPoint(object sender,System.Windows.Input.MouseButtonEventArgs e)
        {
            if(e.LeftButton==System.Windows.Input.MouseButtonState.Pressed)
            {
                // DragMove is valid only while the left button is down, which the check above
                // ensures.
                Window.GetWindow(this)?.DragMove();
            }
        }

        private void FocusOut(object sender,System.Windows.Input.MouseButtonEventArgs e)
        {
            // Clears logical focus in the window's focus scope and then keyboard focus, so a
            // background click takes focus off the text boxes.
            System.Windows.Input.FocusManager.SetFocusedElement(System.Windows.Input.FocusManager.GetFocusScope(this),null);
            System.Windows.Input.Keyboard.ClearFocus();
        }

        /// <summary>
        /// Turns the spinner from 360 down to 0 degrees every 2 seconds, repeating forever. Calling
        /// it again replaces the running animation on AngleProperty, and errors are only logged.
        /// </summary>
        private void StartSpinnerAnimation()
        {
            try
            {
                var anim = new System.Windows.Media.Animation.DoubleAnimation
                {
                    From=360,
                    To=0,
                    Duration=new Duration(TimeSpan.FromSeconds(2)),
                    RepeatBehavior=System.Windows.Media.Animation.RepeatBehavior.Forever
                };

                spinnerRotate.BeginAnimation(System.Windows.Media.RotateTransform.AngleProperty,anim);
            }
            catch(Exception ex)
            {

                Telsavex.Core.Utils.LogManager.Instance.Log(ex.Message);
            }
        }

        private void Window_Closing(object sender,System.ComponentModel.CancelEventArgs e)
        {
            // App.xaml.cs에 Public으로 선언한 _isExit 값이 False(=X버튼으로 종료 시)는 진행하지 않고 숨김 처리
            if(!((App)Application.Current)._isExit)
            {
                // Cancelling the close keeps the window object alive so it can be shown again.
                e.Cancel=true;
                this.Hide();
            }
        }
    }
}
