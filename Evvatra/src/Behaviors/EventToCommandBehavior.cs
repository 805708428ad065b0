/*
 * Turns any event of a view, chosen by name at attach time, into a call of a bindable command.
 * OnAttachedTo finds the event by reflection and builds a delegate of that event's own handler
 * type over OnEvent. It keeps the view, the event and the delegate in fields so that
 * OnDetachingFrom can remove the same delegate. The view's binding context is mirrored onto the
 * behavior so that Command binds to the view model.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Evvatra.Behaviors
{
    /// <summary>
    /// Hooks the event named EventName on the view it is attached to and executes Command with the
    /// event's args; binds against the view's context.
    /// </summary>
    public class EventToCommandBehavior : Behavior<View>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior), null);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior), null);

        /// <summary>
        /// Kept so that OnBindingContextChanged can read the current context; cleared on detach.
        /// </summary>
        View view;
        EventInfo eventInfo;
        Delegate handler;

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            view = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnBindingContextChanged;

            // EventName must already be set when the behavior is attached; a name the view's type
            // does not have throws here.
            eventInfo = bindable.GetType().GetRuntimeEvent(EventName)
                ?? throw new ArgumentException($"{bindable.GetType().Name} has no event {EventName}.");
            // OnEvent takes (object, object), so the delegate can be bound to handler types whose
            // args are reference types, such as EventHandler<TextChangedEventArgs>.
            handler = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEvent)).CreateDelegate(eventInfo.EventHandlerType, this);
            eventInfo.AddEventHandler(bindable, handler);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            // Removes the very delegate added on attach; a newly built delegate would not unhook
            // it.
            eventInfo?.RemoveEventHandler(bindable, handler);
            bindable.BindingContextChanged -= OnBindingContextChanged;
            view = null;
            base.OnDetachingFrom(bindable);
        }

        void OnBindingContextChanged(object sender, EventArgs e) => BindingContext = view?.BindingContext;

        void OnEvent(object sender, object eventArgs)
        {
            if (Command?.CanExecute(eventArgs) ?? false)
                Command.Execute(eventArgs);
        }
    }
}
