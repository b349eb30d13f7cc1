/*
 * Models a tree of media lists: each list carries metadata fields, its own media items and nested
 * child lists, and most property setters stamp a UTC update time and raise a change flag.
 * Persistence goes through a MediaList XML element: ToXml writes attributes and then recurses into
 * items and child lists, FromXml clears the list and rebuilds the tree, and the file overrides
 * record the file name or clear the change flag around the base class's file methods. Lookups walk
 * the tree depth-first, and media are addressed by one flat index that counts a list's own items
 * first and then each child list's items in order. Copy, Append and Clone rebuild one list from
 * another, and Dispose disposes child lists recursively.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Globalization;
using System.Web;

namespace ElbeRel
{
    /// <summary>
    /// With OptIn, Json.NET serializes only the members marked JsonProperty, so the private fields
    /// below define the JSON shape, including the change flag and the culture object. The public
    /// properties are not serialized.
    /// </summary>
    [JsonObjectAttribute(MemberSerialization.OptIn)]
    public class MondoMediaList: MondoXmlObject, IDisposable
    {
        /// <summary>
        /// FileName appends this extension to Name when the list was not loaded from a file.
        /// </summary>
        public static string MondoMediaListFileExt = ".xml";
        public static string MondoMediaListFilePattern = "*.xml";
        /// <summary>
        /// Filled only from the FileName XML attribute, from FromXmlFile or by copying. While it is
        /// empty, FileName builds a name from mName.
        /// </summary>
        [JsonProperty]
        private string mFileName = "";
        [JsonProperty]
        private string mHeading1 = "";
        [JsonProperty]
        private string mHeading2 = "";
        [JsonProperty]
        private string mPageURL = "";
        [JsonProperty]
        private string mID;
        [JsonProperty]
        private string mName;
        [JsonProperty]
        private string mDesc;
        [JsonProperty]
        private string mOwner;
        [JsonProperty]
        private string mParentID;
        [JsonProperty]
        private TelritroMediaType mMediaType;
        [JsonProperty]
        private DateTime mLastUpdate;
        [JsonProperty]
        private int mRating;
        [JsonProperty]
        private int mFrequency;
        [JsonProperty]
        private List<MondoMediaList> mMediaLists;
        [JsonProperty]
        private List<MondoMedia> mMediaItems;
        /// <summary>
        /// Set by ListChanged. Cleared by Initialize, by a successful ToXmlFile, by Clone, and by a
        /// load that reads a valid date.
        /// </summary>
        [JsonProperty]
        private bool mIsChanged;
        [JsonProperty]
		private int mCollaborative;
		[JsonProperty]
		private int mPublished;
		[JsonProperty]
		private int mRole;
		[JsonProperty]
		private int mCategory;
        [JsonProperty]
        private bool mIsQAList;
        [JsonProperty]
		private CultureInfo mCultureEN_CA;
        /// <summary>
        /// The lists must exist before Initialize runs, because Initialize clears them.
        /// </summary>
        public MondoMediaList()
        {
            mCultureEN_CA = CultureInfo.CreateSpecificCulture("en-CA");
            mMediaLists = new List<MondoMediaList>();
            mMediaItems = new List<MondoMedia>();
            Initialize();
        }
        /// <summary>
        /// Dispose(false) releases nothing, because the only cleanup happens in the disposing
        /// branch.
        /// </summary>
        ~MondoMediaList()
        {
            Dispose(false);
        }
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Child lists are disposed recursively before both collections are emptied. Media items
        /// are only removed from the list, not disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                for (int i=0; i<mMediaLists.Count; i++) {
                    mMediaLists[i].Dispose();
                }
                mMediaLists.Clear();
                mMediaItems.Clear();
            }
        }
        /// <summary>
        /// Returns the live list, so adding items through it skips ListChanged and the media-type
        /// inference that AddMedia does.
        /// </summary>
        public List<MondoMedia> MediaItems {
            get { return mMediaItems; }
        }
        public List<MondoMediaList> MediaLists {
            get { return mMediaLists; }
        }
        /// <summary>
        /// Every tracked setter calls this, so any change moves LastUpdate to the current UTC time
        /// and marks the list dirty.
        /// </summary>
        private void ListChanged() {
            mLastUpdate = DateTime.UtcNow;
            mIsChanged = true;
        }
        public string ID {
            get { return mID; }
            set { mID = value; ListChanged(); }
        }
        public string Name {
            get { return mName; }
            set { mName = value; ListChanged(); }
        }
        public string Desc {
            get { return mDesc; }
            set { mDesc = value; ListChanged(); }
        }
        public string Owner {
            get { return mOwner; }
            set { mOwner = value; ListChanged(); }
        }
        public string ParentID {
            get { return mParentID; }
            set { mParentID = value; ListChanged(); }
        }
        public int Rating {
            get { return mRating; }
            set { mRating = value; ListChanged(); }
        }
        public int Frequency {
            get { return mFrequency; }
            set { mFrequency = value; ListChanged(); }
        }
        public DateTime LastUpdate {
            get { return mLastUpdate; }
        }
        /// <summary>
        /// Flash and Web are folded into Video, so setting Web and then reading MediaType gives
        /// Video.
        /// </summary>
        public TelritroMediaType MediaType {
            get { return mMediaType; }
            set {
                if (value == TelritroMediaType.Flash || value == TelritroMediaType.Web) {
                    mMediaType = TelritroMediaType.Video;
                } else {
                    mMediaType = value;
                }
                ListChanged(); 
            }
        }
        /// <summary>
        /// Unlike the other setters, this one does not call ListChanged.
        /// </summary>
        public bool IsQAList {
            get { return mIsQAList; }
            set { mIsQAList = value; }
        }
        /// <summary>
        /// Falls back in order. For example, with Heading1 and Name empty and ID "42", the result
        /// is "Media List 42".
        /// </summary>
        public override string ToString() {
            string str = "";
            if (!string.IsNullOrEmpty(mHeading1)) {
                str = mHeading1;
            } else if (!string.IsNullOrEmpty(mName)) {
                str = mName;
            } else if (!string.IsNullOrEmpty(mID)) {
                str = "Media List " + mID;
            } else {
                str = "Media List";
            }
            return str;
        }
        /// <summary>
        /// Takes the same first two steps as ToString but returns Name even when it is empty, with
        /// no generated label.
        /// </summary>
        public string DisplayTitle {
            get { 
                if (!string.IsNullOrEmpty(mHeading1)) { return mHeading1; }
                return mName;
            }
        }
		/// <summary>
		/// For example, Name "Favourites" with no stored file name gives "Favourites.xml". A null
		/// Name gives just ".xml".
		/// </summary>
		public string FileName {
			get {
				if (string.IsNullOrEmpty(mFileName)) {
                    return mName + MondoMediaListFileExt;
                }
                return mFileName;
            }
		}
		public string Heading1 {
			get { return mHeading1; }
            set { mHeading1 = value; ListChanged(); }
		}
		public string Heading2 {
			get { return mHeading2; }
            set { mHeading2 = value; ListChanged(); }
		}
		/// <summary>
		/// Editable reads Collaborative and Role. Published decides the wiki URLs built below.
		/// </summary>
		public int Collaborative {
			get { return mCollaborative; }
            set { mCollaborative = value; ListChanged(); }
		}
		public int Published {
			get { return mPublished; }
            set { mPublished = value; ListChanged(); }
		}
		public int Role {
			get { return mRole; }
            set { mRole = value; ListChanged(); }
		}
		public int Category {
			get { return mCategory; }
            set { mCategory = value; ListChanged(); }
		}
        public string PageURL {
            get { return mPageURL; }
            set { mPageURL = value; ListChanged(); }
        }
        /// <summary>
        /// Resets every field: Frequency defaults to 5, and LastUpdate is set to MinValue with the
        /// change flag cleared, so a fresh list is not dirty. Both collections are emptied, but
        /// child lists are not disposed.
        /// </summary>
        public void Initialize(string id, string name)
        {
            mID = id;
            mName = name;
            mDesc = "";
            mOwner = "";
            mParentID = "";
            mLastUpdate = DateTime.MinValue;
            mIsChanged = false;
            mFileName = "";
            mHeading1 = "";
            mHeading2 = "";
			mRating = 0;
            mFrequency = 5;
			mCollaborative = 0;
			mPublished = 0;
			mRole = 0;
			mCategory = 0;
            mPageURL = "";
            mMediaType = TelritroMediaType.Unknown;
            mIsQAList = false;
            mMediaItems.Clear();
            mMediaLists.Clear();
        }
        public void Initialize()
        {
            Initialize("", "");
        }
        /// <summary>
        /// Resets only the metadata and keeps the existing media items, child lists and media type.
        /// It stamps local time rather than UTC. Published 3 makes GetPlayListWikiURL return an
        /// empty URL for this list.
        /// </summary>
        public void InitializeAsAdhocList() {
            mID = "";
            mName = "Adhoc List";
            mDesc = "";
            mOwner = "";
            mParentID = "";
            mLastUpdate = DateTime.Now;
            mIsChanged = false;
            mFileName = "";
            mHeading1 = "";
            mHeading2 = "";
            mRating = 0;
            mFrequency = 5;
            mCollaborative = 0;
            mPublished = 3;
            mRole = 0;
            mCategory = 0;
            mPageURL = "";
            mIsQAList = false;
        }
        /// <summary>
        /// Duplicates are not checked, so the same list can be added twice.
        /// </summary>
        public void AddMediaList(MondoMediaList newList)
        {
            mMediaLists.Add(newList);
            ListChanged();
        }
        /// <summary>
        /// A null item is ignored and nothing changes. The index goes to List.Insert, so a value
        /// below 0 or above Count throws ArgumentOutOfRangeException. While the list type is
        /// Unknown, the first item added sets it.
        /// </summary>
        public void InsertMedia(int index, MondoMedia newMedia)
        {
            if (newMedia != null) {
                mMediaItems.Insert(index, newMedia);
                // Set the media type if unknown type
                if (mMediaType == TelritroMediaType.Unknown) {
                    if (newMedia.MediaType == TelritroMediaType.Flash || newMedia.MediaType == TelritroMediaType.Web) {
                        mMediaType = TelritroMediaType.Video;
                    } else {
                        mMediaType = newMedia.MediaType;
                    }
                }
                ListChanged();
            }
        }
        /// <summary>
        /// Same rules as InsertMedia, but the item is appended at the end.
        /// </summary>
        public void AddMedia(MondoMedia newMedia)
        {
            if (newMedia != null) {
                mMediaItems.Add(newMedia);
                // Set the media type if unknown type
                if (mMediaType == TelritroMediaType.Unknown) {
                    if (newMedia.MediaType == TelritroMediaType.Flash || newMedia.MediaType == TelritroMediaType.Web) {
                        mMediaType = TelritroMediaType.Video;
                    } else {
                        mMediaType = newMedia.MediaType;
                    }
                }
                ListChanged();
            }
        }
        /// <summary>
        /// Writes only the ID attribute for this list, but media items are written in full through
        /// their own ToXml. Child lists are written ID-only when the flag is true and fully
        /// otherwise. With a null topNode the element becomes the document root, and XmlDocument
        /// allows only one root.
        /// </summary>
        public void ToXmlWithIDOnly(XmlDocument doc, XmlNode topNode, bool withIDOnlyRecursively) {
			XmlElement playerNode = doc.CreateElement("MediaList");
            playerNode.SetAttribute("ID", System.Web.HttpUtility.HtmlEncode(mID));
            // Now Do the media
            for (int i=0; i<mMediaItems.Count; i++) {
                mMediaItems[i].ToXml(doc, playerNode);
            }
            // Do the playlists
            for (int i=0; i<mMediaLists.Count; i++) {
                if (withIDOnlyRecursively) {
                    mMediaLists[i].ToXmlWithIDOnly(doc, playerNode, true);
                } else {
                    mMediaLists[i].ToXml(doc, playerNode);
                }
            }
            if (topNode != null) {
                topNode.AppendChild(playerNode);
            } else {
                doc.AppendChild(playerNode);
            }
        }
        /// <summary>
        /// Text attributes are HtmlEncoded before SetAttribute, which then escapes them again as
        /// XML, and FromXml reverses both steps. For example, Name "A &amp; B" is stored as "A
        /// &amp;amp; B" and serialized as "A &amp;amp;amp; B". Numbers use the current culture's
        /// ToString.
        /// </summary>
        public override void ToXml(XmlDocument doc, XmlNode topNode) {
			XmlElement playerNode = doc.CreateElement("MediaList");
            playerNode.SetAttribute("ID", System.Web.HttpUtility.HtmlEncode(mID));
            playerNode.SetAttribute("Name", System.Web.HttpUtility.HtmlEncode(mName));
            playerNode.SetAttribute("Description", System.Web.HttpUtility.HtmlEncode(mDesc));
            playerNode.SetAttribute("Owner", System.Web.HttpUtility.HtmlEncode(mOwner));
            playerNode.SetAttribute("Parent", System.Web.HttpUtility.HtmlEncode(mParentID));
			playerNode.SetAttribute("Rating", mRating.ToString());
            playerNode.SetAttribute("Frequency", mFrequency.ToString());
            // Writing also changes the stored field, so serializing can change MediaType.
            if (mMediaType == TelritroMediaType.Flash || mMediaType == TelritroMediaType.Web) {
                mMediaType = TelritroMediaType.Video;
            }
            playerNode.SetAttribute("MediaType", mMediaType.ToString());
			// Only the date is written, with the invariant culture, so the time of day is lost and
			// a reloaded value is midnight of that day.
			playerNode.SetAttribute("LastUpdateTime", mLastUpdate.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));
            if (!string.IsNullOrEmpty(mFileName)) { playerNode.SetAttribute("FileName", System.Web.HttpUtility.HtmlEncode(mFileName)); }
			playerNode.SetAttribute("Heading1", System.Web.HttpUtility.HtmlEncode(mHeading1));
			playerNode.SetAttribute("Heading2", System.Web.HttpUtility.HtmlEncode(mHeading2));
			playerNode.SetAttribute("Collaborative", mCollaborative.ToString());
			playerNode.SetAttribute("Published", mPublished.ToString());
			playerNode.SetAttribute("Role", mRole.ToString());
			playerNode.SetAttribute("Category", mCategory.ToString());
            // PageURL is not HtmlEncoded here, and FromXml reads it back as is, so the two match.
            playerNode.SetAttribute("PageURL", mPageURL);
            if (mIsQAList) { playerNode.SetAttribute("QA", "true"); }
            // Now Do the media
            for (int i=0; i<mMediaItems.Count; i++) {
                mMediaItems[i].ToXml(doc, playerNode);
            }
            // Do the playlists
            for (int i=0; i<mMediaLists.Count; i++) {
                mMediaLists[i].ToXml(doc, playerNode);
            }
            if (topNode != null) {
                topNode.AppendChild(playerNode);
            } else {
                doc.AppendChild(playerNode);
            }
        }
        /// <summary>
        /// Returns false and leaves the list untouched unless the element is named MediaList.
        /// Otherwise it clears both collections without disposing child lists and assigns only the
        /// attributes that are present, so a missing attribute keeps its earlier value. Exceptions
        /// from Enum.Parse or Convert.ToInt32 are not caught here, and they leave a partly loaded
        /// list.
        /// </summary>
        public override bool FromXml(XmlNode node) {
            if (node.Name == "MediaList") {
                mMediaItems.Clear();
                mMediaLists.Clear();
                XmlAttribute attr = node.Attributes["ID"];
                if (attr != null) { mID = System.Web.HttpUtility.HtmlDecode(attr.Value); }
                attr = node.Attributes["Name"];
                if (attr != null) { mName = System.Web.HttpUtility.HtmlDecode(attr.Value); }
                attr = node.Attributes["Description"];
                if (attr != null) { mDesc = System.Web.HttpUtility.HtmlDecode(attr.Value); }
                attr = node.Attributes["Owner"];
                if (attr != null) { mOwner = System.Web.HttpUtility.HtmlDecode(attr.Value); }
                attr = node.Attributes["Parent"];
                if (attr != null) { mParentID = System.Web.HttpUtility.HtmlDecode(attr.Value); }
                attr = node.Attributes["MediaType"];
                // Names are matched without regard to case. An unknown name throws
                // ArgumentException.
                if (attr != null) { mMediaType = (TelritroMediaType)Enum.Parse(typeof(TelritroMediaType), attr.Value, true); }
                if (mMediaType == TelritroMediaType.Flash || mMediaType == TelritroMediaType.Web) { mMediaType = TelritroMediaType.Video; }
                attr = node.Attributes["Rating"];
                if (attr != null && !string.IsNullOrEmpty(attr.Value)) { mRating = Convert.ToInt32(attr.Value); }
                attr = node.Attributes["Frequency"];
                if (attr != null && !string.IsNullOrEmpty(attr.Value)) { mFrequency = Convert.ToInt32(attr.Value); }
                // LastUpdateTime, in the dd/MM/yyyy format, is read first, and only if it is
                // absent is LastUpdate read as a DateTime.ToBinary value. The literal "null", or
                // any parse failure, sets the current time and marks the list dirty. If neither
                // attribute is present, the date is left as it was.
                try
                {
                    attr = node.Attributes["LastUpdateTime"];
					if (attr != null)
					{
                        if (attr.Value != "null")
                        {
							mLastUpdate = DateTime.ParseExact(attr.Value, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                            mIsChanged = false;
                        }
                        else
                        {
                            mLastUpdate = DateTime.UtcNow;
                            mIsChanged = true;
                        }
					}
					else
					{
						attr = node.Attributes["LastUpdate"];
						if (attr != null)
						{
							if (attr.Value != "null")
							{
								mLastUpdate = DateTime.FromBinary(Convert.ToInt64(attr.Value));
								mIsChanged = false;
							}
							else
							{
								mLastUpdate = DateTime.UtcNow;
								mIsChanged = true;
							}
						}
					}
                } catch {
                    mLastUpdate = DateTime.UtcNow;
                    mIsChanged = true;
                }
                attr = node.Attributes["FileName"];
                if (attr != null) { mFileName = System.Web.HttpUtility.HtmlDecode(attr.Value); }
                attr = node.Attributes["Heading1"]; 
				if (attr != null) { mHeading1 = System.Web.HttpUtility.HtmlDecode(attr.Value); }
				attr = node.Attributes["Heading2"];
				if (attr != null) { mHeading2 = System.Web.HttpUtility.HtmlDecode(attr.Value); }
                attr = node.Attributes["Collaborative"];
				if (attr != null && !string.IsNullOrEmpty(attr.Value)) { mCollaborative = Convert.ToInt32(attr.Value); }
                attr = node.Attributes["Published"];
				if (attr != null && !string.IsNullOrEmpty(attr.Value)) { mPublished = Convert.ToInt32(attr.Value); }
                attr = node.Attributes["Role"];
				if (attr != null && !string.IsNullOrEmpty(attr.Value)) { mRole = Convert.ToInt32(attr.Value); }
                attr = node.Attributes["Category"];
				if (attr != null && !string.IsNullOrEmpty(attr.Value)) { mCategory = Convert.ToInt32(attr.Value); }
                attr = node.Attributes["PageURL"];
                if (attr != null) { mPageURL = (attr.Value); }
                attr = node.Attributes["QA"];
                // Only the exact text "true" counts. "True" or an absent attribute gives false,
                // and unlike the other attributes this one is always overwritten.
                mIsQAList = (attr != null && attr.Value == "true");
                // MediaList children recurse into new lists and Media children go to
                // MondoMedia.FromXml. Any other node, such as text or a comment, is skipped. A
                // child list that returns false or throws is disposed and dropped, so one bad
                // child does not stop the load.
                XmlNode child = node.FirstChild;
                while (child != null) {
                    string childName = child.Name;
                    if (childName == "MediaList") {
                        MondoMediaList newMediaList = null;
                        try {
                            newMediaList = new MondoMediaList();
                            if (newMediaList.FromXml(child)) {
                                mMediaLists.Add(newMediaList);
                                // Setting the reference to null will prevent calling Dispose
                                newMediaList = null;
                            } else {
                                newMediaList.Dispose();
                            }
                        } catch {
                            if (newMediaList != null) {
                                newMediaList.Dispose();
                            }
                        }
                    } else if (childName == "Media") {
                        MondoMedia media = new MondoMedia();
                        if (media.FromXml(child)) {
                            mMediaItems.Add(media);
                        }
                    }
                    child = child.NextSibling;
                }
                // Returns true even when some children were dropped.
                return true;
            }
            return false;
        }
		/// <summary>
		/// Stores only the file-name part of the path, for example "Sports.xml" from a full path,
		/// so FileName and the FileName attribute show it.
		/// </summary>
		public override bool FromXmlFile(string path) {
            if (base.FromXmlFile(path)) {
                mFileName = Path.GetFileName(path);
                return true;
            }
            return false;
        }
        /// <summary>
        /// The change flag is cleared only when the base write reports success.
        /// </summary>
        public override bool ToXmlFile(string path) {
            bool result = base.ToXmlFile(path);
            if (result) {
                mIsChanged = false;
            }
            return result;
        }
        /// <summary>
        /// Builds the XML in a new document with no top node, so this list becomes its root. On an
        /// exception the message goes to LastError and an empty string comes back.
        /// </summary>
        public string ToXmlStringWithIDOnly(bool recursively) {
            XmlDocument doc = new XmlDocument();
            try {
                ToXmlWithIDOnly(doc, null, recursively);
                return doc.InnerXml;
            } catch (Exception e) {
                LastError = e.Message;
                return "";
            } finally {
                doc.RemoveAll();
                doc = null;
            }
        }
        /// <summary>
        /// Resolves a backslash path one level at a time by direct child Name, ignoring case. For
        /// example, "A\B" finds child A and then calls A.GetMediaList("B"). It gives null when any
        /// part is not found.
        /// </summary>
        protected MondoMediaList GetMediaList(string name) {
            string firstName = name;
            string remainingName = "";
            // A separator at position 0 does not split the name, so a name with a leading
            // backslash is compared whole.
            int sepPos = name.IndexOf('\\');
            if (sepPos > 0) {
                firstName = name.Substring(0, sepPos);
                remainingName = name.Substring(sepPos+1);
            }
            for (int i=0; i<mMediaLists.Count; i++) {
                MondoMediaList aMediaList = mMediaLists[i];
                if (aMediaList.Name.Equals(firstName, StringComparison.CurrentCultureIgnoreCase)) {
                    if (remainingName.Equals("")) {
                        return aMediaList;
                    } else {
                        return aMediaList.GetMediaList(remainingName);
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Searches direct children in order and goes into each child before moving to the next.
        /// Only the first match is removed, and it is not disposed. This list's own ID is never
        /// checked, and the comparison is ordinal, unlike the case-insensitive lookups elsewhere.
        /// </summary>
        public bool RemovePlayListByID(string id) {
            bool result = false;
            for (int i=0; i<mMediaLists.Count; i++) {
                MondoMediaList aMediaList = mMediaLists[i];
                if (aMediaList.ID == id) {
                    MediaLists.RemoveRange(i, 1);
                    result = true;
                    break;
                } else {
                    if (aMediaList.RemovePlayListByID(id)) {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Checks this list first and then each child subtree in order, ignoring case under the
        /// current culture, and returns the first match or null.
        /// </summary>
        public MondoMediaList GetMediaListByID(string id) {
            MondoMediaList result = null;
            if (mID.Equals(id, StringComparison.CurrentCultureIgnoreCase)) {
                result = this;
            } else {
                for (int i=0; i<mMediaLists.Count; i++) {
                    MondoMediaList aMediaList = mMediaLists[i].GetMediaListByID(id);
                    if (aMediaList != null) {
                        result = aMediaList;
                        break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// A matching list with Published 1 or 2 returns its own URL, built from the media type,
        /// the owner (or screenName when the owner is empty) and its name. Published 3 returns an
        /// empty string, and any other value returns the inherited parentWikiURL. For example, with
        /// an unpublished root, a child at 2 and a grandchild at 0 that is the target, the result
        /// is the child's URL.
        /// </summary>
        public string GetPlayListWikiURL(string id, string parentWikiURL, string screenName) {
            string result = "";
            if (mID.Equals(id, StringComparison.CurrentCultureIgnoreCase)) {
                if (mPublished == 1 || mPublished == 2) {
                    // Published, so use the media list wiki URL
                    string theName = string.IsNullOrEmpty(mOwner) ? screenName: mOwner;
                    result = "http://www.alvoro/" + mMediaType.ToString() + "/" + theName + "/" + mName;
                } else if (Published == 3) {
                    result = "";
                }                 
                else {
                    // So not published, so just use the parent's wiki URL
                    result = parentWikiURL;
                }
            } else {
                // A list that does not match passes its own URL down only when it is published,
                // and otherwise passes on what it received.
                string tempParentURL = parentWikiURL;
                if (mPublished == 1 || mPublished == 2) {
                    // Published, so use the media list wiki URL
                    string theName = string.IsNullOrEmpty(mOwner) ? screenName: mOwner;
                    tempParentURL = "http://www.alvoro/" + mMediaType.ToString() + "/" + theName + "/" + mName;
                }
                for (int i=0; i<mMediaLists.Count; i++) {
                    string temp = MediaLists[i].GetPlayListWikiURL(id, tempParentURL, screenName);
                    if (!string.IsNullOrEmpty(temp)) {
                        result = temp;
                        break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// An empty or null id gives an empty string. This list's own items are checked before its
        /// child lists. The result is the URL of the nearest published list, this one or an
        /// ancestor, that holds the item, or else the parentWikiURL given at the top. When that URL
        /// is empty, the search goes on into the child lists.
        /// </summary>
        public string GetPlayMediaWikiURL(string id, string parentWikiURL, string screenName) {
            string result = "";
            if (!string.IsNullOrEmpty(id)) {
                string tempParentURL = parentWikiURL;
                if (mPublished == 1 || mPublished == 2) {
                    // Published, so use the media list wiki URL
                    string theName = string.IsNullOrEmpty(mOwner) ? screenName: mOwner;
                    tempParentURL = "http://www.alvoro/" + mMediaType.ToString() + "/" + theName + "/" + mName;
                }
                for (int i=0; i<mMediaItems.Count; i++) {
                    if (mMediaItems[i].ID.Equals(id, StringComparison.CurrentCultureIgnoreCase)) {
                        result = tempParentURL;
                        break;
                    }
                }
                if (string.IsNullOrEmpty(result)) {
                    for (int i=0; i<mMediaLists.Count; i++) {
                        string temp = MediaLists[i].GetPlayMediaWikiURL(id, tempParentURL, screenName);
                        if (!string.IsNullOrEmpty(temp)) {
                            result = temp;
                            break;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Searches only this list's own items, ignoring case, and returns the first title match or
        /// null.
        /// </summary>
        public MondoMedia GetMedia(string title) {
            for (int i=0; i<mMediaItems.Count; i++) {
                MondoMedia aMedia = mMediaItems[i];
                if (aMedia.Title.Equals(title, StringComparison.CurrentCultureIgnoreCase)) {
                    return aMedia;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns false when this list's own items already hold the title. Unlike
        /// AddMedia(MondoMedia), this overload neither calls ListChanged nor sets the list's media
        /// type.
        /// </summary>
        public bool AddMedia(TelritroMediaType type, string mediaTitle, string sourceURL, string referenceURL, string imageURL) {
            MondoMedia aMedia = GetMedia(mediaTitle);
            if (aMedia == null) {
                aMedia = new MondoMedia();
                aMedia.MediaType = type;
                aMedia.Title = mediaTitle;
                aMedia.MediaURL = sourceURL;
                aMedia.ReferenceURL = referenceURL;
                aMedia.ImageURL = imageURL;
                mMediaItems.Add(aMedia);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Empties both collections without disposing child lists or calling ListChanged, then
        /// forces a garbage collection.
        /// </summary>
        public void Clear() {
            mMediaItems.Clear();
            mMediaLists.Clear();
            GC.Collect();
        }
        /// <summary>
        /// Counts this list's items plus every descendant's items, null entries included. This
        /// total defines the range of the flat index.
        /// </summary>
        public int MediaCount {
            get {
                int result = mMediaItems.Count;
                for (int i=0; i<mMediaLists.Count; i++) {
                    result += mMediaLists[i].MediaCount;
                }
                return result;
            }
        }
        /// <summary>
        /// Null entries are skipped here, so this count can be lower than MediaCount.
        /// </summary>
        public int PlayableMediaCount {
            get {
                int result = 0;
                for (int i=0; i<mMediaItems.Count; i++) {
                    MondoMedia aMedia = mMediaItems[i];
                    if (aMedia != null && aMedia.MediaPlayable) { result++; }
                }
                for (int i=0; i<mMediaLists.Count; i++) {
                    result += mMediaLists[i].PlayableMediaCount;
                }
                return result;
            }
        }
        public int SelectedPlayableMediaCount {
            get {
                int result = 0;
                for (int i=0; i<mMediaItems.Count; i++) {
                    MondoMedia aMedia = mMediaItems[i];
                    if (aMedia != null && aMedia.MediaPlayable && !aMedia.Deselected) { result++; }
                }
                for (int i=0; i<mMediaLists.Count; i++) {
                    result += mMediaLists[i].SelectedPlayableMediaCount;
                }
                return result;
            }
        }
        /// <summary>
        /// Searches backwards from startingIndex for a playable, selected item, wrapping round to
        /// the end, and never returns startingIndex itself. It gives -1 when there is none. For
        /// example, with count 5 and start 2, it checks 1, 0, 4 and then 3.
        /// </summary>
        public int PreviousSelectedPlayableMediaIndex(int startingIndex) {
            int result = -1;
            int count = MediaCount;
            if (startingIndex <= 0) {
                // From the end of the list, down to the first item unless it is the start
                for (int i=count-1; i>=0 && i!=startingIndex; i--) {
                    MondoMedia aMedia = GetMediaByIndex(i);
                    if (aMedia != null && aMedia.MediaPlayable && !aMedia.Deselected) {
                        result = i;
                        break;
                    }
                }
            } else {
                // From the starting point
                for (int i=startingIndex-1; i>=0; i--) {
                    MondoMedia aMedia = GetMediaByIndex(i);
                    if (aMedia != null && aMedia.MediaPlayable && !aMedia.Deselected) {
                        result = i;
                        break;
                    }
                }
                // From the end of the list to the starting point
                if (result < 0) {
                    for (int i=count-1; i>startingIndex; i--) {
                        MondoMedia aMedia = GetMediaByIndex(i);
                        if (aMedia != null && aMedia.MediaPlayable && !aMedia.Deselected) {
                            result = i;
                            break;
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Counts playable, selected items at flat indexes after current. A current of -1 counts
        /// from 0, and a current at or past count-1 gives 0.
        /// </summary>
        public int RemainingSelectedPlayableMediaCount(int current) {
            int count = MediaCount;
            int result = 0;
            if (current < count-1) {
                for (int i=current+1; i<count; i++) {
                    MondoMedia aMedia = GetMediaByIndex(i);
                    if (aMedia.MediaPlayable && !aMedia.Deselected) {
                        result++;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Maps a flat index to an item, first in this list's own items and then through each
        /// child's MediaCount in turn. For example, with 3 own items and children holding 2 and 4
        /// items, index 6 skips A (6-3=3, which is not below 2) and calls B.GetMediaByIndex(1).
        /// </summary>
        public MondoMedia GetMediaByIndex(int index) {
            MondoMedia result = null;
            if (index < 0 || index >= MediaCount) {
                result = null;
            } else if (index < mMediaItems.Count) {
                result = mMediaItems[index];
            } else {
                int processed = mMediaItems.Count;
                for (int i=0; i<mMediaLists.Count; i++) {
                    MondoMediaList aMediaList = mMediaLists[i];
                    int temp = aMediaList.MediaCount;
                    int remainingIndex = index - processed;
                    if (remainingIndex < temp) {
                        result = aMediaList.GetMediaByIndex(remainingIndex);
                        break;
                    } else {
                        processed += temp;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Reads the screen name from TelritroRegKey on every call. The owner matching it, ignoring
        /// case, gives true. An empty screen name gives false. Otherwise both Collaborative and
        /// Role must be positive.
        /// </summary>
        public bool Editable {
            get {
                bool result = false;
                TelritroRegKey reg = new TelritroRegKey();
                string screenName = reg.ScreenName;
                if (Owner.Equals(screenName, StringComparison.CurrentCultureIgnoreCase)) {
                    result = true;
                } else if (string.IsNullOrEmpty(screenName)) {
                    result = false;
                } else if (Collaborative > 0 && Role > 0) {
                    result = true;
                }
                return result;
            }
        }
        /// <summary>
        /// Any media in the tree, or an owner other than the fixed account name, gives true. For
        /// lists that account owns, it needs a screen name equal to that account, or a non-empty
        /// screen name with a positive Role.
        /// </summary>
        public bool Displayable {
            get {
                bool result = false;
                if (MediaCount > 0) {
                    result = true;
                } else if (!Owner.Equals("alvoro", StringComparison.CurrentCultureIgnoreCase)) {
                    result = true;
                } else {
                    TelritroRegKey reg = new TelritroRegKey();
                    string screenName = reg.ScreenName;
                    if (screenName.Equals("alvoro", StringComparison.CurrentCultureIgnoreCase)) {
                        result = true;
                    } else if (string.IsNullOrEmpty(screenName)) {
                        result = false;
                    } else if (mRole > 0) {
                        result = true;
                    }
                }
                return result;
            }
        }
        /// <summary>
        /// Counts only direct children, not deeper lists.
        /// </summary>
        public int DisplayableMediaListCount {
            get {
                int result = 0;
                for (int i=0; i<mMediaLists.Count; i++) {
                    if (mMediaLists[i].Displayable) { result++; }
                }
                return result;
            }
        }
        /// <summary>
        /// Copies this list into a new one through Copy, which copies fields, child lists and
        /// cloned items, and returns it clean. On an exception it disposes the partial copy and
        /// returns null.
        /// </summary>
        public MondoMediaList Clone() {
            MondoMediaList result = null;
            try {
                result = new MondoMediaList();
                // Use the copy as they are the same
                result.Copy(this);
                result.mIsChanged = false;
                return result;
            } catch {
                if (result != null) {
                    result.Dispose();
                }
                return null;
            }
        }
		/// <summary>
		/// Does nothing for a null argument. Otherwise it overwrites every field, ID and LastUpdate
		/// included, and sets the change flag to saveNeeded. Existing items and child lists stay,
		/// and the source's are added after them: child lists through Copy, items through
		/// MondoMedia.Clone.
		/// </summary>
		public void Append(MondoMediaList mediaList, bool saveNeeded) {
            if (mediaList != null) {
                mID = mediaList.mID;
                mName = mediaList.mName;
                mDesc = mediaList.mDesc;
                mOwner = mediaList.mOwner;
                mParentID = mediaList.mParentID;
                mLastUpdate = mediaList.mLastUpdate;
                mMediaType = mediaList.mMediaType;
                mFileName = mediaList.mFileName;
				mRating = mediaList.mRating;
                mFrequency = mediaList.mFrequency;
                mHeading1 = mediaList.mHeading1;
                mHeading2 = mediaList.mHeading2;
                mCollaborative = mediaList.mCollaborative;
				mPublished = mediaList.mPublished;
				mRole = mediaList.mRole;
				mCategory = mediaList.mCategory;
                mPageURL = mediaList.mPageURL;
                mIsQAList = mediaList.mIsQAList;
				mIsChanged = saveNeeded;
                // Go through all the media lists
                for (int i=0; i<mediaList.mMediaLists.Count; i++) {
                    MondoMediaList newMediaList = null;
                    try {
                        newMediaList = new MondoMediaList();
                        // A child list that fails to copy is disposed and left out, and the loop
                        // goes on.
                        newMediaList.Copy(mediaList.mMediaLists[i], false);
                        mMediaLists.Add(newMediaList);
                    } catch {
                        if (newMediaList != null) {
                            newMediaList.Dispose();
                        }
                    }
                }
                // Go through all the media items
                for (int i=0; i<mediaList.mMediaItems.Count; i++) {
                    mMediaItems.Add(mediaList.mMediaItems[i].Clone());
                }
            }
        }
        public void Append(MondoMediaList mediaList) {
            Append(mediaList, true);
        }
        /// <summary>
        /// Clears first, so after Append the list mirrors the source. saveNeeded becomes the change
        /// flag.
        /// </summary>
        public void Copy(MondoMediaList mediaList, bool saveNeeded) {
            Clear();
            GC.Collect();
            Append(mediaList, saveNeeded);
        }
        public void Copy(MondoMediaList mediaList) {
            Copy(mediaList, false);
        }
        /// <summary>
        /// Compares each direct child's ToString, so Heading1 wins over Name. For example, a child
        /// with Heading1 "Top" and Name "x" does not match "x".
        /// </summary>
        public bool MediaListExists(string name) {
            bool result = false;
            for (int i=0; i<mMediaLists.Count; i++) {
                if (MediaLists[i].ToString().Equals(name, StringComparison.CurrentCultureIgnoreCase)) {
                    result = true;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Returns this list's first item, or else the first non-null FirstMedia among the child
        /// lists in order, or null when the tree holds no media.
        /// </summary>
        public MondoMedia FirstMedia
        {
            get {
                MondoMedia firstMedia = null;
                if (mMediaItems.Count > 0) {
                        firstMedia = mMediaItems[0];
                } else if (mMediaLists.Count > 0) {
                    for (int i=0; i<mMediaLists.Count; i++) {
                        MondoMedia tempMedia = mMediaLists[i].FirstMedia;
                        if (tempMedia != null) {
                            firstMedia = tempMedia;
                            break;
                        }
                    }
                }
                return firstMedia;
            }
        }
    }
}
