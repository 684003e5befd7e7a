/*
 * Turns a fetched page into fourteen named pass/fail rules, each with fix-it advice, and keeps
 * counts of passes and failures. PopulateResults resets the list and both counts first, so calling
 * it again rebuilds rather than appends. Add records each rule and bumps exactly one counter, so
 * after PopulateResults totTick plus totCross equals the number of rules. PageHealthResult renders
 * a row as a tick or cross, hiding the advice until Settings.PageInsightsUnlocked is set.
 */
using System.Collections.Generic;
using PageCheck.Helpers;

namespace PageCheck
{
    public class PageHealthCheck
    {
        public List<PageHealthResult> results = new List<PageHealthResult>();
        public int totTick;
        public int totCross;

        public void PopulateResults(PC_FacebookPage page)
        {
            results = new List<PageHealthResult>();
            totTick = 0;
            totCross = 0;

            Add("Published", page.IsPublished, "Publish the page in its settings so that people can see it.");
            Add("About", !string.IsNullOrEmpty(page.About), "Write a short description in the page's About section.");
            Add("Category", !string.IsNullOrEmpty(page.Category), "Choose the category that best fits your business.");
            // Needs a URL and both sizes at their minimum or above: 400 x 150 passes, 399 x 150
            // fails, and 820 x 312 without a URL fails.
            Add("Cover photo", !string.IsNullOrEmpty(page.CoverUrl) && page.CoverWidth >= 400 && page.CoverHeight >= 150, "Upload a cover photo of at least 400 x 150 pixels.");
            Add("Website", !string.IsNullOrEmpty(page.WebSiteUrl), "Add your website's address to the page.");
            Add("Address", !string.IsNullOrEmpty(page.Address), "Add your street address so that people can find you.");
            Add("Check-ins enabled", page.CanCheckIn, "Turn on check-ins by adding a location to the page.");
            Add("Check-ins", page.CheckIns > 0, "Ask your customers to check in when they visit.");
            Add("Email", page.HasEmailAddress, "Add an email address that people can contact you on.");
            Add("Opening hours", page.HasHours, "Add your opening hours.");
            Add("Timeline photos", page.TimeLinePhotoCount > 0, "Post photos to the page's timeline.");
            Add("Videos", page.HasVideos, "Upload a video to the page.");
            Add("Instagram", page.HasInstagram, "Connect your Instagram account to the page.");
            Add("Likes", page.LikeCount > 0, "Invite your friends to like the page.");
        }

        void Add(string rule, bool passed, string advice)
        {
            results.Add(new PageHealthResult { Rule = rule, Passed = passed, Advice = advice });
            if (passed) totTick++;
            else totCross++;
        }
    }

    public class PageHealthResult
    {
        public string Rule;
        public bool Passed;
        public string Advice;

        public override string ToString()
        {
            if (Passed) return "✔ " + Rule;
            // The unlock flag is read on every call, so rows rendered again after an unlock show
            // the advice.
            return "✘ " + Rule + " — " + (Settings.PageInsightsUnlocked ? Advice : "unlock to see how to fix");
        }
    }
}
