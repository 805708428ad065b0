/*
 * Backs the advanced settings screen: each property mirrors one ISettings value that the
 * constructor loads once and the setter writes back on every change. Switching a paid feature off
 * applies at once, while switching it on goes through CheckPayment. CheckPayment reads the stored
 * ownership flag and starts a purchase through PaymentService when the feature is not owned. It
 * then sets the field from the outcome and saves. Account names are kept current by
 * UpdateUserInfo, which runs at construction and again on each LoggedIn message until Clear
 * unsubscribes; the back command calls Clear before saving.
 */
using System;
using System.Threading.Tasks;
using Evvatra.Interfaces;
using Xamarin.Forms;
using XLabs.Ioc;
using Evvatra.Infrastructure;
using Evvatra.Controls;
using Evvatra.Views;
using Evvatra.Services;
using Evvatra.Models;

namespace Evvatra.ViewModels
{
    public class AdvancedSettingsViewModel : BaseViewModel
    {
        /// <summary>
        /// Every setter writes into this object, and CheckPayment, Logout, UpdateUserInfo and the
        /// back command call SaveSettings on it.
        /// </summary>
        private readonly ISettings settings;
        /// <summary>
        /// Fields are assigned directly rather than through the setters, so loading raises no
        /// change notifications and starts no purchase check, even for paid features that are
        /// already on.
        /// </summary>
        public AdvancedSettingsViewModel(ISettings settings, IOnlineLprService lprService) {
            this.settings = settings;
            this.whiteListMode = settings.WhiteListMode;
            this.whiteList = settings.WhiteList;
            this.blackListMode = settings.BlackListMode;
            this.blackList = settings.BlackList;

            this.webMode = settings.WebMode;
            this.web = settings.Web;
            this.emailMode = settings.EmailMode;
            this.email = settings.Email;

            this.fullPhoto = settings.FullPhoto;
            this.onLineDatabase = settings.Online;

            this.useFlash = settings.UseFlash;
            this.isStreamUrlEnabled = settings.IsStreamUrlEnabled;
            this.streamUrl = settings.StreamUrl;

            this.firstName = settings.FirstName;
            this.lastName = settings.LastName;
            this.useZoom = settings.UseZoom;
            this.useLandscape = settings.UseLandscape;
            this.lprService = lprService;
            // Refreshes the account names in the background without showing errors or loading
            // online data. The constructor does not wait for it, and the empty continuation only
            // discards the task, so UserText may change after the page is bound.
            this.UpdateUserInfo(false, false).ContinueWith((result) => { });

            // Each login reported by LoginViewModel fetches the account with errors shown and
            // initData set, so lastToken is logged out when the names differ and the online data
            // reloads; this lasts until Clear unsubscribes.
            MessagingCenter.Subscribe<LoginViewModel>(this, "LoggedIn", async (sender) => {
                await this.UpdateUserInfo(true, true);
            });
        }

        private bool whiteListMode;
        /// <summary>
        /// This is the pattern shared by the paid switches. Assigning the current value does
        /// nothing, and off is stored and announced at once. On is not stored here: it is handed to
        /// CheckPayment, which the setter does not wait for, so the field turns true only once the
        /// feature is found owned or is bought.
        /// </summary>
        public bool WhiteListMode {
            get {
                return this.whiteListMode;
            }
            set {
                if (this.whiteListMode != value) {
                    if (value) {
                        // For example, setting true while IsWhiteListEnabled is false starts a
                        // purchase of "lprwhite". Success sets the ownership flag and the field,
                        // and failure writes false back to the field and the setting.
                        this.CheckPayment("lprwhite");
                    } else {
                        this.whiteListMode = value;
                        OnPropertyChanged("WhiteListMode");
                        this.settings.WhiteListMode = this.whiteListMode;
                    }
                }
            }
        }

        private string whiteList;
        /// <summary>
        /// Plain write-through: there is no equality check, so every assignment raises a change
        /// event and passes the value to the settings as given.
        /// </summary>
        public string WhiteList {
            get {
                return this.whiteList;
            }
            set {
                this.whiteList = value;
                OnPropertyChanged("WhiteList");
                this.settings.WhiteList = this.whiteList;
            }
        }

