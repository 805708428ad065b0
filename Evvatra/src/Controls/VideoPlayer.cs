using Xamarin.Forms;

namespace Evvatra.Controls
{
    /// <summary>Shows the external camera's stream at SourceUrl; the player is the platform's.</summary>
    public class VideoPlayer : View
    {
        public static readonly BindableProperty SourceUrlProperty =
            BindableProperty.Create(nameof(SourceUrl), typeof(string), typeof(VideoPlayer), null);

        public string SourceUrl
        {
            get => (string)GetValue(SourceUrlProperty);
            set => SetValue(SourceUrlProperty, value);
        }
    }
}
