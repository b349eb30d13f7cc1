/*
 * Holds what was found about one media element on a web page: the page address and title, the
 * element's tag, IDs, index, size and position, the iframe that holds it, and the custom tag,
 * class, ID and index strings. Its one computed property decides from the page host whether the
 * element needs cleaning up.
 */
using System;

namespace ElbeRel
{
    class CaldeNorMediaElement
    {
        public string PageUrl { get; set; }
        public string PageTitle { get; set; }
        public string VectorID { get; set; }
        public string VectorParentID { get; set; }
        public string VectorTag { get; set; }
        public int VectorIndex { get; set; }
        public int VectorWidth { get; set; }
        public int VectorHeight { get; set; }
        public int VectorLeft { get; set; }
        public int VectorTop { get; set; }

        // It's the iframe holding the video, if any
        public string IFrameID { get; set; }

        public string custom_dom_tag_tag { get; set; }
        public string custom_dom_tag_class { get; set; }
        public string custom_dom_tag_id { get; set; }
        public string custom_dom_tag_index { get; set; }

        /// <summary>
        /// The constructor and Reset set the same starting values, so a new element and a reset
        /// element are alike.
        /// </summary>
        public CaldeNorMediaElement()
        {
            Reset();
        }

        /// <summary>
        /// Empties every string and sets index, width and height to -1, which stand apart from any
        /// real size or index. Left and top go to 0 instead. Call it to reuse an instance for
        /// another element.
        /// </summary>
        public void Reset()
        {
            PageUrl = String.Empty;
            PageTitle = String.Empty;
            VectorID = String.Empty;
            VectorParentID = string.Empty;
            VectorTag = string.Empty;
            VectorIndex = -1;
            VectorWidth = -1;
            VectorHeight = -1;
            VectorLeft = 0;
            VectorTop = 0;

            custom_dom_tag_tag = String.Empty;
            custom_dom_tag_class = String.Empty;
            custom_dom_tag_id = String.Empty;
            custom_dom_tag_index = String.Empty;
            IFrameID = string.Empty;
        }

        /// <summary>
        /// Gives false when PageUrl is empty or whitespace, or when the host ends with one of the
        /// listed suffixes, and true otherwise. Matching is by suffix, so any subdomain of a listed
        /// host also gives false. A relative or badly formed PageUrl makes the Uri constructor
        /// throw UriFormatException out of this getter.
        /// </summary>
        public bool VideoCleanUpRequired
        {
            get
            {
                // Certain sites, like self-embedded vids, don't need cleaning
                bool checkNow = true;
                if (String.IsNullOrWhiteSpace(PageUrl))
                {
                    checkNow = false;
                }
                else
                {
                    System.Uri uri = new Uri(PageUrl);
                    if (uri.Host.EndsWith("youtube.com") || 
                        uri.Host.EndsWith("vimeo.com") ||
                        uri.Host.EndsWith("bing.com") ||
                        uri.Host.EndsWith("ctv.ca") ||
                        uri.Host.EndsWith("ctvnews.ca") ||
                        uri.Host.EndsWith("cnn.com") ||
                        uri.Host.EndsWith("nbcnewyork.com")
                        )
                    {
                        checkNow = false;
                    }
                }

                return checkNow;
            }
        }
    }
}
