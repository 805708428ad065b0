// Stand-in for the renderers of the Android head: prints the page the user would see, one
// numbered line per visible element, and carries out typed taps on it (shared/DESIGN.md, "The
// text screen"). It also sends the Appearing and Disappearing a platform sends as pages change.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Maps;
using Evvatra.Controls;

namespace Evvatra.Host
{
    public class TextScreen
    {
        class Item
        {
            public string Kind;
            public string Text;
            public string Line;
            public Element Element;
            public Action Tap;
        }

        readonly List<AlertArguments> alerts = new List<AlertArguments>();
        List<Page> shown = new List<Page>();
        List<Item> items = new List<Item>();

        public TextScreen()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) =>
            {
                lock (alerts)
                    alerts.Add(alert);
            });
        }

        public void Close() => MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);

        static Page Root
        {
            get
            {
                var main = Application.Current.MainPage;
                return main.Navigation.ModalStack.LastOrDefault() ?? main;
            }
        }

        /// <summary>The pages from the top one down to the one in view.</summary>
        static List<Page> Chain()
        {
            var chain = new List<Page>();
            for (var page = Root; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
                chain.Add(page);
            return chain;
        }

        /// <summary>Sends Disappearing to pages no longer in view and Appearing to new ones; true when something changed.</summary>
        public bool UpdatePages()
        {
            var chain = Chain();
            foreach (var page in chain.Append(Application.Current.MainPage))
                page.IsPlatformEnabled = true;
            if (chain.SequenceEqual(shown))
                return false;
            foreach (var page in Enumerable.Reverse(shown).Where(p => !chain.Contains(p)))
                page.SendDisappearing();
            var appeared = shown;
            shown = chain;
            foreach (var page in chain.Where(p => !appeared.Contains(p)))
                page.SendAppearing();
            return true;
        }

        public string Render()
        {
            var chain = Chain();
            var leaf = chain.Last();
            var text = new StringBuilder("== " + leaf.Title);
            var tabs = chain.OfType<TabbedPage>().LastOrDefault();
            if (tabs != null)
                text.Append("   [tabs: " + string.Join(" | ", tabs.Children.Select(c => (c == tabs.CurrentPage ? "*" : "") + c.Title)) + "]");
            text.AppendLine();

            items = new List<Item>();
            Walk(leaf);
            foreach (var page in Enumerable.Reverse(chain))
                foreach (var toolbarItem in page.ToolbarItems)
                    Add("toolbar", toolbarItem.Text, null, toolbarItem, () => ((IMenuItemController)toolbarItem).Activate());

            foreach (var item in items.Select((it, i) => (it, i)))
                text.AppendLine($"{item.i + 1,2} {item.it.Kind,-6} {item.it.Line}");
            lock (alerts)
                foreach (var alert in alerts)
                    text.AppendLine($"ALERT \"{alert.Title}\" \"{alert.Message}\"" + (alert.Accept != null ? $" [{alert.Accept}]" : "") + (alert.Cancel != null ? $" [{alert.Cancel}]" : ""));
            return text.ToString();
        }

        void Add(string kind, string text, string state, Element element, Action tap = null)
        {
            text = text?.Replace("\n", " ").Trim() ?? string.Empty;
            items.Add(new Item { Kind = kind, Text = text, Line = $"\"{text}\"" + (state == null ? "" : " " + state), Element = element, Tap = tap ?? TapOf(element) });
        }

        /// <summary>The tap of the nearest TapGestureRecognizer on the element or an ancestor.</summary>
        static Action TapOf(Element element)
        {
            for (var e = element as View; e != null; e = e.Parent as View)
            {
                var recognizer = e.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (recognizer != null)
                {
                    var view = e;
                    return () => recognizer.SendTapped(view);
                }
            }
            return null;
        }

        void Walk(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;

            // Any element not matched below, such as a BoxView or an ActivityIndicator, gives no
            // line, though Android would draw it.
            switch (element)
            {
                case ContentPage page:
                    Walk(page.Content);
                    break;
                case Label label:
                    var labelText = label.FormattedText?.ToString() ?? label.Text;
                    if (!string.IsNullOrWhiteSpace(labelText))
                        Add("label", labelText, null, label);
                    break;
                case SearchBar search:
                    Add("search", search.Placeholder, $"\"{search.Text}\"", search);
                    break;
                case Entry entry:
                    Add("entry", entry.Placeholder, $"\"{(entry.IsPassword && !string.IsNullOrEmpty(entry.Text) ? "****" : entry.Text)}\"", entry);
                    break;
                case Editor editor:
                    Add("editor", editor.Placeholder, $"\"{editor.Text}\"", editor);
                    break;
                case Switch toggle:
                    Add("switch", NearestLabel(toggle), toggle.IsToggled ? "on" : "off", toggle);
                    break;
                case CheckBox check:
                    Add("check", NearestLabel(check), check.IsChecked ? "on" : "off", check);
                    break;
                case Picker picker:
                    Add("picker", picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : picker.Title, null, picker);
                    break;
                case DatePicker date:
                    Add("date", date.Date.ToString("d", CultureInfo.InvariantCulture), null, date);
                    break;
                case Button button:
                    Add("button", button.Text, null, button, () => ((IButtonController)button).SendClicked());
                    break;
                case ImageButton imageButton:
                    Add("imgbtn", $"{NearestLabel(imageButton)} ({(imageButton.Source as FileImageSource)?.File})".Trim(), null, imageButton, () => ((IButtonController)imageButton).SendClicked());
                    break;
                case Image image:
                    if (TapOf(image) != null)
                        Add("image", (image.Source as FileImageSource)?.File ?? (image.Source != null ? "photo" : ""), null, image);
                    break;
                case ListView list:
                    // Every templated row is listed, unlike Android's list, where only the rows on
                    // screen get views.
                    var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    for (int i = 0; i < cells.Count; i++)
                    {
                        var cell = cells[i];
                        var index = i;
                        Add("row", string.Join(" | ", Texts(cell)), null, cell, () => list.NotifyRowTapped(index, cell));
                    }
                    break;
                case TableView table:
                    foreach (var section in table.Root)
                    {
                        if (!string.IsNullOrEmpty(section.Title))
                            Add("label", section.Title, null, null);
                        foreach (var cell in section)
                            Walk(cell);
                    }
                    break;
                case ViewCell viewCell:
                    Walk(viewCell.View);
                    break;
                case SwitchCell switchCell:
                    Add("switch", switchCell.Text, switchCell.On ? "on" : "off", switchCell);
                    break;
                case TextCell textCell:
                    Add("cell", textCell.Text, textCell.Detail, textCell);
                    break;
                case AdControlView _:
                    Add("ad", "advert", null, element);
                    break;
                case VideoPlayer video:
                    Add("video", video.SourceUrl, null, video);
                    break;
                case Map map:
                    var region = map.VisibleRegion;
                    Add("map", region == null ? "" : string.Format(CultureInfo.InvariantCulture, "{0:F5}, {1:F5}", region.Center.Latitude, region.Center.Longitude),
                        string.Join(" ", map.Pins.Select(p => $"[{p.Label}]")), map);
                    break;
                case ScrollView scroll:
                    Walk(scroll.Content);
                    break;
                case ContentView content:
                    Walk(content.Content);
                    break;
                case Layout<View> layout:
                    foreach (var child in layout.Children)
                        Walk(child);
                    break;
            }
        }

        /// <summary>The texts a list row shows.</summary>
        static IEnumerable<string> Texts(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                yield break;
            if (element is Label label && !string.IsNullOrWhiteSpace(label.Text))
                yield return label.Text;
            if (element is CheckBox check)
                yield return check.IsChecked ? "[x]" : "[ ]";
            foreach (var child in ((IElementController)element).LogicalChildren.SelectMany(Texts))
                yield return child;
        }

        /// <summary>The first label in the nearest cell or grid around the view.</summary>
        static string NearestLabel(View view)
        {
            Element child = view;
            for (var parent = view.Parent; parent is View container; child = parent, parent = parent.Parent)
            {
                // In a grid, the label on the same row comes first.
                var row = container is Grid ? Grid.GetRow(child) : -1;
                var candidates = container is Grid grid ? grid.Children.Where(c => Grid.GetRow(c) == row).SelectMany(c => new[] { c }.Concat(Descendants(c))).Concat(Descendants(grid)) : Descendants(container);
                var label = candidates.OfType<Label>().FirstOrDefault(l => l.IsVisible && !string.IsNullOrWhiteSpace(l.Text));
                if (label != null)
                    return label.Text;
                if (container is Grid || container.Parent is Cell)
                    break;
            }
            return null;
        }

        static IEnumerable<Element> Descendants(Element element) =>
            ((IElementController)element).LogicalChildren.SelectMany(c => new[] { c }.Concat(Descendants(c)));

        Item Find(string what, Func<Item, bool> accepts)
        {
            var candidates = items.Where(accepts).ToList();
            if (int.TryParse(what, out var number))
                return number >= 1 && number <= items.Count && accepts(items[number - 1]) ? items[number - 1] : null;
            return candidates.FirstOrDefault(i => string.Equals(i.Text, what, StringComparison.OrdinalIgnoreCase))
                ?? candidates.FirstOrDefault(i => i.Text.IndexOf(what, StringComparison.OrdinalIgnoreCase) >= 0);
        }

        /// <summary>Carries out one command; returns an error text, or null.</summary>
        public string Execute(string verb, string target, string value)
        {
            Item item;
            switch (verb)
            {
                case "tap":
                    item = Find(target, i => i.Tap != null);
                    if (item == null)
                        return "nothing to tap: " + target;
                    item.Tap();
                    return null;
                case "type":
                    item = Find(target, i => i.Element is InputView || i.Element is SearchBar);
                    if (item == null)
                        return "no field: " + target;
                    // The text is set at once, which raises TextChanged but no Focused, Unfocused
                    // or Completed, unlike typing on Android, where the keyboard's action key
                    // sends Completed.
                    if (item.Element is InputView input)
                        input.Text = value;
                    else
                        ((SearchBar)item.Element).Text = value;
                    return null;
                case "toggle":
                    item = Find(target, i => i.Element is Switch || i.Element is CheckBox || i.Element is SwitchCell);
                    if (item == null)
                        return "no switch: " + target;
                    if (item.Element is Switch toggle)
                        toggle.IsToggled = !toggle.IsToggled;
                    else if (item.Element is CheckBox check)
                        check.IsChecked = !check.IsChecked;
                    else
                        ((SwitchCell)item.Element).On = !((SwitchCell)item.Element).On;
                    return null;
                case "pick":
                    item = Find(target, i => i.Element is Picker);
                    if (item == null)
                        return "no picker: " + target;
                    var picker = (Picker)item.Element;
                    var index = picker.Items.IndexOf(picker.Items.FirstOrDefault(t => string.Equals(t, value, StringComparison.OrdinalIgnoreCase))
                        ?? picker.Items.FirstOrDefault(t => t.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0));
                    if (index < 0)
                        return "no such item: " + value;
                    // The index is set directly, where Android would first show a dialog with the
                    // items.
                    picker.SelectedIndex = index;
                    return null;
                case "tab":
                    var tabs = Chain().OfType<TabbedPage>().LastOrDefault();
                    var tab = tabs?.Children.FirstOrDefault(c => string.Equals(c.Title, target, StringComparison.OrdinalIgnoreCase));
                    if (tab == null)
                        return "no tab: " + target;
                    tabs.CurrentPage = tab;
                    return null;
                case "back":
                    var root = Root;
                    // When the top page does not handle back and no modal is open, nothing more
                    // happens, unlike Android, where an unhandled back press on the main page
                    // leaves the activity.
                    if (!root.SendBackButtonPressed() && root != Application.Current.MainPage)
                        Application.Current.MainPage.Navigation.PopModalAsync();
                    return null;
                case "accept":
                case "cancel":
                    AlertArguments alert;
                    // Alerts are queued and listed rather than shown as Android dialogs; accept
                    // and cancel answer the oldest, and accept on an alert without an Accept
                    // button answers false, as its cancel button would.
                    lock (alerts)
                    {
                        alert = alerts.FirstOrDefault();
                        if (alert == null)
                            return "no alert";
                        alerts.Remove(alert);
                    }
                    alert.SetResult(verb == "accept" && alert.Accept != null);
                    return null;
                default:
                    return "unknown command: " + verb;
            }
        }
    }
}
