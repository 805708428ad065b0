/*
 * Builds a page bound to a container-resolved view model, then registers this page instance in the
 * same XLabs container.
 */
using Evvatra.Interfaces;
using Evvatra.ViewModels;
using XLabs.Ioc;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Evvatra.Controls;

namespace Evvatra.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CarNumberList : ContentPage
	{
		public CarNumberList()
		{
            InitializeComponent();
			BindingContext = Resolver.Resolve<CarNumberListViewModel>();
			// Runs after the binding context is set, so the registered page is fully initialized.
			Resolver.Resolve<IContainer>().Register<CarNumberList>(this);
		}
	}
}
