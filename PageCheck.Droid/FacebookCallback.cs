/*
 * Adapts the Facebook SDK's Java callback interface to C# delegates: each callback invokes the
 * matching Handle property if it is set, and OnSuccess casts the Java result to TResult first.
 */
using Xamarin.Facebook;

using System;
using Android.Runtime;


namespace PageCheck.Droid
{
    public class FacebookCallback<TResult> : Java.Lang.Object, IFacebookCallback where TResult : Java.Lang.Object
    {
        public Action HandleCancel { get; set; }
        public Action<FacebookException> HandleError { get; set; }
        public Action<TResult> HandleSuccess { get; set; }

        public void OnCancel()
        {
            HandleCancel?.Invoke();
        }

        public void OnError(FacebookException error)
        {
            HandleError?.Invoke(error);
        }

        public void OnSuccess(Java.Lang.Object result)
        {
            HandleSuccess?.Invoke(result.JavaCast<TResult>());
        }
    }
}
