/*
 * Platform contract for buying, restoring and prompting the unlock purchase.
 */
namespace PageCheck
{
    public interface IInAppPurchases
    {
        void BuyRemoveAdverts();
        void SetupCallBack(MainAppPage m);
        void RestoreRemoveAdverts();
        string GetPurchasePrompt();
    }
}
