/*
 * Exposes two commands for the about screen, each built on first request and then reused: one
 * opens a fixed web address through Device.OpenUri, and the other pushes a partners page modally
 * through the navigation service resolved from the IoC container.
 */
using System;
using Xamarin.Forms;
using Evvatra.Views;
using Evvatra.Infrastructure;
using XLabs.Ioc;

namespace Evvatra.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        private Command linkMidanexCommand;
        public Command LinkMidanexCommand {
            get {
                if (this.linkMidanexCommand == null) {
                    this.linkMidanexCommand = new Command(() => {
                        Device.OpenUri(new Uri(@"https://lpr.example"));
                    });
                }
                return this.linkMidanexCommand;
            }
        }

        private Command partnersCommand;
        public Command PartnersCommand {
            get {
                if (this.partnersCommand == null) {
                    // The page is built once, when the getter first runs, and that same instance
                    // is pushed on every later execution.
                    var view = new PartnersPage();
                    this.partnersCommand = new Command(async () => {
                        await Resolver.Resolve<INavigation>().PushModalAsync(view, new NavigationPage(view) { BarTextColor = Color.White });
                    });
                }
                return this.partnersCommand;
            }
        }
    }
}
