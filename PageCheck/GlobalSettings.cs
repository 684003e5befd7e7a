/*
 * Shared settings: the Android product ID, purchase prompt and Graph base URL, all reassignable.
 */
namespace PageCheck
{
    public static class GlobalSettings
    {
        public static string RemoveAdvertsIAPProductIDAndroid = "page_insights";
        public static string IAPPrompt = "Unlock the advice on how to fix each failing rule?";
        public static string FacebookGraphUrl = "https://graph.facebook.com/";
    }
}
