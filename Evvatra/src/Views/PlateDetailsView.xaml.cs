/*
 * Code-behind for a build-time-compiled XAML page holding no logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evvatra.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PlateDetailsView : ContentPage
	{
		public PlateDetailsView()
		{
			// Builds the controls declared in XAML.
			InitializeComponent();
		}
	}
}
