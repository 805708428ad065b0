// Stand-in for Plugin.InAppBilling (the app store), which NuGet does not serve. It connects and
// nothing is bought: PurchaseAsync answers null (unpaid) unless a test's own call set
// AnswerPaidForTests, then it returns a purchased item and remembers it.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public enum ItemType { InAppPurchase, Subscription }

    public enum PurchaseState { Unknown, Purchased, Canceled }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }
        public string PurchaseToken { get; set; }
        public PurchaseState State { get; set; }
    }

    public class InAppBilling
    {
        static readonly List<InAppBillingPurchase> purchases = new List<InAppBillingPurchase>();
        static bool answerPaid;

        /// <summary>
        /// Only a test sets this; no start, setting or host option does. Set back to false, the
        /// store also forgets what was bought meanwhile.
        /// </summary>
        public static bool AnswerPaidForTests
        {
            get => answerPaid;
            set
            {
                answerPaid = value;
                if (!value)
                    lock (purchases)
                        purchases.Clear();
            }
        }

        public Task<bool> ConnectAsync(bool enablePendingPurchases = true) => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
        {
            lock (purchases)
                return Task.FromResult<IEnumerable<InAppBillingPurchase>>(purchases.ToList());
        }

        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType)
        {
            if (!answerPaid)
                return Task.FromResult<InAppBillingPurchase>(null);

            var purchase = new InAppBillingPurchase { ProductId = productId, PurchaseToken = System.Guid.NewGuid().ToString(), State = PurchaseState.Purchased };
            lock (purchases)
                purchases.Add(purchase);
            return Task.FromResult(purchase);
        }

        public Task<bool> FinalizePurchaseAsync(string purchaseToken)
        {
            lock (purchases)
                return Task.FromResult(purchases.Any(p => p.PurchaseToken == purchaseToken));
        }
    }

    public static class CrossInAppBilling
    {
        public static InAppBilling Current { get; } = new InAppBilling();
    }
}
