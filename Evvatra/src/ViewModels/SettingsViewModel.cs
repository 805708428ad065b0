/*
 * Backs the settings page. The constructor loads the country list and the current option values
 * from ISettings, and each property setter then writes its change straight back to ISettings and
 * saves it. Commands open the login, about and advanced settings pages, log the account out, and
 * run in-app purchases or a restore that switch on feature flags in settings. Turning History on
 * needs the user's consent first; turning it off removes the car number list page from the main
 * page. One isProcessing flag is shared by both purchase commands, so only one purchase can run at
 * a time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using XLabs.Ioc;

using Evvatra.Infrastructure;
using Evvatra.Interfaces;
using Evvatra.Models;
using Evvatra.Services;
using Evvatra.Views;

namespace Evvatra.ViewModels
{
	public class SettingsViewModel : BaseViewModel
	{
		#region Fields

		/// <summary>
		/// Filled once in the constructor and only read after that, through Countries.
		/// </summary>
		private readonly ObservableCollection<Country> _countries;
		private Country _selectedCountry;
		private bool _playSound;
		private bool _vibrate;
		private bool _hiAccuracy;
		private bool _history;
		private bool _copyToClipboard;
		/// <summary>
		/// Shared by UnlockAllSettingsCommand and RemoveAdsCommand, so either purchase blocks the
		/// other while it awaits. RestoreCommand does not check it.
		/// </summary>
		private bool isProcessing;
		/// <summary>
		/// Holds the value last read from or written to settings. The setter compares against it to
		/// skip saving when nothing changed.
		/// </summary>
		private Int32 _errorCorrectionMode;
		private readonly ICountriesService _countriesService;
		private readonly ISettings _settings;
		private readonly INavigation _navigation;
		private readonly IOnlineLprService _lprService;
		private Command removeAdsCommand;
		private Command advancedSettingsCommand;
		private Command restoreCommand;
		private Command unlockAllSettingsCommand;
        private Command loginCommand;
        private Command logoutCommand;
        private Command aboutCommand;

        /// <summary>
        /// The token that was current when the login view opened. It is handed to UpdateUserInfo
        /// after login.
        /// </summary>
        private string lastToken;
        private string firstName;
        private string lastName;

        #endregion Fields

        #region Ctor

        /// <summary>
        /// Assignment order matters here: _settings must be set before SelectedCountry, because
        /// that property's setter writes to it and saves.
        /// </summary>
        public SettingsViewModel(ICountriesService countriesService,ISettings settings,
		                         INavigation navigation, IOnlineLprService lprService)
		{
			this._countriesService = countriesService;
			this._settings = settings;
			this._navigation = navigation;
			this._lprService = lprService;

			_countries = new ObservableCollection<Country>(countriesService.GetAll());
			// This goes through the property rather than the field. _selectedCountry starts null,
			// so any non-null country raises change events and saves the country once, during
			// construction.
			SelectedCountry = countriesService.GetSelectedCountry();

			// These are backing fields, set directly so that no change events are raised and
			// settings already loaded are not saved again.
			_playSound = settings.PlaySound;
			_vibrate = settings.Vibrate;
			_hiAccuracy = settings.HiAccuracy;
            _history = settings.History;
			_copyToClipboard = settings.CopyToClipboard;
			_errorCorrectionMode = settings.ErrorCorrectionMode;
		}

		#endregion Ctor

		#region Properties

		/// <summary>
		/// The restore button is only shown on iOS.
		/// </summary>
		public bool IsRestoreVisible
		{
			get { return Device.RuntimePlatform == Device.iOS; }
		}

        public Command LoginCommand
        {
            get {
                // The command is created on first access and cached, so bindings always get the
                // same instance.
                return loginCommand ?? (loginCommand = new Command(async () =>
                {
                    // The current token is remembered before the login view opens, so a login
                    // into another account logs it out, as in Advanced settings.
                    lastToken = this._settings.Token;

                    // Only Advanced settings listens for "LoggedIn", so a login from here stores
                    // the account's names and loads the online lists itself.
                    await this._lprService.ShowLoginView(async () => await AdvancedSettingsViewModel.UpdateUserInfo(this._settings, this._lprService, lastToken, true, true));
                }));
            }
        }

        public Command LogoutCommand
        {
            get {
                return logoutCommand ?? (logoutCommand = new Command(async () =>
                {
                    await this.Logout();
                    // The user-name text is raised on the main thread after the awaited logout,
                    // because the code may continue off the UI thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        this.OnPropertyChanged("UserText");
                    });
                }));
            }
        }

        public Command AboutCommand
        {
            get
            {
                return aboutCommand ?? (aboutCommand = new Command(async () =>
                {
                    var about = new AboutView();
                    var pageAbout = new NavigationPage(about) {BarTextColor = Color.White};
                    about.BindingContext = new AboutViewModel();
                    // The modal push gets both the view and its NavigationPage wrapper, which has
                    // a white bar text colour.
                    await this._navigation.PushModalAsync(about, pageAbout);
                }));
            }
        }

        /// <summary>
        /// Does nothing when no token is stored. Otherwise it calls the service logout first,
        /// because that call needs the token. It then clears names, token and user name, saves
        /// them, and drops the cached LPR data.
        /// </summary>
        private async Task Logout()
        {
            if (String.IsNullOrEmpty(this._settings.Token))
                return;
            await this._lprService.Logout(this._settings.Token);
            this.firstName = String.Empty;
            this.lastName = String.Empty;
            this._settings.LastName = String.Empty;
            this._settings.FirstName = String.Empty;
            this._settings.Token = String.Empty;
            this._settings.UserName = String.Empty;
            await this._settings.SaveSettings();
            this._lprService.ClearLprData();
        }

        public Command UnlockAllSettingsCommand
		{
			get {
			    // The whole purchase runs inside BeginInvokeOnMainThread, so the isProcessing
			    // check and the store dialogs happen on the UI thread.
			    return unlockAllSettingsCommand ??
			           (unlockAllSettingsCommand = new Command(() =>
			           {
			               Device.BeginInvokeOnMainThread(async () =>
			               {
			                   // If a purchase is already running, a second tap returns at once
			                   // instead of starting another.
			                   if (this.isProcessing)
			                       return;
			                   try
			                   {
			                       this.isProcessing = true;
			                       var dialogService = Resolver.Resolve<IDialogManagerService>();
                                   // The product id is "unlockall". On a failed result nothing
                                   // changes and no message is shown.
                                   var res = await PaymentService.MakePurchase("unlockall", dialogService);

                                if (res.Success)
			                       {
			                           // A successful purchase turns on every feature flag,
			                           // including the ad-free one, and also enables zoom and
			                           // landscape.
			                           this._settings.IsAllEnabled = true;
			                           this._settings.IsFullPhotoEnabled = true;
			                           this._settings.IsWebEnabled = true;
			                           this._settings.IsEmailEnabled = true;
			                           this._settings.IsBlackListEnabled = true;
			                           this._settings.IsWhiteListEnabled = true;
			                           this._settings.IsFullPhotoEnabled = true;
			                           this._settings.IsAdFree = true;
			                           this._settings.IsIntegrationEnabled = true;
			                           this._settings.IsVideoEnabled = true;
			                           this._settings.IsXMLIntegrationEnabled = true;
			                           this._settings.IsFileXMLIntegrationEnabled = true;
			                           this._settings.IsExportEnabled = true;
			                           this._settings.IsStreamUrlEnabled = true;
                                       this._settings.UseZoom = true;
                                       this._settings.UseLandscape = true;
                                       
                                       // The flags are saved before the thank-you alert is shown.
                                       // The alert itself is not awaited.
                                       await this._settings.SaveSettings();
			                           Device.BeginInvokeOnMainThread(() =>
			                           {
			                               dialogService.DisplayAlertAsync("Mobile LPR",
			                                                               "Thank you for your purchase! Please restart the app to activate all features."
			                                                               , "OK");
			                           });
			                       }
			                   }
			                   finally
			                   {
			                       // The flag is reset in finally, so a purchase that throws does
			                       // not leave both purchase commands blocked.
			                       this.isProcessing = false;
			                   }
			               });
			           }));
			}
		}

		public Command RemoveAdsCommand
		{
			get {
			    // This follows the same guard pattern as UnlockAllSettingsCommand but only sets
			    // IsAdFree, for the "adsfreelpr" product.
			    return removeAdsCommand ?? (removeAdsCommand = new Command(async () =>
			    {
			        if (this.isProcessing)
			            return;
			        try
			        {
			            this.isProcessing = true;
			            var dialogService = Resolver.Resolve<IDialogManagerService>();
			            var res = await PaymentService.MakePurchase("adsfreelpr",dialogService);

			            if (res.Success)
			            {
				            this._settings.IsAdFree = true;
				            await this._settings.SaveSettings();
				            Device.BeginInvokeOnMainThread(() =>
				            {
					            dialogService.DisplayAlertAsync("Mobile LPR",
						            "Thank you for your purchase! Please restart the app to remove the ads.", "OK");
				            });
			            }
			        }
			        finally
			        {
			            this.isProcessing = false;
			        }
			    }));
			}
		}

		public Command RestoreCommand
		{
			get {
			    return restoreCommand ?? (restoreCommand = new Command(async () =>
			    {
			        // Restore only looks for the "adsfreelpr" purchase. It uses the main page's
			        // DisplayAlert rather than the dialog service.
			        if (await PaymentService.WasItemPurchased("adsfreelpr"))
			        {
				        this._settings.IsAdFree = true;
				        await this._settings.SaveSettings();
				        Device.BeginInvokeOnMainThread(() =>
				        {
					        Application.Current.MainPage.DisplayAlert("Mobile LPR",
						        "Your ad-free purchased version is now restored.", "OK");
				        });

			        }
			        else
			        {
				        Device.BeginInvokeOnMainThread(() =>
				        {
					        Application.Current.MainPage.DisplayAlert("Mobile LPR",
						        "Could not find your previous purchase! Please try again.", "OK");
				        });
			        }
			    }));
			}
        }

        
        public Command AdvancedSettingsCommand
		{
			get {
			    return advancedSettingsCommand ??
			           (advancedSettingsCommand = new Command(async () =>
			           {
			               var advView = new AdvancedSettingsView();
			               var pageAdvSettings = new NavigationPage(advView) {BarTextColor = Color.White};
			               // The advanced page gets the same settings and LPR service instances,
			               // so changes made there are visible here.
			               advView.BindingContext = new AdvancedSettingsViewModel(this._settings, this._lprService);
			               await this._navigation.PushModalAsync(advView, pageAdvSettings);
			           }));
			}
		}

		public IEnumerable<Country> Countries { get { return _countries;} }

		/// <summary>
		/// The page header: the selected country's flag, raised again whenever SelectedCountry changes.
		/// </summary>
		public string Description => _selectedCountry?.Flag;

		public Country SelectedCountry
		{
			get { return _selectedCountry; }
			set
			{
				// The equality check stops a re-selection of the same country from saving again.
				if (_selectedCountry == value)
					return;
				_selectedCountry = value;
				OnPropertyChanged("SelectedCountry");
				// Description is derived from the selected country, so it is raised together with
				// it.
				OnPropertyChanged("Description");
				// The country is stored by its Description text. The save is started but not
				// awaited.
				_settings.Country = value.Description;
				_settings.SaveSettings();
			}
		}

		public List<string> ErrorCorrectionModes
		{
			// A fresh four-item list is built on every read.
			get { return new List<string>(new[]{"Off","Min","Medium","High"}); }
		}

		public Int32 ErrorCorrectionMode
		{
			get { return _errorCorrectionMode; }
			set
			{
				if (_errorCorrectionMode == value)
					return;
				_errorCorrectionMode = value;
				OnPropertyChanged("ErrorCorrectionMode");
				_settings.ErrorCorrectionMode = _errorCorrectionMode;
				_settings.SaveSettings();
			}
		}

		/// <summary>
		/// Unlike SelectedCountry and ErrorCorrectionMode, this setter has no equality check, so
		/// every set raises a change event and saves, even when the value is unchanged. The same
		/// holds for Vibrate, HiAccuracy and CopyToClipboard.
		/// </summary>
		public bool PlaySound
		{
			get { return _playSound; }
			set
			{
				_playSound = value;
				OnPropertyChanged("PlaySound");
				_settings.PlaySound = _playSound;
				_settings.SaveSettings();
			}
		}

		public bool Vibrate
		{
			get { return _vibrate; }
			set
			{
				_vibrate = value;
				OnPropertyChanged("Vibrate");
				_settings.Vibrate = _vibrate;
				_settings.SaveSettings();
			}
		}

		public bool HiAccuracy
		{
			get { return _hiAccuracy; }
			set
			{
				_hiAccuracy = value;
				OnPropertyChanged("HiAccuracy");
				_settings.HiAccuracy = _hiAccuracy;
				_settings.SaveSettings();
			}
		}

		public bool History
		{
			get { return _history; }
			set
			{
				if (_history == value)
					return;
				// SetHistory is async void, so the setter returns before the consent dialog is
				// answered, and _history keeps its old value until then.
				SetHistory(value);
			}
		}

		public bool CopyToClipboard
		{
			get { return _copyToClipboard; }
			set
			{
				_copyToClipboard = value;
				OnPropertyChanged("CopyToClipboard");
				_settings.CopyToClipboard = value;
				_settings.SaveSettings();
			}
		}

	    #endregion

	    /// <summary>
	    /// Enabling asks for consent. On Cancel, false is stored and raised so a bound switch flips
	    /// back off; for example, switching on and then tapping Cancel saves History as false. On
	    /// agreement, true is saved and the user is told to restart. Disabling removes the list
	    /// page on the main thread, then saves false.
	    /// </summary>
	    private async void SetHistory(bool value)
	    {
	        if (value)
	        {
	            if (
	                !await
	                    Resolver.Resolve<IDialogManagerService>().DisplayAlertAsync("Privacy Attention",
	                        "You have to get a consent and to notify all persons that you will collect information about, in order to be able to use and enable history. Do you agree with that? ",
	                        "I agree",
	                        "Cancel"))
	            {
	                value = false;
	                _history = value;
	                OnPropertyChanged("History");
	                this._settings.History = _history;
	                await _settings.SaveSettings();
	                return;
	            }
	            _history = value;
	            OnPropertyChanged("History");
	            this._settings.History = _history;
	            await _settings.SaveSettings();
	            Device.BeginInvokeOnMainThread(() =>
	                                           {
	                                               Resolver.Resolve<IDialogManagerService>()
	                                                       .DisplayAlertAsync("Mobile LPR",
	                                                           "You have to restart the app in order to enable history.",
	                                                           "OK");
	                                           });
	        }
	        else
	        {
	            Device.BeginInvokeOnMainThread(() =>
	            {
	                var mpv = Resolver.Resolve<MainPageView>();
	                var list = Resolver.Resolve<CarNumberList>();
	                // The list page is removed only if it is currently one of the main page's
	                // children.
	                if (mpv.Children.Any(c => c == list))
	                {
	                    mpv.Children.Remove(list);
	                }
	            });
	            // These steps run right after queueing the removal, without waiting for it to
	            // finish.
	            _history = value;
	            OnPropertyChanged("History");
	            this._settings.History = _history;
	            await _settings.SaveSettings();
	        }
	    }
    }
}
