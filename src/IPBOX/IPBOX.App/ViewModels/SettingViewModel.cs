/*
 * Binds the remember-id and auto-login switches to the stored settings. The constructor copies the
 * saved flags straight into the fields, bypassing the setters, so loading does not write the
 * settings back. Each setter saves only when SetProperty reports a real change.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using IPBOX.App.Services.Interface;
using Telsavex.Core.Security;

namespace IPBOX.App.ViewModels
{
    public class SettingViewModel : ObservableObject
    {
        private readonly IDialogService _dialogService;

        public SettingViewModel(IDialogService dialogService)
        {
            _dialogService = dialogService;

            var saved = SecureSettings.Load();
            _isRememberId = saved.IsRememberId;
            _isAutoLogin = saved.IsAutoLogin;
        }

        private bool _isRememberId;
        public bool IsRememberId
        {
            get => _isRememberId;
            set
            {
                if (SetProperty(ref _isRememberId, value))
                    SecureSettings.Update(s =>
                    {
                        s.IsRememberId = value;
                        // Turning the option on stores the currently logged-in id; turning it off
                        // clears the stored id.
                        s.UserId = value ? App.State.CurrentUserId : string.Empty;
                    });
            }
        }

        private bool _isAutoLogin;
        public bool IsAutoLogin
        {
            get => _isAutoLogin;
            set
            {
                if (SetProperty(ref _isAutoLogin, value))
                    SecureSettings.Update(s =>
                    {
                        s.IsAutoLogin = value;
                        // Same rule for auto-login, stored under AutoLoginId; if no user is logged
                        // in, CurrentUserId is empty and so is the stored id.
                        s.AutoLoginId = value ? App.State.CurrentUserId : string.Empty;
                    });
            }
        }
    }
}
