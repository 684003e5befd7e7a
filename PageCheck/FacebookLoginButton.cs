/*
 * Button subclass that Android maps to its own renderer.
 */
using Xamarin.Forms;

namespace PageCheck
{
    public class FacebookLoginButton : Button
    {
    }
}
