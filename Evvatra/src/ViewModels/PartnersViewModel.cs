/*
 * Gives each partner its own command that opens a fixed web address in the platform's default
 * handler; each command is created on its first read and reused afterwards.
 */
using System;
using Xamarin.Forms;
using Evvatra.Infrastructure;

namespace Evvatra.ViewModels
{
    public class PartnersViewModel : BaseViewModel
    {
        Command linkPlatespottingCommand;
        public Command LinkPlatespottingCommand
        {
            get
            {
                // Lazy creation means a binding reading the property more than once still gets one
                // Command instance.
                if (linkPlatespottingCommand == null)
                {
                    linkPlatespottingCommand = new Command(() =>
                    {
                        // Device.OpenUri hands the address to the operating system, so the app
                        // itself loads no page.
                        Device.OpenUri(new Uri("http://partner-one.example"));
                    });
                }
                return linkPlatespottingCommand;
            }
        }

        Command linkFRCommand;
        public Command LinkFRCommand
        {
            get
            {
                // Built the same way as LinkPlatespottingCommand, with a different fixed address.
                if (linkFRCommand == null)
                {
                    linkFRCommand = new Command(() =>
                    {
                        Device.OpenUri(new Uri("http://partner-two.example/index-english.html"));
                    });
                }
                return linkFRCommand;
            }
        }

        Command linkUKCommand;
        public Command LinkUKCommand
        {
            get
            {
                // Same lazy pattern; the Uri is built only when the command runs.
                if (linkUKCommand == null)
                {
                    linkUKCommand = new Command(() =>
                    {
                        Device.OpenUri(new Uri("http://www.partner-three.example"));
                    });
                }
                return linkUKCommand;
            }
        }

        Command linkCHCommand;
        public Command LinkCHCommand
        {
            get
            {
                // Same lazy pattern, using an HTTPS address.
                if (linkCHCommand == null)
                {
                    linkCHCommand = new Command(() =>
                    {
                        Device.OpenUri(new Uri("https://www.partner-four.example"));
                    });
                }
                return linkCHCommand;
            }
        }

        Command linkESCommand;
        public Command LinkESCommand
        {
            get
            {
                // Same lazy pattern and fixed-address behavior as the commands above.
                if (linkESCommand == null)
                {
                    linkESCommand = new Command(() =>
                    {
                        Device.OpenUri(new Uri("http://partner-five.example"));
                    });
                }
                return linkESCommand;
            }
        }

        Command linkSECommand;
        public Command LinkSECommand
        {
            get
            {
                // Same lazy pattern; each property keeps its own backing field, so the commands
                // never share state.
                if (linkSECommand == null)
                {
                    linkSECommand = new Command(() =>
                    {
                        Device.OpenUri(new Uri("http://www.partner-six.example"));
                    });
                }
                return linkSECommand;
            }
        }
    }
}
