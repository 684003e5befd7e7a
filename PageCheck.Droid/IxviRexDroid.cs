/*
 * Opens external destinations with ACTION_VIEW intents started from Xamarin.Forms.Forms.Context.
 * The targets are any URL passed in, a fixed store developer listing, and a fixed Facebook page.
 */
using System;
using Android.Content;
using Android.Net;

namespace PageCheck.Droid
{
    public class IxviRexDroid : IIxviRex
    {
        public IxviRexDroid()
        {
        }

        /// <summary>
        /// The url must parse into a URI that some installed app can view. Nothing here catches a
        /// failure to start the activity.
        /// </summary>
        public void LaunchOtherApp(string url)
        {

            var uri = Android.Net.Uri.Parse(url);
            var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);
            Xamarin.Forms.Forms.Context.StartActivity(intent);


        }

        public void ShowAllJalviZo()
        {
            var uri = Android.Net.Uri.Parse("https://play.google.com/store/apps/developer?id=Sample+Studio");
            var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);
            Xamarin.Forms.Forms.Context.StartActivity(intent);
        }

        public void ShowFacebookPage()
        {
            try
            {
                var uri = Android.Net.Uri.Parse("fb://page/100000000000000");
                var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);
                intent.AddFlags(ActivityFlags.NewTask);
                Xamarin.Forms.Forms.Context.StartActivity(intent);
            }
            catch (Exception e)
            {
                var intentweb = new Android.Content.Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse("https://www.facebook.com/100000000000000"));
                Xamarin.Forms.Forms.Context.StartActivity(intentweb);
            }

        }

        public void ShowTwitterPage()
        {
            throw new NotImplementedException();
        }
    }
}
