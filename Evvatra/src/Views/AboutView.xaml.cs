using Evvatra.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Evvatra.Controls;

namespace Evvatra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutView : ContentPage
    {
        public AboutView()
        {
            InitializeComponent();
            // Supplies LinkMidanexCommand and PartnersCommand for the XAML tap bindings.
            this.BindingContext = new AboutViewModel();
        }
    }
}