        private bool blackListMode;
        public bool BlackListMode {
            get {
                return this.blackListMode;
            }
            set {
                if (this.blackListMode != value) {
                    if (value) {
                        // Same flow as WhiteListMode, under product id "lprblack".
                        this.CheckPayment("lprblack");
                    } else {
                        this.blackListMode = value;
                        OnPropertyChanged("BlackListMode");
                        this.settings.BlackListMode = this.blackListMode;
                    }
                }
            }
        }

        private string blackList;
        /// <summary>
        /// Same write-through as WhiteList.
        /// </summary>
        public string BlackList {
            get {
                return this.blackList;
            }
            set {
                this.blackList = value;
                OnPropertyChanged("BlackList");
                this.settings.BlackList = this.blackList;
            }
        }

        private bool emailMode;
        public bool EmailMode {
            get {
                return this.emailMode;
            }
            set {
                if (this.emailMode != value) {
                    if (value) {
                        // Same flow as WhiteListMode, under "lprmail".
                        this.CheckPayment("lprmail");                        
                    } else {
                        this.emailMode = value;
                        OnPropertyChanged("EmailMode");
                        this.settings.EmailMode = this.emailMode;
                    }
                }
            }
        }

        private string email;
        public string Email {
            get {
                return this.email;
            }
            set {
                this.email = value;
                OnPropertyChanged("Email");
                this.settings.Email = this.email;
            }
        }

        private bool webMode;
        public bool WebMode {
            get {
                return this.webMode;
            }
            set {
                if (this.webMode != value) {
                    if (value) {
                        // Same flow as WhiteListMode, under "lprweb".
                        this.CheckPayment("lprweb");
                    } else {
                        this.webMode = value;
                        OnPropertyChanged("WebMode");
                        this.settings.WebMode = this.webMode;
                    }
                }
            }
        }

        private string web;
        /// <summary>
        /// Bound under the name URL but backed by settings.Web, and its change notification uses
        /// "URL".
        /// </summary>
        public string URL {
            get {
                return this.web;
            }
            set {
                this.web = value;
                OnPropertyChanged("URL");
                this.settings.Web = this.web;
            }
        }
        
        private bool fullPhoto;
        public bool FullPhoto {
            get {
                return this.fullPhoto;
            }
            set {
                if (this.fullPhoto != value) {
                    if (value) {
                        // Same flow as WhiteListMode, under "lprfull".
                        this.CheckPayment("lprfull");
                    } else {
                        this.fullPhoto = value;
                        OnPropertyChanged("FullPhoto");
                        this.settings.FullPhoto = this.fullPhoto;
                    }
                }
            }
        }

        private bool onLineDatabase;
        /// <summary>
        /// A free setting: there is no purchase check, and it maps to settings.Online.
        /// </summary>
        public bool OnLineDatabase {
            get {
                return this.onLineDatabase;
            }
            set {
                this.onLineDatabase = value;
                OnPropertyChanged("OnLineDatabase");
                this.settings.Online = this.onLineDatabase;
            }
        }

        private bool useFlash;
        /// <summary>
        /// Free like OnLineDatabase and written through on every assignment.
        /// </summary>
        public bool UseFlash {
            get {
                return this.useFlash;
            }
            set {
                this.useFlash = value;
                OnPropertyChanged("UseFlash");
                this.settings.UseFlash = this.useFlash;
            }
        }

        /// <summary>
        /// Set while CheckPayment runs. A second check started meanwhile returns at once without
        /// changing anything, so the toggle that started it keeps its old value.
        /// </summary>
        private bool isProcessing;
        private bool isStreamUrlEnabled;
        private bool useZoom;
        private bool useLandscape;
        /// <summary>
        /// Copies of the stored names, read only by UserText; UpdateUserInfo and Logout refresh
        /// them.
        /// </summary>
        private string firstName;
        private string lastName;
        private readonly IOnlineLprService lprService;

        public bool UseZoom {
            get {
                return this.useZoom;
            }
            set {
                if (this.useZoom != value) {
                    if (value) {
                        // Same flow as WhiteListMode, under "lprzoom".
                        this.CheckPayment("lprzoom");
                    } else {
                        this.useZoom = value;
                        OnPropertyChanged("UseZoom");
                        this.settings.UseZoom = this.useZoom;
                    }
                }
            }
        }

