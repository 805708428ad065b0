/*
 * Bridges a page's Appearing event to a bindable command. Attaching copies the page's binding
 * context onto the behavior and follows later changes, so a command bound in XAML resolves against
 * the page's view model. Detaching unhooks both handlers.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Evvatra.Behaviors
{
    /// <summary>Runs OnAppearingCommand each time its page appears; binds against the page's context.</summary>
    public class ContentPageBehavior : Behavior<Page>
    {
        public static readonly BindableProperty OnAppearingCommandProperty =
            BindableProperty.Create(nameof(OnAppearingCommand), typeof(ICommand), typeof(ContentPageBehavior), null);

        public ICommand OnAppearingCommand
        {
            get => (ICommand)GetValue(OnAppearingCommandProperty);
            set => SetValue(OnAppearingCommandProperty, value);
        }

        protected override void OnAttachedTo(Page page)
        {
            base.OnAttachedTo(page);
            // Copied here as well, because BindingContextChanged only reports later changes, and a
            // context set before attaching would otherwise never reach the behavior.
            BindingContext = page.BindingContext;
            page.BindingContextChanged += OnBindingContextChanged;
            page.Appearing += OnAppearing;
        }

        protected override void OnDetachingFrom(Page page)
        {
            page.BindingContextChanged -= OnBindingContextChanged;
            page.Appearing -= OnAppearing;
            base.OnDetachingFrom(page);
        }

        void OnBindingContextChanged(object sender, EventArgs e) => BindingContext = ((Page)sender).BindingContext;

        void OnAppearing(object sender, EventArgs e)
        {
            // A null command, or one that refuses, gives false, so nothing runs; the command
            // always gets null as its parameter.
            if (OnAppearingCommand?.CanExecute(null) ?? false)
                OnAppearingCommand.Execute(null);
        }
    }
}
