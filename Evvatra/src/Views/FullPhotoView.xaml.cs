/*
 * Xamarin.Forms page whose content comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evvatra.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FullPhotoView : ContentPage
	{
        public FullPhotoView()
        {
			// Named XAML elements stay null until this runs.
			InitializeComponent();
		}
	}
}
