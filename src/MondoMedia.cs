/*
 * Models one media item with its source and reference URLs, type, title, image, Vector* position
 * fields and ad data, and converts it to and from a Media XML element. The parameterless
 * constructor puts an empty or sentinel value in every field, and ToXml relies on those values to
 * leave attributes out. FromXml then overwrites only the attributes it finds. ToXml and FromXml
 * share attribute names, HTML-encoding text on write and decoding it on read, though some fields
 * go only one way. Clone makes a separate copy, and PlayURL and UpdatedAge derive display values
 * from the stored URLs and timestamp.
 */
using System;
using System.Xml;
using System.Web;
using Newtonsoft.Json;

namespace ElbeRel
{
    /// <summary>
    /// With opt-out serialization every public property is written to JSON, including AdID,
    /// AdTimeOut, AdDesc and the read-only IsAdMedia, even without JsonProperty. PlayURL is left
    /// out, since it throws for an item without an absolute URL.
    /// </summary>
    [JsonObject(MemberSerialization.OptOut)]
    public class MondoMedia : MondoXmlObject
    {
        /// <summary>
        /// Each of these MIME lists is one string whose entries are separated by semicolons; a list
        /// with a single type, like the Flash one, has no separator.
        /// </summary>
        public static string FlashMediaMIMETypes = "application/x-shockwave-flash";
        public static string VideoMediaMIMETypes = "video/avi;video/mpeg;video/x-mpeg;video/x-ms-asf;video/x-msvideo";
        public static string AudioMediaMIMETypes = "audio/x-wav;audio/mpeg";

        /// <summary>
        /// Fallback for AdTimeOut, used by the parameterless constructor and whenever a present
        /// AdTimeOut attribute cannot be read as a whole number.
        /// </summary>
        const int DefaultAdTimeOut = 5;

        #region Fields
        [JsonProperty]
        public TelritroMediaType MediaType { get; set; }
        [JsonProperty]
        public String ID { get; set; }
        [JsonProperty]
        public String ParentID { get; set; }
        [JsonProperty]
        public String Title { get; set; }

        [JsonProperty]
        public String MediaURL { get; set; }
        [JsonProperty]
        public String ReferenceURL { get; set; }
        [JsonProperty]
        public String ImageURL { get; set; }
        [JsonProperty]
        public String ImageBase64 { get; set; }

