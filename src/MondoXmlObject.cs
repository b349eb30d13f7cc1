/*
 * Base for objects that read and write themselves as XML: subclasses supply FromXml for one node
 * and ToXml for one element, and these helpers wrap them with document loading and saving. The
 * loaders offer each top-level node in turn to FromXml and stop at the first it accepts. Every
 * helper reports failure through LastError and a false or empty result instead of throwing.
 */
using System;
using System.Xml;


namespace ElbeRel
{    
    [Serializable]
    public abstract class MondoXmlObject : MondoLastErrorProvider
    {
        public abstract bool FromXml(XmlNode node);
        public abstract void ToXml(XmlDocument doc, XmlNode topNode);

        public virtual bool FromXmlString(ref String xmlStr)
        {            
            XmlDocument doc = new XmlDocument();
            // A null resolver stops the parser from fetching external DTDs or entities while
            // loading.
            doc.XmlResolver = null;
            try
            {
                doc.LoadXml(xmlStr);
                // Only top-level nodes such as the XML declaration and the root element are tried,
                // so a matching element nested inside another root is never found.
                for (XmlNode node = doc.FirstChild; node != null; node = node.NextSibling)
                {
                    if (FromXml(node))
                        return true;
                }
                return false;
            }
            catch (Exception exp)
            {
                LastError = exp.Message;
                return false;
            }
            finally
            {
                doc.RemoveAll();
                doc = null;
            }
        }
        public virtual bool FromXmlFile(String path)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.Load(path);
                for (XmlNode node = doc.FirstChild; node != null; node = node.NextSibling)
                {
                    if (FromXml(node))
                        return true;
                }
                return false;
            }
            catch (Exception exp)
            {
                LastError = exp.Message;
                return false;
            }
            finally
            {
                doc.RemoveAll();
                doc = null;
            }
        }
      
        /// <summary>
        /// Renders into a fresh document with no root, so ToXml's element becomes the root and
        /// InnerXml returns it without an XML declaration.
        /// </summary>
        public virtual string ToXmlString()
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                ToXml(doc, null);
                return doc.InnerXml;
            }
            catch (Exception exp)
            {
                LastError = exp.Message;
                return "";
            }
            finally
            {
                doc.RemoveAll();
                doc = null;
            }
        }
        public virtual bool ToXmlFile(string path)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                ToXml(doc, null);
                doc.Save(path);
                return true;
            }
            catch (Exception exp)
            {
                LastError = exp.Message;
                return false;
            }
            finally
            {
                doc.RemoveAll();
                doc = null;
            }
        }
        
    }
}
