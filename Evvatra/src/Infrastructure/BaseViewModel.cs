/*
 * Base view model that raises PropertyChanged and offers two lazily built commands; each runs the
 * virtual OnBackCommandExecuted hook, then pops a page or a modal through the INavigation resolved
 * from the XLabs Resolver.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using XLabs.Ioc;

namespace Evvatra.Infrastructure
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        private bool isInitializing;

        public bool IsInitializing
        {
            get
            {
                return isInitializing;
            }
            set
            {
                // Returning on an equal value keeps bindings from getting a change event that
                // changes nothing.
                if (value == isInitializing)
                {
                    return;
                }

                isInitializing = value;
                OnPropertyChanged(nameof(IsInitializing));
            }
        }

        public bool IsValid { get; set; }
        #region Commands 
        Command backCommand;
        /// <summary>
        /// Built on first access and cached, so every binding shares one Command instance.
        /// </summary>
        public Command BackCommand => backCommand ?? (backCommand = new Command(async () =>
                                           {
                                               OnBackCommandExecuted();
                                               // Resolve runs on each execution, so INavigation
                                               // must be registered before the command fires.
                                               await Resolver.Resolve<INavigation>().PopAsync();
                                           }));

        Command backModalCommand;
        public Command BackModalCommand => backModalCommand ?? (backModalCommand = new Command(async () =>
        {
            OnBackCommandExecuted();
            await Resolver.Resolve<INavigation>().PopModalAsync();
        }));

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnBackCommandExecuted()
        {
        }
    }
}
