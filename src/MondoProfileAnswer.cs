/*
 * Holds one "Profile" answer (owner, result code, error text, search ID and a list of media lists)
 * and turns it into XML and back. FromXml reads the attributes HTML-decoded and builds one
 * MondoMediaList for each "MediaList" child, keeping only those whose own FromXml returns true.
 * ToXml writes the attributes HTML-encoded and has each media list append itself under the new
 * element. The media lists belong to this object: they are disposed when it is disposed and again
 * whenever FromXml reparses.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Web;
using System.Globalization;

namespace ElbeRel
{
    public class MondoProfileAnswer : MondoXmlObject, IDisposable
    {
        private string mOwner = "";
        private int mResult = 0;
        private string mError = "";
        private string mSearchID = "";
        /// <summary>
        /// Created only in the constructor and never replaced, so MediaLists returns the same list
        /// instance for the object's whole life; Dispose and FromXml empty it in place.
        /// </summary>
        private readonly List<MondoMediaList> mMediaLists = null;
        private readonly CultureInfo mCultureEN_CA = null;
                
        public string Owner { get { return mOwner; } }
        public int Result { get { return mResult; } }
        public string Error { get { return mError; } }
        public string SearchID { get { return mSearchID; } }
                                
        public List<MondoMediaList> MediaLists { get { return mMediaLists; } }
                        
        public MondoProfileAnswer()
        {
            mCultureEN_CA = CultureInfo.CreateSpecificCulture("en-CA");
            mMediaLists = new List<MondoMediaList>();
        }

        ~MondoProfileAnswer()
        {
            // With false, Dispose touches no media lists, so the finalizer calls into no other
            // managed objects.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Once Dispose has run, the finalizer is not needed.
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {                
                // Each list is disposed and then removed, so a second Dispose call finds the list
                // empty and does nothing.
                for(int i = 0; i < mMediaLists.Count; i++)
                {
                    mMediaLists[i].Dispose();
                }
                mMediaLists.Clear();
            }
        }

        /// <summary>
        /// Gives null instead of throwing when the index is out of range; with two lists, index 2
        /// or -1 returns null.
        /// </summary>
        public MondoMediaList GetMediaList(int index)
        {
            MondoMediaList ret = null;
            try
            {
                if (mMediaLists != null && mMediaLists.Count > index && index >= 0)
                {
                    ret = mMediaLists[index];
                }
            }
            catch(Exception)
            {
                ret = null;
            }

            return ret;
        }

        public override bool FromXml(XmlNode node)
        {
            // The name match is case-sensitive. Any other node returns false and leaves all state
            // unchanged.
            if(node.Name == "Profile")
            {
                // Only the media lists are disposed and reset. A missing or unparsable Owner,
                // Result, Error or SearchID attribute leaves the value from before this call.
                mMediaLists.ForEach(l => l.Dispose());
                mMediaLists.Clear();

                //get general
                XmlAttribute att = node.Attributes["Owner"];
                if (att != null)
                {
                    try
                    {
                        mOwner = HttpUtility.HtmlDecode(att.Value);
                    }
                    catch
                    {
                    }
                }

                att = node.Attributes["Result"];
                if (att != null)
                {
                    try
                    {
                        // A value that is not a number or does not fit an Int32, such as
                        // "99999999999", throws here and is ignored.
                        mResult = Convert.ToInt32(att.Value);
                    }
                    catch
                    {
                    }
                }

                att = node.Attributes["Error"];
                if (att != null)
                {
                    try
                    {
                        mError = HttpUtility.HtmlDecode(att.Value);
                    }
                    catch
                    {
                    }
                }

                att = node.Attributes["SearchID"];
                if (att != null)
                {
                    try
                    {
                        mSearchID = HttpUtility.HtmlDecode(att.Value);
                    }
                    catch
                    {
                    }
                }

                //get childs                
                for (XmlNode child = node.FirstChild; child != null; child = child.NextSibling)
                {
                    // Children with any other name, including text and comment nodes, are skipped.
                    if(child.Name == "MediaList")
                    {
                        MondoMediaList temp = null;
                        // After a successful Add, temp is set to null so the finally block leaves
                        // the stored list alone; a list whose FromXml returns false or throws is
                        // disposed there and dropped.
                        try
                        {
                            temp = new MondoMediaList();
                            if (temp.FromXml(child))
                            {
                                mMediaLists.Add(temp);
                                temp = null;
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            if (temp != null)
                                temp.Dispose();
                        }
                    }
                }

                // Returns true even when no media list could be parsed.
                return true;
            }

            return false;
        }

        public override void ToXml(XmlDocument doc, XmlNode topNode)
        {
            
            //creation of profile node
            XmlElement root = doc.CreateElement("Profile");
            // Values are HTML-encoded before SetAttribute, which escapes them again. For example,
            // "a&b" is stored as "a&amp;b" and written as "a&amp;amp;b". FromXml's HtmlDecode
            // undoes the inner step.
            root.SetAttribute("Owner", HttpUtility.HtmlEncode(mOwner));
            // A Result of 0 and an empty Error or SearchID are left out, and reading them back on
            // a new object gives the same defaults. Owner is always written, even when empty.
            if(mResult != 0)
                root.SetAttribute("Result", mResult.ToString());
            if (!string.IsNullOrEmpty(mError))
                root.SetAttribute("Error", HttpUtility.HtmlEncode(mError));
            if (!string.IsNullOrEmpty(mSearchID))
                root.SetAttribute("SearchID", HttpUtility.HtmlEncode(mSearchID));

            //creation of media lists
            for (int i = 0; i < mMediaLists.Count; i++)
            {
                // Each media list adds its own element under root, in list order.
                mMediaLists[i].ToXml(doc, root);
            }

            //add profile in the main tree
            if (topNode != null)
                topNode.AppendChild(root);
            else
                doc.AppendChild(root);            
        }
    }
}
