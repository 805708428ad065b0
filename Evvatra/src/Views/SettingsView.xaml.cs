/*
 * Loads the settings page's compiled XAML, then binds it to a SettingsViewModel obtained from the
 * XLabs resolver.
 */
using Xamarin.Forms.Xaml;
using Evvatra.ViewModels;
using XLabs.Ioc;

namespace Evvatra.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SettingsView
	{
		public SettingsView()
		{
			this.InitializeComponent();
			// Runs after InitializeComponent, so the bindings declared in the XAML resolve against
			// this view model.
			this.BindingContext = Resolver.Resolve<SettingsViewModel>();
		}
	}
}
