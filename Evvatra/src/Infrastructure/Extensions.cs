/*
 * Pushes navigationPage as a modal and, on iOS only, pops the top modal when page disappears.
 */
using System;
using Xamarin.Forms;

namespace Evvatra.Infrastructure
{
    public static class Extensions
    {
        public static async System.Threading.Tasks.Task PushModalAsync(this INavigation navigation, Page page,Page navigationPage)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Set to null first so the lambda can name itself and unsubscribe after one pop.
                EventHandler myDelegate = null;
                myDelegate = async (object sender, EventArgs e) =>
                {
                    try
                    {
                        // Skips the pop when no modal remains, so PopModalAsync is not called on
                        // an empty stack.
                        if (navigation.ModalStack.Count > 0)
                        {
                            await navigation.PopModalAsync();
                        }

                        page.Disappearing -= myDelegate;
                    }
                    catch
                    {
                        //ignore
                    }
                };
                page.Disappearing += myDelegate;
            }
            await navigation.PushModalAsync(navigationPage);
        }
    }
}
