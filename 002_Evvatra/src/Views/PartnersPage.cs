using Xamarin.Forms;
using Evvatra.ViewModels;

namespace Evvatra.Views
{
    /// <summary>The partners' links. (Finished under its own issue.)</summary>
    public class PartnersPage : ContentPage
    {
        public PartnersPage()
        {
            Title = "Partners";
            BindingContext = new PartnersViewModel();
        }
    }
}
