using Plugin.InAppBilling;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Evvatra.Interfaces;

namespace Evvatra.Services
{
    public class PurchaseResult
    {
        public bool Success { get; set; }
        public bool ShowSuccessMessage { get; set; }
    }

    public class PaymentService
    {
        public static async Task<PurchaseResult> MakePurchase(string productId, IDialogManagerService dialogService)
        {
            try
            {
                //You must connect to the Google Play billing service when your app starts
                //The ConnectAsync() method will return true or false to indicate a successful connection
                if (!await CrossInAppBilling.Current.ConnectAsync(true))
                {
                    // The alert is not awaited, so the result returns before the user dismisses
                    // it.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        dialogService.DisplayAlertAsync("Mobile LPR", "Couldn't connect to store. Check your internet connection and try again.", "OK");
                    });
                    
                    return new PurchaseResult { Success = false };                    
                }

                //Check whether item was already purchased
                if (await WasItemPurchased(productId))
                {
                    // An item already owned counts as success without buying again.
                    // ShowSuccessMessage stays false, so only a new purchase gets the success
                    // message.
                    return new PurchaseResult { Success = true };                    
                }

                //Try to purchase item
                var purchase = await CrossInAppBilling.Current.PurchaseAsync(productId, ItemType.InAppPurchase);

                //Possibility that a null came through.
                if (purchase == null)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        //did not purchase
                        dialogService.DisplayAlertAsync("Mobile LPR", "Unable to process payment. Please try again.", "OK");
                    });
                    
                }
                else
                {
                    var token = purchase.PurchaseToken;

                    if (purchase.State == PurchaseState.Purchased)
                    {
                        // If finalizing throws, the catch shows the error alert and the result is
                        // failure, even though the store reported Purchased.
                        await CrossInAppBilling.Current.FinalizePurchaseAsync(token);

                        return new PurchaseResult { Success = true, ShowSuccessMessage = true };                        
                    }
                }
            }
            catch (Exception)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    dialogService.DisplayAlertAsync("Mobile LPR", "An error occured while processing payment. Please try again.", "OK");
                });
            }
            finally
            {
                //You must disconnect from the Google Play Billing service when you're done
                await CrossInAppBilling.Current.DisconnectAsync();
            }

            // Reached when the purchase came back null, ended in a state other than Purchased, or
            // threw. Only the null and exception cases show an alert.
            return new PurchaseResult { Success = false };
        }

        /// <summary>
        /// Expects an open billing connection. MakePurchase calls this only after ConnectAsync
        /// succeeds.
        /// </summary>
        public static async Task<bool> WasItemPurchased(string productId)
        {
            //Get list of all past purchases
            var purchases = await CrossInAppBilling.Current.GetPurchasesAsync(ItemType.InAppPurchase);

            //Check to see if purchased
            if (purchases?.Any(p => p.ProductId == productId) ?? false)
            {
                return true;
            }                

            return false;
        }
    }
}
