/*
 * Builds the iOS settings page from compiled XAML and binds it to a view model from the XLabs
 * resolver.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XLabs.Ioc;
using Evvatra.ViewModels;

namespace Evvatra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsViewiOS : ContentPage
    {
        public SettingsViewiOS()
        {
            InitializeComponent();

            // Set after InitializeComponent, so bindings declared in the XAML read from this view
            // model.
            BindingContext = Resolver.Resolve<SettingsViewModel>();
        }
    }
}
