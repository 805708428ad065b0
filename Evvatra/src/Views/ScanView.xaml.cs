/*
 * Compiled XAML page that registers its own navigation with the container, then binds to a scan
 * view model resolved from it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Evvatra.ViewModels;
using XLabs.Ioc;

namespace Evvatra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScanView : ContentPage
    {
        public ScanView()
        {
            InitializeComponent();

            // Registered before the view model is resolved, so anything resolved afterwards can
            // receive this page's INavigation.
            Resolver.Resolve<Interfaces.IContainer>().Register<INavigation>(this.Navigation);

            BindingContext = Resolver.Resolve<ScanViewModel>();
        }
    }
}
