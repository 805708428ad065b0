/*
 * Gives a TableView three bindable properties for the platform renderer to read: the group header
 * background and text colours, and whether rows have separators. Both colours default to
 * Color.Default and HasSeparator to true, so a table that sets none of them keeps default colours
 * with separators on.
 */
using Xamarin.Forms;

namespace Evvatra.Controls
{
    /// <summary>
    /// TableView with group header colours and a separator switch, drawn by the platform's
    /// renderer, which also repaints the table on the "RefeshList" message.
    /// </summary>
    public class ExtendedTableView : TableView
    {
        public static readonly BindableProperty GroupHeaderBackgroundColorProperty =
            BindableProperty.Create(nameof(GroupHeaderBackgroundColor), typeof(Color), typeof(ExtendedTableView), Color.Default);

        public static readonly BindableProperty GroupHeaderForegroundColorProperty =
            BindableProperty.Create(nameof(GroupHeaderForegroundColor), typeof(Color), typeof(ExtendedTableView), Color.Default);

        public static readonly BindableProperty HasSeparatorProperty =
            BindableProperty.Create(nameof(HasSeparator), typeof(bool), typeof(ExtendedTableView), true);

        public Color GroupHeaderBackgroundColor
        {
            get => (Color)GetValue(GroupHeaderBackgroundColorProperty);
            set => SetValue(GroupHeaderBackgroundColorProperty, value);
        }

        public Color GroupHeaderForegroundColor
        {
            get => (Color)GetValue(GroupHeaderForegroundColorProperty);
            set => SetValue(GroupHeaderForegroundColorProperty, value);
        }

        /// <summary>
        /// True by default; the separators go only when a page sets this to false.
        /// </summary>
        public bool HasSeparator
        {
            get => (bool)GetValue(HasSeparatorProperty);
            set => SetValue(HasSeparatorProperty, value);
        }
    }
}
