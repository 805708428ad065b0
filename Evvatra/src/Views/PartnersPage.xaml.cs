using Evvatra.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evvatra.Views
{
    /// <summary>
    /// The partners' links, opened modally from About; Close pops it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PartnersPage : ContentPage
    {
        public PartnersPage()
        {
            InitializeComponent();
            // Supplies the six link commands and BackModalCommand for the XAML bindings.
            this.BindingContext = new PartnersViewModel();
        }
    }
}
