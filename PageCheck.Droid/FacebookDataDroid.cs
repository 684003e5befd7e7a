/*
 * Reads a signed-in user's pages and page details from the Facebook Graph API over plain HTTP and
 * maps the JSON into PC_FacebookAccounts and PC_FacebookPage objects. Both public getters first
 * check AccessToken.CurrentAccessToken for the manage_pages permission. Without it, getAccounts
 * returns an empty list and getPage returns null. getAccounts calls FetchAccounts once, then
 * FetchAccountImageUrl once per page. getPage calls FetchPage and, when a cover exists, downloads
 * the cover image to measure it. The three Fetch methods share one pattern: build a URL from
 * GlobalSettings.FacebookGraphUrl with the user token in the query string, then parse the response
 * stream into a JsonValue.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Json;
using System.Net;
using System.Threading.Tasks;
using Android.Widget;
using Xamarin.Facebook;

namespace PageCheck.Droid
{
    public class FacebookDataDroid : IFacebookData, GraphRequest.ICallback
    {
        public FacebookDataDroid()
        {
        }

        public IntPtr Handle => throw new NotImplementedException();

        public void Dispose()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Builds one PC_FacebookAccounts per entry in the response's data array. Each entry costs
        /// a further request for its picture, so 3 pages make 4 HTTP calls. The list is empty,
        /// never null, when the token is missing or lacks manage_pages.
        /// </summary>
        public async Task<List<PC_FacebookAccounts>> getAccounts()
        {
            List<PC_FacebookAccounts> ret = new List<PC_FacebookAccounts>();

            var account = AccessToken.CurrentAccessToken;
            if (account != null && account.Permissions.Contains("manage_pages"))
            {
                var resposeData = await FetchAccounts(account.Token);
                var data = resposeData["data"];

                for (int i = 0; i < data.Count; i++)
                {
                    PC_FacebookAccounts item = new PC_FacebookAccounts();
                    var item1 = data[i];
                    item.AccessToken = (string)item1["access_token"];
                    item.ID = (string)item1["id"];
                    item.Category = (string)item1["category"];
                    item.Name = (string)item1["name"];

                    // The picture request uses the user token (account.Token), not the page's own
                    // access_token. The URL is read from picture.data.url with no ContainsKey
                    // checks.
                    var pictureData = await FetchAccountImageUrl(account.Token, item.ID);
                    var picture = pictureData["picture"];
                    var data2 = picture["data"];
                    item.PictureUrl = (string)data2["url"];
                    ret.Add(item);

                }
                return ret;
            }

            return ret;
        }

        /// <summary>
        /// Fills a PC_FacebookPage from one FetchPage call. Optional fields are guarded with
        /// ContainsKey. is_published, checkins, can_checkin and fan_count are cast directly and so
        /// are expected in every response.
        /// </summary>
        public async Task<PC_FacebookPage> getPage(string pageId)
        {
            PC_FacebookPage ret = null;

            var account = AccessToken.CurrentAccessToken;
            if (account != null && account.Permissions.Contains("manage_pages"))
            {

                ret = new PC_FacebookPage();
                var item = await FetchPage(account.Token, pageId);
                if (item.ContainsKey("about")) ret.About = (string)item["about"];
                if (item.ContainsKey("category")) ret.Category = (string)item["category"];
                // The empty catch covers a missing cover, a failed download and a null bitmap. Any
                // of these leaves the cover fields partly or wholly unset instead of failing the
                // whole page.
                try
                {
                    var coverData = item["cover"];
                    ret.CoverUrl = (string)coverData["source"];
                    // GetImageBitmapFromUrl makes a blocking WebClient call, so it runs on a
                    // thread-pool thread. Only the bitmap's width and height are kept.
                    var bitMap = await Task.Run(() => GetImageBitmapFromUrl(ret.CoverUrl));
                    ret.CoverWidth = bitMap.Width;
                    ret.CoverHeight = bitMap.Height;
                }
                catch { }

                ret.IsPublished = (bool)item["is_published"];
                if (item.ContainsKey("link")) ret.LinkUrl = (string)item["link"];
                if (item.ContainsKey("website")) ret.WebSiteUrl = (string)item["website"];
                ret.CheckIns = (int)item["checkins"];
                if (item.ContainsKey("single_line_address")) ret.Address = (string)item["single_line_address"];
                ret.CanCheckIn = (bool)item["can_checkin"];
                if (item.ContainsKey("emails"))
                {
                    var emails = item["emails"];
                    // Only presence matters here: any non-empty emails array sets the flag, and an
                    // absent key clears it.
                    ret.HasEmailAddress = emails.Count > 0;
                }
                else ret.HasEmailAddress = false;

                ret.LikeCount = (int)item["fan_count"];

                // Searches albums.data for the album named exactly "Timeline Photos" and stops at
                // the first match. If none matches, TimeLinePhotoCount keeps its default.
                if (item.ContainsKey("albums"))
                {
                    var albums = item["albums"];
                    var data1 = albums["data"];
                    for (int i = 0; i < data1.Count; i++)
                    {
                        var album = data1[i];

                        if ((string)album["name"] == "Timeline Photos")
                        {
                            ret.TimeLinePhotoCount = (int)album["count"];
                            break;
                        }
                    }
                }

                // These three flags depend only on whether the field appears in the response, not
                // on its contents.
                ret.HasVideos = item.ContainsKey("videos");
                ret.HasInstagram = item.ContainsKey("instagram_accounts");
                ret.HasHours = item.ContainsKey("hours");

                return ret;
            }
            else
            {
                return ret;
            }
        }

        /// <summary>
        /// Both GraphRequest callbacks only log the raw response. The Fetch methods use
        /// HttpWebRequest rather than GraphRequest.
        /// </summary>
        public void OnCompleted(GraphResponse p0)
        {
            Console.WriteLine(p0.RawResponse);
        }

        /// <summary>
        /// Requests me/accounts with id, name, link, picture, access_token and category.
        /// JsonValue.Load reads the stream synchronously, so it runs on a thread-pool thread before
        /// the response and stream are disposed.
        /// </summary>
        public async Task<JsonValue> FetchAccounts(string token)
        {
            string URLAuth = GlobalSettings.FacebookGraphUrl + "me/accounts?fields=id,name,link,picture,access_token,category&access_token=" + token;

            var httpWebRequest = (HttpWebRequest)WebRequest.Create(URLAuth);
            using (var response = await httpWebRequest.GetResponseAsync())
            using (var stream = response.GetResponseStream())
            {
                return await Task.Run(() => JsonValue.Load(stream));
            }
        }

        /// <summary>
        /// Same pattern as FetchAccounts for one node id, asking only for its picture field.
        /// </summary>
        public async Task<JsonValue> FetchAccountImageUrl(string token, string id)
        {
            string URLAuth = GlobalSettings.FacebookGraphUrl + id + "?fields=picture&access_token=" + token;

            var httpWebRequest = (HttpWebRequest)WebRequest.Create(URLAuth);
            using (var response = await httpWebRequest.GetResponseAsync())
            using (var stream = response.GetResponseStream())
            {
                return await Task.Run(() => JsonValue.Load(stream));
            }
        }

        /// <summary>
        /// Same pattern again. It asks for every field getPage reads, plus verification_status,
        /// has_added_app, products and place_type, which getPage does not read.
        /// </summary>
        public async Task<JsonValue> FetchPage(string token, string pageID)
        {
            string URLAuth = GlobalSettings.FacebookGraphUrl + pageID + "?fields=is_published,verification_status,can_checkin,about,category,checkins,cover,fan_count,link,website,single_line_address,instagram_accounts,emails,has_added_app,products,hours,albums,videos,place_type&access_token=" + token;

            var httpWebRequest = (HttpWebRequest)WebRequest.Create(URLAuth);
            using (var response = await httpWebRequest.GetResponseAsync())
            using (var stream = response.GetResponseStream())
            {
                return await Task.Run(() => JsonValue.Load(stream));
            }
        }

        public void OnCompleted(Org.Json.JSONObject p0, GraphResponse p1)
        {
            Console.WriteLine(p1.RawResponse);
        }

        /// <summary>
        /// Returns null when url is the literal text "null" or the download is empty. Otherwise it
        /// decodes the bytes into a Bitmap. DownloadData blocks, so callers run this off the
        /// calling thread.
        /// </summary>
        private Android.Graphics.Bitmap GetImageBitmapFromUrl(string url)
        {
            Android.Graphics.Bitmap imageBitmap = null;

            if (url != "null")
            {
                using (var webClient = new System.Net.WebClient())
                {
                    var imageBytes = webClient.DownloadData(url);
                    if (imageBytes != null && imageBytes.Length > 0)
                    {
                        imageBitmap = Android.Graphics.BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                    }
                }
            }
            return imageBitmap;
        }
    }
}
