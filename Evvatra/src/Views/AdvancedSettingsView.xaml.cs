/*
 * Code-behind for a settings page: when a switch toggles, it publishes its table view through a
 * static property and then broadcasts a refresh message. When the page disappears, it resets the
 * tooltip flag on seven labels.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;
using Evvatra.Controls;

namespace Evvatra.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AdvancedSettingsView : ContentPage
    {
        /// <summary>
        /// The property is static, so every instance shares it; it holds the table from the latest
        /// toggle and stays null until a switch fires.
        /// </summary>
        public static ExtendedTableView ExtendedTableView { get; private set; }

        public AdvancedSettingsView()
        {
            InitializeComponent();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ResetTooltip(lbBlack);
            ResetTooltip(lbWhite);
            ResetTooltip(lbWeb);
            ResetTooltip(lbEmail);
            ResetTooltip(lbStreaming);
            ResetTooltip(lbZoom);
            ResetTooltip(lbLand);
        }

        void ResetTooltip(View view)
        {
            // Only labels that already have a tooltip are reset, and the flag ends as true.
            if (TooltipEffect.GetHasTooltip(view))
            {
                TooltipEffect.SetHasTooltip(view, false);
                TooltipEffect.SetHasTooltip(view, true);
            }
        }

        async void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            //Repaint whole tableview if editor or entry is shown or hidden
            ExtendedTableView = tableView;
            // The 100 ms wait sends "RefeshList" after this toggle handler has yielded.
            await Task.Delay(100);
            MessagingCenter.Send(tableView, "RefeshList");
        }
    }
}
