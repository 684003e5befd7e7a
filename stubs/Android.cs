// Stand-in for Android (Xamarin.Android): the few classes that PageCheck's Droid code calls.
// The "device" has a browser and no other app; the host answers activities started for a result.
using System;
using System.Collections.Generic;
using SkiaSharp;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1 }

    public class Activity : Content.Context
    {
        // The request that waits for the host to answer through DispatchActivityResult.
        public int? RequestCode { get; private set; }

        protected virtual void OnCreate(OS.Bundle savedInstanceState) { }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Content.Intent data) { }

        /// <summary>
        /// Only records the request code and starts nothing, unlike Android, which launches the
        /// activity.
        /// </summary>
        public void StartActivityForResult(Content.Intent intent, int requestCode) => RequestCode = requestCode;

        public void PerformCreate(OS.Bundle savedInstanceState) => OnCreate(savedInstanceState);

        public void DispatchActivityResult(int requestCode, Result resultCode, Content.Intent data)
        {
            RequestCode = null;
            OnActivityResult(requestCode, resultCode, data);
        }
    }
}

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000 }

    public class ActivityNotFoundException : Exception { }

    public class Context
    {
        public List<Intent> Opened = new List<Intent>();

        public void StartActivity(Intent intent)
        {
            var scheme = intent.Data?.Scheme;
            // Any intent whose data is not http or https throws here, while Android would start
            // any installed app that handles it.
            if (scheme != "http" && scheme != "https") throw new ActivityNotFoundException();
            Opened.Add(intent);
            Console.WriteLine($"Opened in the browser: {intent.Action} {intent.Data} flags {intent.Flags}");
        }
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        readonly Dictionary<string, string> extras = new Dictionary<string, string>();

        public Intent() { }

        public Intent(string action, Net.Uri data)
        {
            Action = action;
            Data = data;
        }

        public string Action { get; }
        public Net.Uri Data { get; }
        public ActivityFlags Flags { get; private set; }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => extras.TryGetValue(name, out var value) ? value : null;
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly System.Uri uri;

        Uri(System.Uri uri) => this.uri = uri;

        public static Uri Parse(string uriString) => new Uri(new System.Uri(uriString));

        public string Scheme => uri.Scheme;

        public override string ToString() => uri.OriginalString;
    }
}

namespace Android.OS
{
    public class Bundle { }
}

namespace Android.Graphics
{
    public class Canvas { }

    public class Bitmap
    {
        public int Width { get; internal set; }
        public int Height { get; internal set; }
    }

    public static class BitmapFactory
    {
        /// <summary>
        /// Gives only the image's size, with no pixels, unlike Android's decoded bitmap.
        /// </summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            var info = SKBitmap.DecodeBounds(new ReadOnlySpan<byte>(data, offset, length));
            if (info.IsEmpty) return null;
            return new Bitmap { Width = info.Width, Height = info.Height };
        }
    }
}

namespace Android.Runtime
{
    public static class JavaObjectExtensions
    {
        public static T JavaCast<T>(this Java.Lang.Object instance) where T : class => (T)(object)instance;
    }
}

namespace Android.Widget
{
    public class Button
    {
        public Button(Content.Context context) { }
    }
}

namespace Java.Lang
{
    public class Object { }
}

namespace Org.Json
{
    public class JSONObject : Java.Lang.Object { }
}
