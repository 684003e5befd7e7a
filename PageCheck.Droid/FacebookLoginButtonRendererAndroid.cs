/*
 * Renders a Xamarin.Forms Button as the Facebook SDK LoginButton and drives the manage_pages
 * login. If the current token already has that permission and App.PostSuccessFacebookAction is
 * set, the action receives the token and no native control is created. Otherwise it starts the
 * login at once and registers a FacebookCallback on MainActivity.CallbackManager that passes the
 * new token to the same action. It then installs the LoginButton as the native control.
 */
using System;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using PageCheck.Droid;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;
using Xamarin.Facebook.Login.Widget;

namespace PageCheck.Droid
{
    public class FacebookLoginButtonRendererAndroid : ViewRenderer<Button, LoginButton>
    {
        /// <summary>
        /// Static, so it holds the context of the most recently created renderer, cast to
        /// MainActivity.
        /// </summary>
        private static Android.App.Activity _activity;

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null) return;

            _activity = Context as MainActivity;

            var nativeButton = new LoginButton(Context);

            bool isLoggedIn = false;

            var accessToken = AccessToken.CurrentAccessToken;
            // An existing token counts as logged in only if it carries manage_pages and the
            // post-success action exists. If either is missing, the full login path below runs.
            if (accessToken != null && accessToken.Permissions.Contains("manage_pages"))
            {
                Console.WriteLine("Alerady logged on with permission");

                var postSuccessAction = App.PostSuccessFacebookAction;
                if (postSuccessAction != null)
                {
                    postSuccessAction(accessToken.Token);
                    isLoggedIn = true;
                }
            }

            if (!isLoggedIn)
            {
                LoginManager.Instance.LogInWithPublishPermissions((Context as Android.App.Activity), new string[] { "manage_pages" });

                FacebookCallback<LoginResult> loginCallback = new FacebookCallback<LoginResult>
                {
                    HandleSuccess = loginResult =>
                    {
                        var postSuccessAction = App.PostSuccessFacebookAction;
                        if (postSuccessAction != null)
                        {
                            postSuccessAction(loginResult.AccessToken.Token);
                        }
                    },
                    HandleCancel = () =>
                    {
                        Console.WriteLine("HelloFacebook: Canceled");
                    },
                    HandleError = loginError =>
                    {
                        Console.WriteLine("HelloFacebook: Error: {0}", loginError);
                    }
                };

                nativeButton.RegisterCallback(MainActivity.CallbackManager, loginCallback);
                SetNativeControl(nativeButton);
            }
        }
    }
}
