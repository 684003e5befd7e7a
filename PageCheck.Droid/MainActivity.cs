/*
 * Android entry activity: OnCreate publishes itself and a new Facebook callback manager through
 * static fields, initialises Forms, then loads the shared App with the Android implementations of
 * its three services. OnActivityResult passes every result to the callback manager first and then
 * to the purchase object.
 */
using Android.App;
using Android.Content;
using Android.OS;
using PageCheck;
using PageCheck.Droid;
using Xamarin.Facebook;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(FacebookLoginButton), typeof(FacebookLoginButtonRendererAndroid))]

namespace PageCheck.Droid
{
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// Holds the most recently created activity; each OnCreate overwrites it.
        /// </summary>
        public static MainActivity mainActivity;
        public static ICallbackManager CallbackManager;

        InAppPurchasesDroid inAppPurchases;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            mainActivity = this;
            CallbackManager = CallbackManagerFactory.Create();

            Forms.Init(this, bundle);

            inAppPurchases = new InAppPurchasesDroid();
            LoadApplication(new App(new FacebookDataDroid(), inAppPurchases, new IxviRexDroid()));
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            CallbackManager.OnActivityResult(requestCode, (int)resultCode, data);
            inAppPurchases.OnActivityResult(requestCode, resultCode, data);
        }
    }
}
