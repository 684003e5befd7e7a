/*
 * Page details that PageHealthCheck turns into pass/fail rules: strings count as present when
 * non-empty, counts when above zero, and the cover needs at least 400 by 150 pixels.
 */
namespace PageCheck
{
    public class PC_FacebookPage
    {
        public string About { get; set; }
        public string Category { get; set; }
        public string CoverUrl { get; set; }
        public int CoverWidth { get; set; }
        public int CoverHeight { get; set; }
        public bool IsPublished { get; set; }
        public string LinkUrl { get; set; }
        public string WebSiteUrl { get; set; }
        public int CheckIns { get; set; }
        public string Address { get; set; }
        public bool CanCheckIn { get; set; }
        public bool HasEmailAddress { get; set; }
        public int LikeCount { get; set; }
        public int TimeLinePhotoCount { get; set; }
        public bool HasVideos { get; set; }
        public bool HasInstagram { get; set; }
        public bool HasHours { get; set; }
    }
}
