/*
 * Attached properties that put a tooltip on any view from XAML. Only HasTooltip has a change
 * callback; it adds or removes one routing effect on the view. The text, colours and position are
 * separate attached values stored on the view for the platform effect to read. Changing them alone
 * adds or removes no effect.
 */
using System.Linq;
using Xamarin.Forms;

namespace Evvatra.Controls
{
    /// <summary>
    /// Attached tooltip settings; while HasTooltip is true a RoutingEffect is attached to the view,
    /// and the platform's effect draws the tooltip.
    /// </summary>
    public static class TooltipEffect
    {
        /// <summary>
        /// Defaults to false, so setting false on a view that was never true raises no callback.
        /// </summary>
        public static readonly BindableProperty HasTooltipProperty =
            BindableProperty.CreateAttached("HasTooltip", typeof(bool), typeof(TooltipEffect), false, propertyChanged: OnHasTooltipChanged);

        public static readonly BindableProperty TextProperty =
            BindableProperty.CreateAttached("Text", typeof(string), typeof(TooltipEffect), null);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.CreateAttached("TextColor", typeof(Color), typeof(TooltipEffect), Color.Default);

        public static readonly BindableProperty BackgroundColorProperty =
            BindableProperty.CreateAttached("BackgroundColor", typeof(Color), typeof(TooltipEffect), Color.Default);

        /// <summary>
        /// Free text; which values mean what is left to the platform effect.
        /// </summary>
        public static readonly BindableProperty PositionProperty =
            BindableProperty.CreateAttached("Position", typeof(string), typeof(TooltipEffect), null);

        public static bool GetHasTooltip(BindableObject view) => (bool)view.GetValue(HasTooltipProperty);
        public static void SetHasTooltip(BindableObject view, bool value) => view.SetValue(HasTooltipProperty, value);
        public static string GetText(BindableObject view) => (string)view.GetValue(TextProperty);
        public static void SetText(BindableObject view, string value) => view.SetValue(TextProperty, value);
        public static Color GetTextColor(BindableObject view) => (Color)view.GetValue(TextColorProperty);
        public static void SetTextColor(BindableObject view, Color value) => view.SetValue(TextColorProperty, value);
        public static Color GetBackgroundColor(BindableObject view) => (Color)view.GetValue(BackgroundColorProperty);
        public static void SetBackgroundColor(BindableObject view, Color value) => view.SetValue(BackgroundColorProperty, value);
        public static string GetPosition(BindableObject view) => (string)view.GetValue(PositionProperty);
        public static void SetPosition(BindableObject view, string value) => view.SetValue(PositionProperty, value);

        static void OnHasTooltipChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Attached properties can be set on any BindableObject, such as a cell, but only a
            // View has Effects, so everything else is ignored.
            if (!(bindable is View view))
                return;

            // Found by type, so a repeated true adds no second effect and false removes the one
            // that was added.
            var effect = view.Effects.FirstOrDefault(e => e is TooltipRoutingEffect);
            if ((bool)newValue && effect == null)
                view.Effects.Add(new TooltipRoutingEffect());
            else if (!(bool)newValue && effect != null)
                view.Effects.Remove(effect);
        }

        class TooltipRoutingEffect : RoutingEffect
        {
            /// <summary>
            /// The string is the group and effect name under which the platform effect must be
            /// exported for this routing effect to resolve.
            /// </summary>
            public TooltipRoutingEffect() : base("Evvatra.TooltipEffect")
            {
            }
        }
    }
}
