/*
 * Root page: lists the accounts from getAccounts and opens a health-check results page for a
 * tapped row. The constructor stores the three platform services, registers itself for purchase
 * callbacks, and installs App.PostSuccessFacebookAction so a successful Facebook login fills the
 * list. Results pages reach Facebook data through GetPageData and unlocking through HandleIAP, and
 * IAPCallBack tells every page in CheckIAPRefresh to refresh when the purchase object calls back.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PageCheck
{
    public partial class MainAppPage : ContentPage
    {
        public List<PageCheckResults> CheckIAPRefresh = new List<PageCheckResults>();

        IFacebookData facebookData;
        IInAppPurchases inAppPurchases;
        IIxviRex ixviRex;

        public MainAppPage(IFacebookData facebookData, IInAppPurchases inAppPurchases, IIxviRex ixviRex)
        {
            InitializeComponent();

            this.facebookData = facebookData;
            this.inAppPurchases = inAppPurchases;
            this.ixviRex = ixviRex;

            inAppPurchases.SetupCallBack(this);

            // The token argument is ignored; the list's items are replaced each time a login
            // succeeds.
            App.PostSuccessFacebookAction = async token =>
            {
                lstPages.ItemsSource = await facebookData.getAccounts();
            };
        }

        public Task<PC_FacebookPage> GetPageData(string pageId)
        {
            return facebookData.getPage(pageId);
        }

        public async void HandleIAP()
        {
            // BuyRemoveAdverts runs only when the user accepts the alert; Cancel does nothing.
            if (await DisplayAlert("Unlock", inAppPurchases.GetPurchasePrompt(), "Buy", "Cancel"))
            {
                inAppPurchases.BuyRemoveAdverts();
            }
        }

        public void IAPCallBack()
        {
            foreach (var page in CheckIAPRefresh)
            {
                page.IAPRefresh();
            }
        }

        void HandlePage_Tapped(object sender, ItemTappedEventArgs e)
        {
            var account = (PC_FacebookAccounts)e.Item;
            Navigation.PushAsync(new PageCheckResults(this, account.ID));
        }

        void HandleRestore_Clicked(object sender, EventArgs e)
        {
            inAppPurchases.RestoreRemoveAdverts();
        }

        void HandleMoreApps_Clicked(object sender, EventArgs e)
        {
            ixviRex.ShowAllJalviZo();
        }

        void HandleLikeUs_Clicked(object sender, EventArgs e)
        {
            ixviRex.ShowFacebookPage();
        }
    }
}