        public bool UseLandscape {
            get {
                return this.useLandscape;
            }
            set {
                if (this.useLandscape != value) {
                    if (value) {
                        // Same flow as WhiteListMode, under "lprland".
                        this.CheckPayment("lprland");
                    } else {
                        this.useLandscape = value;
                        OnPropertyChanged("UseLandscape");
                        this.settings.UseLandscape = this.useLandscape;
                    }
                }
            }
        }

        public bool IsStreamUrlEnabled {
            get {
                return this.isStreamUrlEnabled;
            }
            set {
                if (this.isStreamUrlEnabled != value) {
                    if (value) {
                        // Same flow as WhiteListMode, under "lprcam".
                        this.CheckPayment("lprcam");
                    } else {
                        this.isStreamUrlEnabled = value;
                        OnPropertyChanged("IsStreamUrlEnabled");
                        this.settings.IsStreamUrlEnabled = this.isStreamUrlEnabled;
                    }
                }
            }
        }

        private string streamUrl;
        /// <summary>
        /// The address is stored whether or not the stream switch is on.
        /// </summary>
        public string StreamUrl {
            get {
                return this.streamUrl;
            }
            set {
                this.streamUrl = value;
                OnPropertyChanged("StreamUrl");
                this.settings.StreamUrl = this.streamUrl;
            }
        }

        /// <summary>
        /// Example: first name "X" with a null last name gives "X ", because concatenation treats
        /// null as empty. An empty or null first name gives the fixed text whatever the last name
        /// holds. Only UpdateUserInfo and LogoutCommand announce changes to this value.
        /// </summary>
        public string UserText {
            get {
                if (string.IsNullOrEmpty(this.firstName))
                    return "Not Logged In";
                else
                    return this.firstName + " " + this.lastName;
            }
        }

        private Command unlockAllSettingsCommand;
        public Command UnlockAllSettingsCommand {
            get {
                if (this.unlockAllSettingsCommand == null) {
                    this.unlockAllSettingsCommand = new Command(() => {
                        // The check is queued onto the main thread and nothing waits for it, so
                        // executing the command returns before any purchase dialog completes.
                        Device.BeginInvokeOnMainThread(async () => {
                            await this.CheckPayment("unlockall");
                        });
                    });
                }
                return this.unlockAllSettingsCommand;
            }
        }

        /// <summary>
        /// Unsubscribes before saving, so a LoggedIn message that arrives after the page is left no
        /// longer updates this instance. As async void, it lets no caller await the save or see its
        /// failure.
        /// </summary>
        protected override async void OnBackCommandExecuted() {
            this.Clear();
            // The setters only set the values; Close writes them (flash, texts, switches turned off).
            await this.settings.SaveSettings();
        }

