/*
 * Gives a ViewCell three bindable properties for the platform renderer: whether a disclosure mark
 * shows, the background while selected, and whether selection is suppressed. By default there is
 * no mark, the selected colour is Color.Default, and selection is allowed.
 */
using Xamarin.Forms;

namespace Evvatra.Controls
{
    /// <summary>ViewCell with a disclosure mark and selection look, drawn by the platform.</summary>
    public class ExtendedViewCell : ViewCell
    {
        public static readonly BindableProperty ShowDisclousureProperty =
            BindableProperty.Create(nameof(ShowDisclousure), typeof(bool), typeof(ExtendedViewCell), false);

        public static readonly BindableProperty SelectedBackgroundColorProperty =
            BindableProperty.Create(nameof(SelectedBackgroundColor), typeof(Color), typeof(ExtendedViewCell), Color.Default);

        /// <summary>
        /// False by default, so cells stay selectable unless a page turns this on.
        /// </summary>
        public static readonly BindableProperty NoSelectionProperty =
            BindableProperty.Create(nameof(NoSelection), typeof(bool), typeof(ExtendedViewCell), false);

        public bool ShowDisclousure
        {
            get => (bool)GetValue(ShowDisclousureProperty);
            set => SetValue(ShowDisclousureProperty, value);
        }

        public Color SelectedBackgroundColor
        {
            get => (Color)GetValue(SelectedBackgroundColorProperty);
            set => SetValue(SelectedBackgroundColorProperty, value);
        }

        public bool NoSelection
        {
            get => (bool)GetValue(NoSelectionProperty);
            set => SetValue(NoSelectionProperty, value);
        }
    }
}
