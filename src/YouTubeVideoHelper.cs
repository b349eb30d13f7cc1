/*
 * Sorts media URLs by host suffix and rewrites some of them before they are loaded. FinesseUrl
 * tries the YouTube, Vimeo and ctv.ca host checks in that order and applies the first matching
 * rewrite, otherwise it returns the input. UserAgentStringFromUrl likewise picks
 * Nexus7UserAgentString for YouTube hosts, the hosts IsAbcComUrl lists and ctv.ca hosts, and the
 * caller's default for anything else. Host checks parse with System.Uri and return false after
 * logging when parsing fails. ID extraction uses regexes, and an empty ID leaves the URL
 * unchanged.
 */
using System;
using System.Text.RegularExpressions;

namespace ElbeRel
{
    public class YouTubeVideoHelper
    {
        /// <summary>
        /// UserAgentStringFromUrl returns this fixed string for every host it recognises, in place
        /// of the caller's default.
        /// </summary>
        private const String Nexus7UserAgentString = "Mozilla/5.0 (Linux; Android 4.3; Nexus 7 Build/JSS15Q) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/29.0.1547.72 Safari/537.36";

        #region YouTube.com
        // Example: http://m.youtube.com/watch?v=GOcCOYKDECY
        // Example: http://www.youtube.com/v/GOcCOYKDECY?version=3
        // Example: https://www.youtube.com/watch?v=Nog6PANEpLA
        // Example: https://www.youtube.com/watch?v=534828635709894657

        public static string RetrieveYouTubeVideoId(string mediaUrl)
        {
            // http://regexr.com/

            Regex youTubeVideoIdRegex1 = new Regex(@"(http|https)://([a-zA-Z0-9]*).youtube.com/v/([a-zA-Z0-9_-]{11})",
                                                  RegexOptions.IgnoreCase);
            Regex youTubeVideoIdRegex2 = new Regex(@"(http|https)://([a-zA-Z0-9]*).youtube.com/watch\?v=([a-zA-Z0-9_-]{11})",
                                                  RegexOptions.IgnoreCase);
            // Stays empty when neither pattern matches. A null URL makes IsMatch throw, and
            // nothing here catches it.
            String videoId = string.Empty;
            if (youTubeVideoIdRegex1.IsMatch(mediaUrl))
            {
                MatchCollection matches = youTubeVideoIdRegex1.Matches(mediaUrl);
                // Only the first match is used.
                videoId = matches[0].Groups[3].Value;
            }
            else if (youTubeVideoIdRegex2.IsMatch(mediaUrl))
            {
                MatchCollection matches = youTubeVideoIdRegex2.Matches(mediaUrl);
                videoId = matches[0].Groups[3].Value;
            }
            return videoId;
        }

        public static string FinesseYouTubeUrl(string mediaUrl)
        {
            string youTubeVideoUrl;

            string youTubeVideoId=RetrieveYouTubeVideoId(mediaUrl);
            if (!String.IsNullOrWhiteSpace(youTubeVideoId))
            {
                youTubeVideoUrl = "http://m.youtube.com/watch?v=" + youTubeVideoId;
            }
            else
            {
                youTubeVideoUrl = mediaUrl;
            }


            return youTubeVideoUrl;
        }

        public static bool IsYouTubeUrl(string mediaUrl)
        {
            bool isYouTubeUrl = false;
            try
            {
                // Null or blank input returns false without logging. A relative or malformed
                // string makes the Uri constructor throw, which is logged and also gives false.
                if (!String.IsNullOrWhiteSpace(mediaUrl))
                {
                    var Uri = new Uri(mediaUrl);
                    isYouTubeUrl = Uri.Host.EndsWith("youtube.com");
                }
            }
            catch (Exception ex)
            {
                MondoAndroidHelper.LogException("IsYouTubeUrl(" + mediaUrl + ")", ex);
                isYouTubeUrl = false;
            };

            return isYouTubeUrl;
        }
        
        #endregion

        #region Vimeo.com
        // Example: https://vimeo.com/groups/animation/videos/99637473?clip_id=99637473

        public static string RetrieveVimeoVideoId(string mediaUrl)
        {
            // http://regexr.com/

            Regex vimeoVideoIdRegex = new Regex(@"(http|https)://vimeo.com/([^\?]+)\?clip_id=([a-zA-Z0-9_-]+)",
                                                  RegexOptions.IgnoreCase);
            String videoId = string.Empty;
            // Group 3 is the clip_id value, and group 2 only has to be a path before the query.
            if (vimeoVideoIdRegex.IsMatch(mediaUrl))
            {
                MatchCollection matches = vimeoVideoIdRegex.Matches(mediaUrl);
                videoId = matches[0].Groups[3].Value;
            }
            return videoId;
        }

        public static string FinesseVimeoUrl(string mediaUrl)
        {
            string vimeoVideoUrl;

            string vimeoVideoId=RetrieveVimeoVideoId(mediaUrl);
            if (!String.IsNullOrWhiteSpace(vimeoVideoId))
            {
                vimeoVideoUrl = "http://vimeo.com/m/" + vimeoVideoId;
            }
            else
            {
                vimeoVideoUrl = mediaUrl;
            }
                
            return vimeoVideoUrl;
        }

        public static bool IsVimeoUrl(string mediaUrl)
        {
            bool isVimeoUrl = false;
            try
            {
                if (!String.IsNullOrWhiteSpace(mediaUrl))
                {
                    var Uri = new Uri(mediaUrl);
                    isVimeoUrl = Uri.Host.EndsWith("vimeo.com");
                }
            }
            catch (Exception ex)
            {
                MondoAndroidHelper.LogException("IsVimeoComUrl", ex);
                isVimeoUrl = false;
            };

            return isVimeoUrl;
        }

