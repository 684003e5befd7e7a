/*
 * A Xamarin.Forms Android button renderer that adds no behaviour of its own: its OnDraw only calls
 * the base drawing.
 */
using Android.Graphics;
using Xamarin.Forms.Platform.Android;

namespace AskGoogleHome.Droid
{
    public class FlatButtonRenderer : ButtonRenderer
    {
        public FlatButtonRenderer() : base()
        {
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
        }
    }
}
