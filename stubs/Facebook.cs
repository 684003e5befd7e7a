// Stand-in for Facebook's SDK and its sign-in. A login starts an activity for the host to answer:
// Ok with the user's token in the intent logs that user in with the permissions that were asked.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Xamarin.Facebook.Login;

namespace Xamarin.Facebook
{
    public class AccessToken : Java.Lang.Object
    {
        public static AccessToken CurrentAccessToken { get; set; }

        public AccessToken(string token, ICollection<string> permissions)
        {
            Token = token;
            Permissions = permissions;
        }

        public string Token { get; }
        public ICollection<string> Permissions { get; }
    }

    public class FacebookException : Exception { }

    public interface IFacebookCallback
    {
        void OnCancel();
        void OnError(FacebookException error);
        void OnSuccess(Java.Lang.Object result);
    }

    public interface ICallbackManager
    {
        bool OnActivityResult(int requestCode, int resultCode, Intent data);
    }

    public static class CallbackManagerFactory
    {
        public static ICallbackManager Create() => new LoginCallbackManager();
    }

    class LoginCallbackManager : ICallbackManager
    {
        internal IFacebookCallback Callback;

        public bool OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            if (requestCode != LoginManager.RequestCode || Callback == null) return false;
            if (resultCode == (int)Result.Ok)
            {
                // Grants every requested permission, unlike Facebook, where the user may decline
                // some.
                AccessToken.CurrentAccessToken = new AccessToken(data.GetStringExtra(LoginManager.TokenExtra), LoginManager.Instance.Permissions);
                Callback.OnSuccess(new LoginResult(AccessToken.CurrentAccessToken));
            }
            else Callback.OnCancel();
            return true;
        }
    }

    public class GraphRequest
    {
        public interface ICallback
        {
            void OnCompleted(GraphResponse p0);
        }
    }

    public class GraphResponse
    {
        public string RawResponse { get; set; }
    }
}

namespace Xamarin.Facebook.Login
{
    public class LoginResult : Java.Lang.Object
    {
        public LoginResult(AccessToken accessToken) => AccessToken = accessToken;

        public AccessToken AccessToken { get; }
    }

    public class LoginManager
    {
        public const int RequestCode = 64206;
        public const string TokenExtra = "access_token";

        public static LoginManager Instance { get; } = new LoginManager();

        internal string[] Permissions = new string[0];

        public void LogInWithPublishPermissions(Activity activity, IEnumerable<string> permissions)
        {
            Permissions = permissions.ToArray();
            // Shows no login screen: it only asks the host to answer this request code, unlike the
            // real SDK's login activity.
            activity.StartActivityForResult(new Intent(), RequestCode);
        }
    }
}

namespace Xamarin.Facebook.Login.Widget
{
    public class LoginButton : Android.Widget.Button
    {
        public LoginButton(Context context) : base(context) { }

        public void RegisterCallback(ICallbackManager callbackManager, IFacebookCallback callback)
        {
            ((LoginCallbackManager)callbackManager).Callback = callback;
        }
    }
}