        //runtime vars
        [JsonProperty]
        public String FlashVars { get; set; }
        [JsonProperty]
        public String VectorID { get; set; }
        [JsonProperty]
        public Int32 VectorIndex { get; set; }
        [JsonProperty]
        public String VectorTag { get; set; }
        [JsonProperty]
        public String VectorHTML { get; set; }
        [JsonProperty]
        public String VectorParentID { get; set; }
        [JsonProperty]
        public TelritroPlayingMode PlayingMode { get; set; }
        [JsonProperty]
        public String SearchID { get; set; }
        [JsonProperty]
        public String JobID { get; set; }
        [JsonProperty]
        public String DogFoodText { get; set; }
        [JsonProperty]
        public Int32 VectorWidth { get; set; }
        [JsonProperty]
        public Int32 VectorHeight { get; set; }
        [JsonProperty]
        public bool MediaDomReloaded { get; set; }
        [JsonProperty]
        public bool MediaPlayable { get; set; }
        [JsonProperty]
        public DateTime LastUpdatedUtc { get; set; }
        [JsonProperty]
        public bool MediaNotFoundOnDom { get; set; }
        [JsonProperty]
        public MondoMediaStrategy Strategy { get; set; }
        [JsonProperty]
        public String custom_dom_tag_tag { get; set; }
        [JsonProperty]
        public String custom_dom_tag_class { get; set; }
        [JsonProperty]
        public String custom_dom_tag_id { get; set; }
        [JsonProperty]
        public String custom_dom_tag_index { get; set; }
        /// <summary>
        /// AdID, AdTimeOut and AdDesc are read by FromXml but ToXml never writes them, so an XML
        /// round trip does not carry them.
        /// </summary>
        public String AdID { get; set; }
        public int AdTimeOut { get; set; }
        public String AdDesc { get; set; }
        /// <summary>
        /// A new item built by the parameterless constructor has an empty AdID and so is not an ad
        /// until FromXml finds a non-empty AdID attribute.
        /// </summary>
        public bool IsAdMedia
        {
            get
            {
                return !string.IsNullOrEmpty(AdID);
            }
           
        }
        [JsonProperty]
        public bool Deselected { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Empty strings rather than null let ToXml's IsNullOrEmpty checks omit attributes, and
        /// VectorIndex -1 and LastUpdatedUtc MinValue are the not-set sentinels that ToXml and
        /// UpdatedAge test for. Strategy must exist here because Clone and FromXml call into it
        /// without a null check.
        /// </summary>
        public MondoMedia()
        {
            MediaType = TelritroMediaType.Unknown;
            ID = "";
            ParentID = "";
            Title = "";
            MediaURL = "";
            ReferenceURL = "";
            ImageURL = "";
            ImageBase64 = "";
            FlashVars = "";
            VectorID = "";
            VectorIndex = -1;
            VectorTag = "";
            VectorHTML = "";
            VectorParentID = "";
            PlayingMode = TelritroPlayingMode.Unknown;
            SearchID = "";
            JobID = "";
            DogFoodText = "";
            MediaPlayable = true;
            VectorWidth = 0;
            VectorHeight = 0;
            MediaDomReloaded = false;
            LastUpdatedUtc = DateTime.MinValue;
            MediaNotFoundOnDom = false;
            Strategy = new MondoMediaStrategy();
            custom_dom_tag_tag = "";
            custom_dom_tag_class = "";
            custom_dom_tag_id = "";
            custom_dom_tag_index = "";
            this.AdID = string.Empty;
            this.AdTimeOut = DefaultAdTimeOut;
            this.AdDesc = string.Empty;

            this.Deselected = false;
	    }
        /// <summary>
        /// Copies every field the class declares, including the ad fields and Deselected; the
        /// inherited LastError is not copied.
        /// </summary>
        public MondoMedia Clone()
        {
            // The object initializer runs the parameterless constructor first, so the copy already
            // owns a Strategy instance before any field is copied.
            var mondoMedia = new MondoMedia
            {
                MediaType = this.MediaType,
                ID = this.ID,
                ParentID = this.ParentID,
                Title = this.Title,
                MediaURL = this.MediaURL,
                ReferenceURL = this.ReferenceURL,
                ImageURL = this.ImageURL,
                ImageBase64 = this.ImageBase64,
                FlashVars = this.FlashVars,
                VectorID = this.VectorID,
                VectorIndex = this.VectorIndex,
                VectorTag = this.VectorTag,
                VectorHTML = this.VectorHTML,
                VectorParentID = this.VectorParentID,
                PlayingMode = this.PlayingMode,
                SearchID = this.SearchID,
                JobID = this.JobID,
                DogFoodText = this.DogFoodText,
                MediaPlayable = this.MediaPlayable,
                VectorWidth = this.VectorWidth,
                VectorHeight = this.VectorHeight,
                MediaDomReloaded = this.MediaDomReloaded,
                LastUpdatedUtc = this.LastUpdatedUtc,
                MediaNotFoundOnDom = this.MediaNotFoundOnDom
            };
            // Strategy is filled through Copy on the clone's own instance instead of sharing the
            // reference, so the two items never hold the same Strategy object.
            mondoMedia.Strategy.Copy(this.Strategy);
            mondoMedia.custom_dom_tag_tag = this.custom_dom_tag_tag;
            mondoMedia.custom_dom_tag_class = this.custom_dom_tag_class;
            mondoMedia.custom_dom_tag_id = this.custom_dom_tag_id;
            mondoMedia.custom_dom_tag_index = this.custom_dom_tag_index;
            mondoMedia.AdID = this.AdID;
            mondoMedia.AdTimeOut = this.AdTimeOut;
            mondoMedia.AdDesc = this.AdDesc;
            mondoMedia.Deselected = this.Deselected;
            return mondoMedia;
        }
        [JsonIgnore]
        public string PlayURL
        {
            get
            {
                // With a reference URL, MediaURL is resolved against it: a relative value such as
                // v.mp4 replaces the last path segment of the reference, and an absolute MediaURL
                // comes back as is. The reference URL itself must be absolute for new Uri to
                // accept it.
                if (!string.IsNullOrEmpty(ReferenceURL))
                {
                    return new Uri(new Uri(this.ReferenceURL), this.MediaURL).AbsoluteUri;
                }
                // Without a reference URL, MediaURL alone must form an absolute URI, since the
                // single-argument Uri constructor rejects relative or empty text.
                return new Uri(this.MediaURL).AbsoluteUri;
            }
        }
        /// <summary>
        /// Does not chain to the parameterless constructor, so all other strings and Strategy stay
        /// null. VectorIndex and AdTimeOut are 0 instead of -1 and DefaultAdTimeOut, so ToXml would
        /// write VectorIndex="0".
        /// </summary>
        public MondoMedia(TelritroMediaType type, String uri, String referenceUri)
        {
            MediaType = type;
            MediaURL = uri;
            ReferenceURL = referenceUri;
        }
        /// <summary>
        /// The item gets the defaults of the parameterless constructor, then is filled from the
        /// first top-level node whose name is Media. Parse errors land in LastError and never
        /// reach the caller.
        /// </summary>
        public MondoMedia(ref String xmlStr) : this()
        {
            // The boolean result is dropped, so input without a top-level Media node silently
            // leaves the defaults in place.
            FromXmlString(ref xmlStr);
        }
        /// <summary>
        /// Like the three-argument overload, this one sets only the given fields and skips the
        /// defaults of the parameterless constructor.
        /// </summary>
        public MondoMedia(TelritroMediaType type, String mediaUri, String referenceUri, String title, String imageUri)
        {
            MediaType = type;
            Title = title;
            MediaURL = mediaUri;
            ReferenceURL = referenceUri;
            ImageURL = imageUri;
        }
#endregion
        /// <summary>
        /// Video items are always labelled by their type alone, ignoring Title. Other types show
        /// Title, or "No Title " plus the type, such as "No Title Audio", when Title is empty.
        /// </summary>
        public override String ToString()
        {
            string result;
            if (MediaType != TelritroMediaType.Video)
            {
                if (String.IsNullOrEmpty(Title))
                    result = ("No Title " + MediaType.ToString());
                else
                    result = (Title);
            }
            else
                result = (MediaType.ToString());
            return result;
        }
        /// <summary>
        /// Builds one Media element. ID, Parent, MediaType, Title, SourceURL, BotURL and Deselected
        /// are always written; every other attribute is written only when it holds a value.
        /// </summary>
        public override void ToXml(XmlDocument doc, XmlNode topNode)
        {
            XmlElement node = doc.CreateElement("Media");
            
            // HtmlEncode runs before the XML writer's own escaping, so an "&" in the ID appears as
            // "&amp;amp;" in the text; FromXml's HtmlDecode removes the extra layer.
            node.SetAttribute("ID", HttpUtility.HtmlEncode(this.ID));
            node.SetAttribute("Parent", HttpUtility.HtmlEncode(this.ParentID));
            node.SetAttribute("MediaType", MediaType.ToString());
            node.SetAttribute("Title", HttpUtility.HtmlEncode(Title));
            // The URL attributes are written raw and FromXml reads them back without decoding, so
            // both sides have to stay unencoded together.
            node.SetAttribute("SourceURL", MediaURL);
            node.SetAttribute("BotURL", ReferenceURL);

            if (!string.IsNullOrEmpty(ImageURL))
            {
                node.SetAttribute("ImageURL", ImageURL);
            }
            // ImageBase64 is written unencoded here but encoded in ToAddMediaXmlString; valid
            // Base64 text holds no character HtmlEncode changes, so both forms read back the same.
            if (!string.IsNullOrEmpty(this.ImageBase64))
            {
                node.SetAttribute("Image", this.ImageBase64);
            }
            if (!string.IsNullOrEmpty(this.VectorID))
                node.SetAttribute("VectorID", HttpUtility.HtmlEncode(this.VectorID));
            // The -1 sentinel keeps the attribute out, while index 0 is written as a real
            // position.
            if (this.VectorIndex >= 0)
                node.SetAttribute("VectorIndex", this.VectorIndex.ToString());
            if (!string.IsNullOrEmpty(this.VectorTag))
                node.SetAttribute("VectorTag", HttpUtility.HtmlEncode(this.VectorTag));
            if (!string.IsNullOrEmpty(this.VectorHTML))
                node.SetAttribute("VectorHTML", HttpUtility.HtmlEncode(this.VectorHTML));
            if (!string.IsNullOrEmpty(this.VectorParentID))
                node.SetAttribute("VectorParentID", HttpUtility.HtmlEncode(this.VectorParentID));
            if (!string.IsNullOrEmpty(this.FlashVars))
                node.SetAttribute("FlashVars", HttpUtility.HtmlEncode(this.FlashVars));
            // Unknown is the not-set value and is left out; FromXml also yields Unknown for an
            // empty or unreadable PlayingMode.
            if (this.PlayingMode != TelritroPlayingMode.Unknown)
                node.SetAttribute("PlayingMode", HttpUtility.HtmlEncode(this.PlayingMode.ToString()));
            if (!string.IsNullOrEmpty(this.SearchID))
                node.SetAttribute("SearchID", HttpUtility.HtmlEncode(this.SearchID));
            if (!string.IsNullOrEmpty(this.JobID))
                node.SetAttribute("JobID", HttpUtility.HtmlEncode(this.JobID));
            if (!string.IsNullOrEmpty(this.DogFoodText))
                node.SetAttribute("dog_food_text", HttpUtility.HtmlEncode(this.DogFoodText));

            if (!string.IsNullOrEmpty(this.custom_dom_tag_tag))
                node.SetAttribute("custom_dom_tag_tag", HttpUtility.HtmlEncode(this.custom_dom_tag_tag));
            if (!string.IsNullOrEmpty(this.custom_dom_tag_class))
                node.SetAttribute("custom_dom_tag_class", HttpUtility.HtmlEncode(this.custom_dom_tag_class));
            if (!string.IsNullOrEmpty(this.custom_dom_tag_id))
                node.SetAttribute("custom_dom_tag_id", HttpUtility.HtmlEncode(this.custom_dom_tag_id));
            if (!string.IsNullOrEmpty(this.custom_dom_tag_index))
                node.SetAttribute("custom_dom_tag_index", HttpUtility.HtmlEncode(this.custom_dom_tag_index));


            // Written as "1" or "0" on every item, and FromXml treats only "1" as true.
            if (this.Deselected)
                node.SetAttribute("Deselected", "1");
            else
                node.SetAttribute("Deselected", "0");

            // A minimum value means "never updated", so no LastUpdated attribute is written.
            // Otherwise the date is written as 14 digits, for example 20240102030405.
            if (LastUpdatedUtc > DateTime.MinValue)
            {
                string date = LastUpdatedUtc.ToString("yyyyMMddHHmmss");
                node.SetAttribute("LastUpdated", date);

            }

            // With no parent node the element becomes the document root, which works only on a
            // document that has no root yet, as in ToXmlString and ToXmlFile.
            if (topNode != null)
                topNode.AppendChild(node);
            else
                doc.AppendChild(node);
        }

        /// <summary>
        /// With an ID the result is a small element holding only ID and Image, for example
        /// &lt;Media ID="42" /&gt; when there is no image. Without an ID it is the full ToXml
        /// output. Either way a failure yields "" with the message in LastError.
        /// </summary>
        public string ToAddMediaXmlString()
        {

            if (!string.IsNullOrEmpty(this.ID))
            {
                //if there is no ID in the string then the ad server will not send us back the image
                //so lets create the XML manually with the ID and the Image
                var doc = new XmlDocument();
                try
                {
                    // Built by hand instead of through ToXml so that no attribute other than ID
                    // and Image appears.
                    var mediaNode = doc.CreateElement("Media");
                    mediaNode.SetAttribute("ID", HttpUtility.HtmlEncode(this.ID));
                    if (!string.IsNullOrEmpty(this.ImageBase64))
                    {

                        mediaNode.SetAttribute("Image", HttpUtility.HtmlEncode(this.ImageBase64));

                    }
                    doc.AppendChild(mediaNode);
                    return doc.InnerXml;
                }
                catch (Exception exp)
                {
                    LastError = exp.Message;
                    return "";
                }
                finally
                {
                    // The finally block runs after InnerXml has already been read into the return
                    // value, so clearing the document does not change the returned string.
                    doc.RemoveAll();
                    doc = null;
                }



            }
            else
            {
                return this.ToXmlString();
            }        

        }

        /// <summary>
        /// Only a node named exactly "Media" is accepted; any other name returns false, so the
        /// loaders in MondoXmlObject move on to the next top-level node. Missing attributes leave
        /// current values, except VectorIndex and LastUpdatedUtc, which reset to their sentinels.
        /// An exception in an unguarded step makes the method return false, keeping the fields
        /// already read and leaving LastError untouched.
        /// </summary>
        public override bool FromXml(XmlNode node)
        {
            try
            {
                if (node.Name == "Media")
                {
                    // ID and Title are decoded but not trimmed, unlike Parent and the Vector
                    // attributes.
                    var att = node.Attributes["ID"];
                    if (att != null)
                        ID = HttpUtility.HtmlDecode(att.Value);
                    att = node.Attributes["Parent"];
                    if (att != null)
                        ParentID = HttpUtility.HtmlDecode(att.Value).Trim();
                    // Type is consulted only when MediaType is absent. In both cases "Radio" in
                    // any letter case maps to Audio, and other names are parsed ignoring case.
                    att = node.Attributes["MediaType"];
                    if (att != null)
                    {
                        if (att.Value.Equals("Radio", StringComparison.CurrentCultureIgnoreCase))
                            MediaType = TelritroMediaType.Audio;
                        else
                            MediaType = (TelritroMediaType)Enum.Parse(typeof(TelritroMediaType), att.Value, true);

                    }
                    else
                    {
                        att = node.Attributes["Type"];
                        if (att != null)
                        {

                            if (att.Value.Equals("Radio", StringComparison.CurrentCultureIgnoreCase))
                                MediaType = TelritroMediaType.Audio;
                            else
                                MediaType = (TelritroMediaType)Enum.Parse(typeof(TelritroMediaType), att.Value, true);

                        }
                    }
                    att = node.Attributes["Title"];
                    if (att != null)
                        Title = HttpUtility.HtmlDecode(att.Value);
                    att = node.Attributes["SourceURL"];
                    if (att != null)
                        MediaURL = att.Value;
                    att = node.Attributes["BotURL"];
                    if (att != null)
                        ReferenceURL = att.Value;
                    att = node.Attributes["ImageURL"];
                    if (att != null)
                        ImageURL = att.Value;
                    att = node.Attributes["Image"];
                    if (att != null)
                        ImageBase64 = HttpUtility.HtmlDecode(att.Value);
                    att = node.Attributes["FlashVars"];
                    if (att != null)
                        FlashVars = HttpUtility.HtmlDecode(att.Value);

                    #region Vector vars
                    att = node.Attributes["VectorID"];
                    if (att != null)
                        VectorID = HttpUtility.HtmlDecode(att.Value).Trim();
                    // A missing or non-numeric value, such as "abc", gives -1, while "3" gives 3.
                    att = node.Attributes["VectorIndex"];
                    try
                    {
                        if (att != null)
                        {
                            // Convert.ToInt32 accepts a leading sign, so "-2" is stored as -2, and
                            // ToXml then omits the attribute.
                            VectorIndex = Convert.ToInt32(att.Value);
                        }
                        else
                            VectorIndex = -1;
                    }
                    catch (Exception)
                    {
                        VectorIndex = -1;
                    }
                    att = node.Attributes["VectorTag"];
                    if (att != null)
                        VectorTag = HttpUtility.HtmlDecode(att.Value).Trim();
                    att = node.Attributes["VectorHTML"];
                    if (att != null)
                        VectorHTML = HttpUtility.HtmlDecode(att.Value).Trim();
                    att = node.Attributes["VectorParentID"];
                    if (att != null)
                        VectorParentID = HttpUtility.HtmlDecode(att.Value).Trim();
                    // Unlike MediaType, an empty or unreadable PlayingMode falls back to Unknown
                    // without aborting the parse; a missing attribute keeps the current value.
                    att = node.Attributes["PlayingMode"];
                    if (att != null)
                    {
                        try
                        {
                            if (string.IsNullOrEmpty(att.Value))
                                PlayingMode = TelritroPlayingMode.Unknown;
                            else
                                PlayingMode = (TelritroPlayingMode)Enum.Parse(typeof(TelritroPlayingMode), HttpUtility.HtmlDecode(att.Value), true);
                        }
                        catch
                        {
                            PlayingMode = TelritroPlayingMode.Unknown;
                        }
                    }
                    att = node.Attributes["SearchID"];
                    if (att != null)
                        SearchID = HttpUtility.HtmlDecode(att.Value).Trim();
                    att = node.Attributes["JobID"];
                    if (att != null)
                        JobID = HttpUtility.HtmlDecode(att.Value).Trim();
                    att = node.Attributes["dog_food_text"];
                    if (att != null)
                        DogFoodText = HttpUtility.HtmlDecode(att.Value).Trim();
                    #endregion

                    // Expects yyyyMMddHHmmss read at fixed offsets, with characters after the
                    // fourteenth ignored. A shorter value makes Substring throw, and an
                    // out-of-range part such as month 13 makes the DateTime constructor throw;
                    // both are logged and give MinValue.
                    att = node.Attributes["LastUpdated"];
                    if (att != null)
                    {
                        try
                        {

                            var year = Convert.ToInt32(att.Value.Substring(0, 4));
                            var month = Convert.ToInt32(att.Value.Substring(4, 2));
                            var day = Convert.ToInt32(att.Value.Substring(6, 2));
                            var hour = Convert.ToInt32(att.Value.Substring(8, 2));
                            var minute = Convert.ToInt32(att.Value.Substring(10, 2));
                            var seconds = Convert.ToInt32(att.Value.Substring(12, 2));

                            // The result has an unspecified Kind. UpdatedAge still subtracts it
                            // from UtcNow, since DateTime subtraction ignores Kind.
                            LastUpdatedUtc = new DateTime(year, month, day, hour, minute, seconds);
                        }
                        catch (Exception exp)
                        {
                            MondoAndroidHelper.LogException("MondoMedia.FromXml.LastUpdated", exp);
                            LastUpdatedUtc = DateTime.MinValue;
                        }
                    }
                    else
                    {
                        LastUpdatedUtc = DateTime.MinValue;
                    }

                    // Blank values are skipped. A non-blank one is parsed into the existing
                    // Strategy object, which the parameterless constructor supplies.
                    att = node.Attributes["Strategy"];
                    if (att != null && !string.IsNullOrWhiteSpace(att.Value))
                    {
                        Strategy.ParseStrategyString(att.Value);
                    }

                    att = node.Attributes["custom_dom_tag_tag"];
                    if (att != null)
                        custom_dom_tag_tag = HttpUtility.HtmlDecode(att.Value).Trim();
                    att = node.Attributes["custom_dom_tag_class"];
                    if (att != null)
                        custom_dom_tag_class = HttpUtility.HtmlDecode(att.Value).Trim();
                    att = node.Attributes["custom_dom_tag_id"];
                    if (att != null)
                        custom_dom_tag_id = HttpUtility.HtmlDecode(att.Value).Trim();
                    att = node.Attributes["custom_dom_tag_index"];
                    if (att != null)
                        custom_dom_tag_index = HttpUtility.HtmlDecode(att.Value).Trim();


                    att = node.Attributes["AdID"];
                    if (att != null)
                    {
                        AdID = HttpUtility.HtmlDecode(att.Value).Trim();
                    }
                    // A present but non-numeric value gives DefaultAdTimeOut (5), while a missing
                    // attribute keeps the current value.
                    att = node.Attributes["AdTimeOut"];
                    if (att != null)
                    {
                        try
                        {
                            if (att != null)
                            {
                                AdTimeOut = Convert.ToInt32(att.Value);
                            }
                            else
                                AdTimeOut = DefaultAdTimeOut;
                        }
                        catch (Exception)
                        {
                            AdTimeOut = DefaultAdTimeOut;
                        }
                    }

                    // The XML name is AdDescription, not AdDesc.
                    att = node.Attributes["AdDescription"];
                    if (att != null)
                    {
                        AdDesc = HttpUtility.HtmlDecode(att.Value).Trim();
                    }



                    // Any value other than "1", such as "true", sets false.
                    att = node.Attributes["Deselected"];
                    if (att != null)
                        Deselected = HttpUtility.HtmlDecode(att.Value) == "1";

                    return true;
                }
                else
                    return false;
            }
            catch
            {
                // Every exception is swallowed here, so callers see only false.
                return false;
            }
        }
        /// <summary>
        /// Is returning the time in human-readable words how long ago this media was updated
        /// </summary>
        public string UpdatedAge
        {
            get
            {
                var retVal = string.Empty;
                // A MinValue timestamp means never updated and yields an empty string.
                if (this.LastUpdatedUtc > DateTime.MinValue)
                {
                    var diff = DateTime.UtcNow - this.LastUpdatedUtc;
                    var days = diff.TotalDays;
                    var seconds = diff.TotalSeconds;

                    // The first matching bucket wins, and counts are floored with fixed unit
                    // lengths of 365-day years and 30-day months. So 45 days give "1 months ago",
                    // 10 days "1 weeks ago" and 5400 seconds "1 hours ago"; the unit word never
                    // turns singular.
                    if (days > 365)
                    {
                        retVal = Math.Floor(days / 365) + " years ago";
                    }
                    else if (days > 30)
                    {
                        retVal = Math.Floor(days / 30) + " months ago";
                    }
                    else if (days > 7)
                    {
                        retVal = Math.Floor(days / 7) + " weeks ago";
                    }
                    else if (days > 1)
                    {
                        retVal = Math.Floor(days) + " days ago";
                    }
                    else if (seconds > 3600)
                    {
                        retVal = Math.Floor(seconds / 3600) + " hours ago";
                    }
                    else if (seconds > 60)
                    {
                        retVal = Math.Floor(seconds / 60) + " mins ago";
                    }
                    else
                    {
                        retVal = Math.Floor(seconds) + " seconds ago";
                    }

                }
                return retVal;
            }
        }

    }
}
