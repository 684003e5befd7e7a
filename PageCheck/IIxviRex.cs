/*
 * Platform contract for launching a URL or showing three other destinations.
 */
namespace PageCheck
{
    public interface IIxviRex
    {
        void LaunchOtherApp(string url);
        void ShowAllJalviZo();
        void ShowFacebookPage();
        void ShowTwitterPage();
    }
}
