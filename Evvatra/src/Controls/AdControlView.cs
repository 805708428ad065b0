using Xamarin.Forms;
using XLabs.Ioc;
using Evvatra.Interfaces;

namespace Evvatra.Controls
{
    /// <summary>
    /// Place of the ad strip on every page; the ad itself is the platform's ad service. Hidden once
    /// the ads are paid off (settings.IsAdFree, read when the page is built).
    /// </summary>
    public class AdControlView : View
    {
        public AdControlView()
        {
            IsVisible = !(Resolver.Resolve<ISettings>()?.IsAdFree ?? false);
        }
    }
}