        /// <summary>
        /// Settles one paid toggle through one of three branches. If the feature is already owned,
        /// it turns the feature on. If not, it starts a purchase that either records ownership and
        /// turns the feature on, or writes the feature off. Each branch then saves. An unknown id
        /// reads as not owned, so a purchase is attempted and then no case matches.
        /// </summary>
        private async Task<bool> CheckPayment(string productId) {
            // Re-entry guard: while one check is running, further requests are dropped rather than
            // queued. This return sits before the try, so it skips the finally and sends no
            // refresh.
            if (this.isProcessing)
                return false;
            bool boughtSetting = false;
            try {
                this.isProcessing = true;
                switch (productId) {
                    case "lprwhite":
                        boughtSetting = this.settings.IsWhiteListEnabled;
                        break;
                    case "lprblack":
                        boughtSetting = this.settings.IsBlackListEnabled;
                        break;
                    case "lprmail":
                        boughtSetting = this.settings.IsEmailEnabled;
                        break;
                    case "lprweb":
                        boughtSetting = this.settings.IsWebEnabled;
                        break;
                    case "lprfull":
                        boughtSetting = this.settings.IsFullPhotoEnabled;
                        break;
                    case "lprcam":
                        boughtSetting = this.settings.IsStreamUrlEnabled;
                        break;
                    case "lprzoom":
                        boughtSetting = this.settings.UseZoom;
                        break;
                    case "lprland":
                        boughtSetting = this.settings.UseLandscape;
                        break;
                    case "unlockall":
                        boughtSetting = this.settings.IsAllEnabled;
                        break;
                    default:
                        break;
                }
                // Resolved once per check and shared by the purchase call and by the alerts queued
                // below.
                var dialogService = Resolver.Resolve<IDialogManagerService>();
                if (!boughtSetting) {        
                    // Success picks the grant path, and ShowSuccessMessage picks which alert, if
                    // any, is shown.
                    var result = await PaymentService.MakePurchase(productId, dialogService);
                    if (result.Success) {
                        switch (productId) {
                            case "lprwhite":
                                this.settings.IsWhiteListEnabled = true;
                                this.whiteListMode = true;
                                OnPropertyChanged("WhiteListMode");
                                this.settings.WhiteListMode = this.whiteListMode;
                                break;
                            case "lprblack":
                                this.settings.IsBlackListEnabled = true;
                                this.blackListMode = true;
                                OnPropertyChanged("BlackListMode");
                                this.settings.BlackListMode = this.blackListMode;
                                break;
                            case "lprmail":
                                this.settings.IsEmailEnabled = true;
                                this.emailMode = true;
                                OnPropertyChanged("EmailMode");
                                this.settings.EmailMode = this.emailMode;
                                break;
                            case "lprweb":
                                this.settings.IsWebEnabled = true;
                                this.webMode = true;
                                OnPropertyChanged("WebMode");
                                this.settings.WebMode = this.webMode;
                                break;
                            case "lprfull":
                                this.settings.IsFullPhotoEnabled = true;
                                this.fullPhoto = true;
                                OnPropertyChanged("FullPhoto");
                                this.settings.FullPhoto = this.fullPhoto;
                                break;
                            case "lprcam":
                                this.settings.IsStreamUrlEnabled = true;
                                this.isStreamUrlEnabled = true;
                                OnPropertyChanged("IsStreamUrlEnabled");
                                break;
                            case "lprzoom":
                                this.settings.UseZoom = true;
                                this.useZoom = true;
                                OnPropertyChanged("UseZoom");
                                break;
                            case "lprland":
                                this.settings.UseLandscape = true;
                                this.useLandscape = true;
                                OnPropertyChanged("UseLandscape");
                                break;
                            // Unlock-all sets every ownership flag plus the stored stream, zoom
                            // and landscape values. It leaves this view model's fields as they
                            // were, so no property change is raised for them.
                            case "unlockall":
                                this.settings.IsAllEnabled = true;
                                this.settings.IsFullPhotoEnabled = true;
                                this.settings.IsWebEnabled = true;
                                this.settings.IsEmailEnabled = true;
                                this.settings.IsBlackListEnabled = true;
                                this.settings.IsWhiteListEnabled = true;
                                this.settings.IsFullPhotoEnabled = true;
                                this.settings.IsAdFree = true;
                                this.settings.IsIntegrationEnabled = true;
                                this.settings.IsVideoEnabled = true;
                                this.settings.IsXMLIntegrationEnabled = true;
                                this.settings.IsFileXMLIntegrationEnabled = true;
                                this.settings.IsExportEnabled = true;
                                this.settings.IsStreamUrlEnabled = true;
                                this.settings.UseZoom = true;
                                this.settings.UseLandscape = true;
                                // A success without the thank-you flag is reported as a restored
                                // purchase. Only unlock-all shows that text; other ids show
                                // nothing in that case.
                                if (!result.ShowSuccessMessage) {
                                    Device.BeginInvokeOnMainThread(async () => {
                                        await dialogService.DisplayAlertAsync("Mobile LPR", "Your in-app purchase is restored and all paid features are now enabled!", "OK");
                                    });
                                }
                                break;
                        }
                        // Saved before the thank-you alert is queued, so the granted flags are
                        // stored whatever happens to the alert.
                        await this.settings.SaveSettings();
                        if (result.ShowSuccessMessage) {
                            Device.BeginInvokeOnMainThread(async () => {
                                await dialogService.DisplayAlertAsync("Mobile LPR", "Thank you for your purchase!", "OK");
                            });
                        }
                    } else {
                        // Any unsuccessful result writes the switch back to off and announces it,
                        // so a binding that already showed on returns to off. Unlock-all has no
                        // case here, so only the save runs.
                        switch (productId) {
                            case "lprland":
                                this.useLandscape = false;
                                OnPropertyChanged("UseLandscape");
                                this.settings.UseLandscape = this.useLandscape;
                                break;
                            case "lprwhite":
                                this.whiteListMode = false;
                                OnPropertyChanged("WhiteListMode");
                                this.settings.WhiteListMode = this.whiteListMode;
                                break;
                            case "lprblack":
                                this.blackListMode = false;
                                OnPropertyChanged("BlackListMode");
                                this.settings.BlackListMode = this.blackListMode;
                                break;
                            case "lprmail":
                                this.emailMode = false;
                                OnPropertyChanged("EmailMode");
                                this.settings.EmailMode = this.emailMode;
                                break;
                            case "lprweb":
                                this.webMode = false;
                                OnPropertyChanged("WebMode");
                                this.settings.WebMode = this.webMode;
                                break;
                            case "lprzoom":
                                this.useZoom = false;
                                OnPropertyChanged("UseZoom");
                                this.settings.UseZoom = this.useZoom;
                                break;
                            case "lprfull":
                                this.fullPhoto = false;
                                OnPropertyChanged("FullPhoto");
                                this.settings.FullPhoto = this.fullPhoto;
                                break;
                            case "lprcam":
                                this.isStreamUrlEnabled = false;
                                OnPropertyChanged("IsStreamUrlEnabled");
                                this.settings.IsStreamUrlEnabled = false;
                                break;
                        }
                        await this.settings.SaveSettings();
                    }
                } else {
                    // Already owned, so no purchase is made and only the switch is turned on.
                    // Unlock-all instead reapplies every flag and always shows its alert.
                    switch (productId) {
                        case "lprwhite":
                            this.whiteListMode = true;
                            OnPropertyChanged("WhiteListMode");
                            this.settings.WhiteListMode = this.whiteListMode;
                            break;
                        case "lprblack":
                            this.blackListMode = true;
                            OnPropertyChanged("BlackListMode");
                            this.settings.BlackListMode = this.blackListMode;
                            break;
                        case "lprmail":
                            this.emailMode = true;
                            OnPropertyChanged("EmailMode");
                            this.settings.EmailMode = this.emailMode;
                            break;
                        case "lprweb":
                            this.webMode = true;
                            OnPropertyChanged("WebMode");
                            this.settings.WebMode = this.webMode;
                            break;
                        case "lprfull":
                            this.fullPhoto = true;
                            OnPropertyChanged("FullPhoto");
                            this.settings.FullPhoto = this.fullPhoto;
                            break;
                        case "lprcam":
                            this.isStreamUrlEnabled = true;
                            OnPropertyChanged("IsStreamUrlEnabled");
                            this.settings.IsStreamUrlEnabled = this.isStreamUrlEnabled;
                            break;
                        case "lprzoom":
                            this.useZoom = true;
                            OnPropertyChanged("UseZoom");
                            this.settings.UseZoom = this.useZoom;
                            break;
                        case "lprland":
                            this.useLandscape = true;
                            OnPropertyChanged("UseLandscape");
                            this.settings.UseLandscape = this.useLandscape;
                            break;
                        case "unlockall":
                            this.settings.IsAllEnabled = true;
                            this.settings.IsFullPhotoEnabled = true;
                            this.settings.IsWebEnabled = true;
                            this.settings.IsEmailEnabled = true;
                            this.settings.IsBlackListEnabled = true;
                            this.settings.IsWhiteListEnabled = true;
                            this.settings.IsFullPhotoEnabled = true;
                            this.settings.IsAdFree = true;
                            this.settings.IsIntegrationEnabled = true;
                            this.settings.IsVideoEnabled = true;
                            this.settings.IsXMLIntegrationEnabled = true;
                            this.settings.IsFileXMLIntegrationEnabled = true;
                            this.settings.IsExportEnabled = true;
                            this.settings.IsStreamUrlEnabled = true;
                            this.settings.UseZoom = true;
                            this.settings.UseLandscape = true;
                            Device.BeginInvokeOnMainThread(async () => {
                                await dialogService.DisplayAlertAsync("Mobile LPR", "All paid features are now enabled!", "OK");
                            });
                            break;
                    }
                    await this.settings.SaveSettings();
                }
            }
            finally {
                // The guard is cleared on every exit from the try, including an exception from the
                // purchase, which still propagates afterwards. After a 100 ms pause, a
                // "RefeshList" message is sent with the static table view as sender, but only when
                // that view exists.
                this.isProcessing = false;
                await Task.Delay(100);
                if (AdvancedSettingsView.ExtendedTableView != null) {                    
                    MessagingCenter.Send<ExtendedTableView>(AdvancedSettingsView.ExtendedTableView, "RefeshList");
                }                
            }
            return false;
        }

