/*
 * Forms application whose root is a navigation page around MainAppPage, which gets the three
 * platform services.
 */
using System;
using Xamarin.Forms;

namespace PageCheck
{
    public class App : Application
    {
        public static Action<string> PostSuccessFacebookAction;

        public App(IFacebookData facebookData, IInAppPurchases inAppPurchases, IIxviRex ixviRex)
        {
            MainPage = new NavigationPage(new MainAppPage(facebookData, inAppPurchases, ixviRex));
        }
    }
}
