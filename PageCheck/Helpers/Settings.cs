/*
 * Process-wide unlock flag, read by PageHealthResult to decide whether advice shows.
 */
namespace PageCheck.Helpers
{
    public static class Settings
    {
        public static bool PageInsightsUnlocked;
    }
}