        private Command loginCommand;
        private Command logoutCommand;
        private Command saveAndCloseCommand;
        private string lastToken;
        /// <summary>
        /// Passes the token that LoginCommand saved. The fields and UserText change only when the
        /// static helper reports new names, and the notification is posted to the main thread.
        /// </summary>
        private async Task UpdateUserInfo(bool showErrorMessage, bool initData) {
            if (await UpdateUserInfo(this.settings, this.lprService, this.lastToken, showErrorMessage, initData)) {
                this.firstName = this.settings.FirstName;
                this.lastName = this.settings.LastName;
                Device.BeginInvokeOnMainThread(() => {
                    OnPropertyChanged("UserText");
                });
            }
        }

        /// <summary>
        /// Fetches the account info and stores changed names (logging lastToken out first when
        /// initData); initData then loads the online lists. True when the names changed.
        /// A login from the Settings tab runs it too.
        /// </summary>
        internal static async Task<bool> UpdateUserInfo(ISettings settings, IOnlineLprService lprService, string lastToken, bool showErrorMessage, bool initData) {
            // Without a token nothing is fetched and initData is ignored, so no online data loads
            // for a logged-out user.
            if (string.IsNullOrEmpty(settings.Token))
                return false;

            bool changed = false;
            // A null result leaves the stored names as they are, though with initData the online
            // data still loads.
            AccountInfoViewModel info = await lprService.GetAccountInfo(showErrorMessage);
            if (info != null) {
                // Example: logging in again as the same account gives equal names, so there is no
                // logout and no save, and the result is false.
                if (settings.FirstName != info.FirstName || settings.LastName != info.LastName || settings.UserName != info.UserName) {
                    // In this class only the LoggedIn handler passes initData true; the
                    // constructor passes false, so that path never logs a token out.
                    if (initData && !string.IsNullOrEmpty(lastToken)) {
                        await lprService.Logout(lastToken);
                    }
                    settings.FirstName = info.FirstName;
                    settings.LastName = info.LastName;
                    settings.UserName = info.UserName;
                    // Saved before InitOnlineLprData runs, so the new names persist even if
                    // loading the online data fails.
                    await settings.SaveSettings();
                    changed = true;
                }
            }
            if (initData) {
                await lprService.InitOnlineLprData();
            }
            return changed;
        }