        #endregion
        
        #region ABC.com
        public static bool IsAbcComUrl(string mediaUrl)
        {
            bool isAbcComUrl = false;
            try
            {
                if (!String.IsNullOrWhiteSpace(mediaUrl))
                {
                    var Uri = new Uri(mediaUrl);
                    // Any one of the five host suffixes is enough.
                    isAbcComUrl = Uri.Host.EndsWith("abc.com") || 
                                  Uri.Host.EndsWith("abclocal.go.com") ||
                                  Uri.Host.EndsWith("abc6.com") ||
                                  Uri.Host.EndsWith("news10.com") ||
                                  Uri.Host.EndsWith("newschannel10.com");
                }
            }
            catch (Exception ex)
            {
                MondoAndroidHelper.LogException("IsAbcComUrl", ex);
                isAbcComUrl = false;
            };

            return isAbcComUrl;
        }
        #endregion

        #region CTV.com
        public static string FinesseCtvUrl(string mediaUrl)
        {
            string ctvVideoUrl;
            // Unlike the Is checks, this does not catch, so a string the Uri constructor rejects
            // throws to the caller. FinesseUrl only reaches it after IsCtvUrl has parsed the same
            // string.
            var Uri = new Uri(mediaUrl);
            if (Uri.Query.StartsWith("?"))
            {
                ctvVideoUrl = mediaUrl + "&noRedirect=true";
            }
            else
            {
                ctvVideoUrl = mediaUrl + "?noRedirect=true";
            }
            return ctvVideoUrl;
        }

        public static bool IsCtvUrl(string mediaUrl)
        {
            bool isCtvUrl = false;
            try
            {
                if (!String.IsNullOrWhiteSpace(mediaUrl))
                {
                    var Uri = new Uri(mediaUrl);
                    isCtvUrl = Uri.Host.EndsWith("ctv.ca") || Uri.Host.EndsWith("ctvnews.ca");
                }
            }
            catch (Exception ex)
            {
                MondoAndroidHelper.LogException("IsCtvComUrl", ex);
                isCtvUrl = false;
            };

            return isCtvUrl;
        }
        #endregion

        #region CNN.com
        public static bool IsCNNComUrl(string mediaUrl)
        {
            bool isCNNComUrl = false;
            try
            {
                if (!String.IsNullOrWhiteSpace(mediaUrl))
                {
                    var Uri = new Uri(mediaUrl);
                    // This uses the same parse-then-suffix test as the other checks, with a single
                    // suffix.
                    isCNNComUrl = Uri.Host.EndsWith("cnn.com");
                }
            }
            catch (Exception ex)
            {
                MondoAndroidHelper.LogException("IsCNNComUrl", ex);
                isCNNComUrl = false;
            }
            return isCNNComUrl;
        }
        #endregion
        
        /// <summary>
        /// Each check parses the URL again. Hosts that match none of the three checks come back
        /// unchanged, including those that only IsAbcComUrl or IsCNNComUrl accepts.
        /// </summary>
        public static string FinesseUrl(string mediaUrl)
        {
            string finessedMediaUrl = mediaUrl;

            // Finesse YouTube.Com URLs
            if (YouTubeVideoHelper.IsYouTubeUrl(mediaUrl))
            {
                finessedMediaUrl = YouTubeVideoHelper.FinesseYouTubeUrl(mediaUrl);
                MondoAndroidHelper.LogDebug("Revised URL: " + finessedMediaUrl);
            }

            // Finesse Vimeo.Com URLs
            else if (YouTubeVideoHelper.IsVimeoUrl(mediaUrl))
            {
                finessedMediaUrl = YouTubeVideoHelper.FinesseVimeoUrl(mediaUrl);
                MondoAndroidHelper.LogDebug("Revised URL: " + finessedMediaUrl);
            }

            // Finesse CTV.ca URLs
            else if (YouTubeVideoHelper.IsCtvUrl(mediaUrl))
            {
                finessedMediaUrl = YouTubeVideoHelper.FinesseCtvUrl(mediaUrl);
                MondoAndroidHelper.LogDebug("Revised URL: " + finessedMediaUrl);
            }

            return finessedMediaUrl;
        }

        /// <summary>
        /// Vimeo hosts and unrecognised or unparsable URLs get defaultUA unchanged. The first
        /// matching check decides, though all three branches set the same string.
        /// </summary>
        public static string UserAgentStringFromUrl(string mediaUrl, string defaultUA)
        {
            string userAgent = defaultUA;

            // Users Nexus 7 User Agent String for YouTube
            if (YouTubeVideoHelper.IsYouTubeUrl(mediaUrl))
            {
                MondoAndroidHelper.LogDebug("YouTube.com detected. Use Nexus 7 UserAgentString");
                userAgent = Nexus7UserAgentString;
            }

            else if (YouTubeVideoHelper.IsAbcComUrl(mediaUrl))
            {
                MondoAndroidHelper.LogDebug("ABC.com detected. Use Nexus 7 UserAgentString");
                userAgent = Nexus7UserAgentString;
            }

                // Fixed: CTV.ca Needs to Play Longer Clips in Flash
            else if (YouTubeVideoHelper.IsCtvUrl(mediaUrl))
            {
                MondoAndroidHelper.LogDebug("CTV.com detected. Use Nexus 7 UserAgentString");
                userAgent = Nexus7UserAgentString;
            }
            return userAgent;
        }
    };
}
