/*
 * Collects an e-mail and password, checks that both are filled in, and signs in through the online
 * service with the stored device and push identifiers. On success it closes the modal login page,
 * runs the optional callback and broadcasts a "LoggedIn" message.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Evvatra.Infrastructure;
using Evvatra.Interfaces;

namespace Evvatra.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        string userName;
        string password;

        readonly IOnlineLprService service;
        readonly IDialogManagerService dialogMessage;
        readonly INavigation navigation;
        readonly ISettings settings;

        public LoginViewModel(IOnlineLprService service, IDialogManagerService dialogMessage, INavigation navigation, ISettings settings)
        {
            this.service = service;
            this.dialogMessage = dialogMessage;
            this.navigation = navigation;
            this.settings = settings;
        }

        public Action OnLoginSucceeded { get; set; }
        Command loginCommand;
        public Command LoginCommand
        {
            get
            {
                return loginCommand ??
                        (loginCommand = new Command(async () =>
                {
                    // Validation shows its own warning, so the command just stops when Validate
                    // returns false.
                    if (!await Validate())
                        return;

                    IsInitializing = true;
                    bool succeeded = false;

                    try
                    {

                        // If the service throws, succeeded stays false and the page stays open for
                        // another attempt.
                        succeeded = await service.Login(UserName, Password, settings.DeviceId, settings.PushId);

                    }
                    catch (Exception)
                    {
                        // The alert task is discarded rather than awaited, so the finally block
                        // clears IsInitializing without waiting for the dialog.
                        _ = dialogMessage.DisplayAlertAsync("Error", "The login failed. Try again later.", false);
                    }
                    finally
                    {
                        IsInitializing = false;
                    }

                    if (succeeded)
                    {
                        // The modal page is closed before the callback and the "LoggedIn" message
                        // run, so listeners act after the login page is gone.
                        await navigation.PopModalAsync();
                        OnLoginSucceeded?.Invoke();
                        MessagingCenter.Send(this, "LoggedIn");
                    }
                }));
            }
        }

        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
                OnPropertyChanged("UserName");
            }
        }

        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
                OnPropertyChanged("Password");
            }
        }

        async Task<bool> Validate()
        {
            if (string.IsNullOrEmpty(UserName))
            {
                await dialogMessage.DisplayAlertAsync("Warning", "E-mail is mandatory.", false);
                return false;
            }

            // Checks the backing field, which always equals Password because the setter writes
            // only that field.
            if (string.IsNullOrEmpty(password))
            {
                await dialogMessage.DisplayAlertAsync("Warning", "Password is mandatory.", false);
                return false;
            }

            return true;
        }

        void Clear()
        {
            UserName = null;
            Password = null;
        }
    }
}