        /// <summary>
        /// The service call comes first, so if it throws, the token and names stay in place. It
        /// does not announce UserText; LogoutCommand does that on the main thread.
        /// </summary>
        private async Task Logout() {
            if (string.IsNullOrEmpty(this.settings.Token))
                return;

            await this.lprService.Logout(this.settings.Token);
            this.firstName = string.Empty;
            this.lastName = string.Empty;
            this.settings.LastName = string.Empty;
            this.settings.FirstName = string.Empty;
            this.settings.Token = string.Empty;
            this.settings.UserName = string.Empty;
            await this.settings.SaveSettings();
            this.lprService.ClearLprData();
        }

        /// <summary>
        /// Remembers the current token before the login view opens, so the LoggedIn handler can log
        /// that session out when the new account differs. The new account is picked up by the
        /// LoggedIn subscription set up in the constructor.
        /// </summary>
        public Command LoginCommand {
            get {
                if (this.loginCommand == null) {
                    this.loginCommand = new Command(async () => {
                        lastToken = this.settings.Token;
                        await this.lprService.ShowLoginView(null);
                    });
                }
                return this.loginCommand;
            }
        }
        
        public Command LogoutCommand {
            get {
                if (this.logoutCommand == null) {
                    this.logoutCommand = new Command(async () => {
                        await this.Logout();
                        Device.BeginInvokeOnMainThread(() => {
                            OnPropertyChanged("UserText");
                        });
                    });
                }
                return this.logoutCommand;
            }
        }
        
        /// <summary>
        /// Only removes the LoggedIn subscription; after it, logins no longer refresh this
        /// instance.
        /// </summary>
        public void Clear() {
            MessagingCenter.Unsubscribe<LoginViewModel>(this, "LoggedIn");
        }
    }
}
