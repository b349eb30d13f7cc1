/*
 * Parses tuning data given as text: an XML strategies document with user agent strings, a session
 * cookie string and aspect ratio rules, and a compact "A:" strategy string whose numbered fields
 * pick integer options. MondoStrategies reads the XML and passes each aspectRatio element to
 * AspectRatioStrategy, keeping only the valid ones. Its lists are read through 1-based getters,
 * where 0 returns no entry. MondoMediaStrategy turns the strategy string into plain integer
 * settings, and some of those, such as UserAgentStrategyIndex, fit those getters. Parse failures
 * are reported through a bool result and an error property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Globalization;
using System.Web;

namespace ElbeRel
{
    /// <summary>
    /// Size and shape bounds read from one aspectRatio element; every bound is 0 until set, and
    /// IsValid rejects 0.
    /// </summary>
    public class AspectRatioStrategy
    {
        public int MinHeight { get; set; }
        public int MinWidth { get; set; }
        public float MinAspectRatio { get; set; }
        public float MaxAspectRatio { get; set; }
        /// <summary>
        /// Set to a message only by FromXmlString when loading or parsing throws; FromXml never
        /// writes it.
        /// </summary>
        public string LastError { get; private set; }

        public AspectRatioStrategy()
        {
           MinHeight = 0;
           MinWidth = 0;
           MinAspectRatio = 0.0f;
           MaxAspectRatio = 0.0f;
           LastError = string.Empty;
        }

        public void Reset()
        {
            MinHeight = 0;
            MinWidth = 0;
            MinAspectRatio = 0.0f;
            MaxAspectRatio = 0.0f;
            LastError = string.Empty;
        }

        /// <summary>
        /// Copies every bound and LastError; a null src throws NullReferenceException.
        /// </summary>
        public void Copy(AspectRatioStrategy src)
        {
            MinWidth = src.MinWidth;
            MinHeight = src.MinHeight;
            MinAspectRatio = src.MinAspectRatio;
            MaxAspectRatio = src.MaxAspectRatio;
            LastError = src.LastError;
        }

        public bool IsValid
        {
            get
            {
                // Example: minWidth 320, minHeight 240, minAspectRatio 1.2 and maxAspectRatio 1.9
                // are valid. A max of 1.2 with a min of 1.2 fails because the max must be strictly
                // greater, and a zero or missing size fails too.
                return (MinHeight > 0 && MinWidth > 0 && MinAspectRatio > 0.0f && MaxAspectRatio > MinAspectRatio);
            }
        }

        public bool FromXmlString(string xmlStr)
        {
            bool bSuccessful = false;
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver keeps the parser from fetching DTDs or external entities that the
            // input references.
            xmlDoc.XmlResolver = null;
            try
            {
                // receive strategies.xml
                xmlDoc.LoadXml(xmlStr);

                // FirstChild is the first node of any kind, so the string must begin directly with
                // the aspectRatio element; a leading declaration or comment reaches FromXml
                // instead and is rejected.
                XmlNode node = xmlDoc.FirstChild; // should be <aspectRatio>

                bSuccessful = FromXml(node);
            }
            catch (Exception ex)
            {
                this.LastError = ex.Message;
                // The finally block still runs after this return and empties the document.
                return false;
            }
            finally
            {
                xmlDoc.RemoveAll();
                xmlDoc = null;
            }
            return bSuccessful;
        }

        /// <summary>
        /// Reads the four attributes independently. A missing or unparsable attribute is skipped
        /// and keeps its current value: 0 on a fresh object, or the earlier value on a reused one.
        /// The result is IsValid over whatever was set. Any node that is not named aspectRatio
        /// returns false and changes nothing.
        /// </summary>
        public bool FromXml(XmlNode node)
        {
            bool bSuccessful = false;
            // node should be <aspectRatio>
            // parse the aspect ratio attribute
            if (node != null && node.Name == "aspectRatio")
            {
                XmlAttribute attribute = node.Attributes["minWidth"];
                try
                {
                    if (attribute != null)
                    {
                        Console.WriteLine("MinWidth=" + attribute.Value);
                        // Convert.ToInt32 throws on text such as "320px" or on int overflow; the
                        // empty catch swallows the error so the remaining attributes are still
                        // read.
                        this.MinWidth = Convert.ToInt32(attribute.Value);
                    }
                }
                catch
                {
                }

                attribute = node.Attributes["minHeight"];
                try
                {
                    if (attribute != null)
                    {
                        Console.WriteLine("MinHeight=" + attribute.Value);
                        this.MinHeight = Convert.ToInt32(attribute.Value);
                    }
                }
                catch
                {
                }

                attribute = node.Attributes["minAspectRatio"];
                try
                {
                    if (attribute != null)
                    {
                        Console.WriteLine("MinAspectRatio=" + attribute.Value);
                        // Invariant culture makes "1.78" parse the same way on a device whose
                        // locale uses a decimal comma.
                        this.MinAspectRatio = float.Parse(attribute.Value, CultureInfo.InvariantCulture.NumberFormat);
                    }
                }
                catch
                {
                }

                attribute = node.Attributes["maxAspectRatio"];
                try
                {
                    if (attribute != null)
                    {
                        Console.WriteLine("MaxAspectRatio=" + attribute.Value);
                        this.MaxAspectRatio = float.Parse(attribute.Value, CultureInfo.InvariantCulture.NumberFormat);
                    }
                }
                catch
                {
                }
                bSuccessful = IsValid;
                Console.WriteLine("AspectRatioStrategy IsValid="+ bSuccessful.ToString());
            }

            return bSuccessful;
        }
    }

    /// <summary>
    /// Holds the result of the last ParseStrategiesXml; SessionCookies falls back to the same
    /// default string in the constructor and at the start of each parse.
    /// </summary>
    public class MondoStrategies
    {
        public List<string> UserAgentStrings  { get; private set; }
        public string SessionCookies { get; set; }
        public List<AspectRatioStrategy> AspectRatioStrategies { get; private set; }
        public string LastError { get; private set; }

        public MondoStrategies()
        {
            UserAgentStrings = new List<string>();
            SessionCookies = "hideIntercept=true";
            AspectRatioStrategies = new List<AspectRatioStrategy>();
            LastError = string.Empty;
        }

        /// <summary>
        /// Walks the direct children of the strategy element in document order. Each
        /// userAgentString with a non-blank decoded value is appended, so duplicates are kept and
        /// list order follows the document. For sessionCookies the last non-blank value wins. Each
        /// aspectRatio element becomes a new AspectRatioStrategy that is kept only if valid. Other
        /// element names, text and comments are passed over. If an exception stops the walk,
        /// entries added before it stay, and the method returns false.
        /// </summary>
        private bool FromXml(XmlNode rootNode)
        {
            bool bSuccessful = false;
            // node should be <strategy>
            if (rootNode != null)
            {
                try
                {
                    XmlNode node = rootNode.FirstChild;
                    // parse the user agent string
                    while (node != null)
                    {
                        Console.WriteLine("Parsing node: " + node.Name);
                        if (node.Name == "userAgentString")
                        {
                            XmlAttribute attribute = node.Attributes["value"];
                            if (attribute != null)
                            {
                                // UrlDecode turns %XX escapes and '+' into characters; for
                                // example, "Mozilla%2F5.0+(Linux)" becomes "Mozilla/5.0 (Linux)".
                                string valueString = HttpUtility.UrlDecode(attribute.Value).Trim();
                                Console.WriteLine("Value String = " + valueString);
                                if (!string.IsNullOrWhiteSpace(valueString))
                                {
                                    this.UserAgentStrings.Add(valueString);
                                }
                            }
                        }
                        else if (node.Name == "sessionCookies")
                        {
                            XmlAttribute attribute = node.Attributes["value"];
                            if (attribute != null)
                            {
                                string valueString = HttpUtility.UrlDecode(attribute.Value).Trim();
                                Console.WriteLine("Value String = " + valueString);
                                if (!string.IsNullOrWhiteSpace(valueString))
                                {
                                    this.SessionCookies = valueString;
                                }
                            }
                        }
                        else if (node.Name == "aspectRatio")
                        {
                            AspectRatioStrategy ratio = new AspectRatioStrategy();
                            if(ratio.FromXml(node))
                            {
                                // Dropping an invalid ratio shifts the 1-based positions of later
                                // ones: with three elements where the second is invalid, the third
                                // is returned for index 2.
                                this.AspectRatioStrategies.Add(ratio);
                            }
                        }
                        node = node.NextSibling;
                    }

                    bSuccessful = true;
                }
                catch (Exception ex)
                {
                    this.LastError = ex.Message;
                    bSuccessful = false;
                }
            }
            return bSuccessful;
        }

        /// <summary>
        /// Replaces the held strategies with those in xmlStr. Clearing happens only after LoadXml
        /// succeeds, so malformed XML keeps the previous lists and cookie and returns false with
        /// LastError set. Well-formed XML whose root element is not named strategy clears them and
        /// returns false. LastError is never cleared, so a success leaves any earlier message in
        /// place.
        /// </summary>
        public bool ParseStrategiesXml(string xmlStr)
        {
            bool bSuccessful = false;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            try
            {
                // parse strategies.xml
                xmlDoc.LoadXml(xmlStr);
                UserAgentStrings.Clear();
                SessionCookies = "hideIntercept=true";
                AspectRatioStrategies.Clear();

                XmlNode node = xmlDoc.FirstChild; // should be <strategies>
                Console.WriteLine("Parsing Started");
                // Scans the top-level nodes, so a leading declaration or comment is passed over; a
                // document has a single root element, so at most one strategy element is found.
                while (node != null)
                {
                    if (node.Name == "strategy")
                    {
                        Console.WriteLine("Parsing <strtegy>");
                        bSuccessful = FromXml(node);
                        break;
                    }
                    node = node.NextSibling;
                }
                Console.WriteLine("Parsing Done");
            }
            catch (Exception ex)
            {
                this.LastError = ex.Message;
                bSuccessful = false;
            }
            finally
            {
                xmlDoc.RemoveAll();
                xmlDoc = null;
            }
            return bSuccessful;
        }

        /// <summary>
        /// Uses a 1-based index: with three strings, 1 returns the first and 3 the last, while 0, a
        /// negative index or 4 returns an empty string.
        /// </summary>
        public string GetUserAgentString(int index)
        {
            if (index > 0 && index <=  UserAgentStrings.Count)
            {
                return UserAgentStrings[index - 1];
            }
            return string.Empty;
        }

        /// <summary>
        /// Follows the same 1-based rule as GetUserAgentString but returns null when out of range;
        /// the result is the stored instance, not a copy.
        /// </summary>
        public AspectRatioStrategy GetAspectRatioStrategy(int index)
        {
            if (index > 0 && index <= AspectRatioStrategies.Count)
            {
                return AspectRatioStrategies[index - 1];
            }
            return null;
        }
    }

    /// <summary>
    /// Integer settings decoded from a strategy string; the two percentages default to 100 for
    /// thumbnails and 89 for page load, and everything else defaults to 0.
    /// </summary>
    public class MondoMediaStrategy
    {
        private const int DefaultPageLoadPercent = 89;
        private const int DefaultThumbnailLoadPercent  = 100;
        // A:1.23, 2.45, 3:45
        //
        // field 1 - user agent string strategy
        // 1 - xml file with version string

        public int UserAgentStrategyIndex { get; set; }
        public int ThumbnailLoadPercent { get; set; }
        public int PageLoadPercent { get; set; }
        public int MouseClickStrategyIndex { get; set; }
        public int ResizeStrategyIndex { get; set; }
        public int AspectRatioStrategyIndex { get; set; }
        public int VideoReadyStrategy { get; set; }
        public int VideoCleanUpStrategy { set; get; }
        public int FrameVideoStrategy { get; set; }
        public int VideoZoomStrategy { get; set; }
        public int HardwareAccelerationStrategy { get; set; }
        public int PreloadStrategy { get; set; }
        public int RunJavascriptStrategy { get; set; }
        /// <summary>
        /// Empty after a successful parse; otherwise it holds one of three messages saying why the
        /// last ParseStrategyString failed.
        /// </summary>
        public string ParseError { get; private set; }
        public MondoMediaStrategy()
        {
            Reset();
            ParseError = string.Empty;
        }

        /// <summary>
        /// Restores every setting to its default but leaves ParseError alone; ParseStrategyString
        /// calls it on every rejection, so a rejected string also drops settings kept from an
        /// earlier parse or Copy.
        /// </summary>
        public void Reset()
        {
            UserAgentStrategyIndex = 0;
            ThumbnailLoadPercent  =  DefaultThumbnailLoadPercent;
            PageLoadPercent = DefaultPageLoadPercent;
            MouseClickStrategyIndex = 0; // don't click
            ResizeStrategyIndex = 0; // no resize
            AspectRatioStrategyIndex = 0; // no aspect ratio fix
            VideoReadyStrategy = 0;
            VideoCleanUpStrategy = 0;
            FrameVideoStrategy = 0;
            VideoZoomStrategy = 0;
            HardwareAccelerationStrategy = 0;
            PreloadStrategy = 0;
            RunJavascriptStrategy = 0;
        }

        /// <summary>
        /// Copies every setting and ParseError; a null strategy throws NullReferenceException.
        /// </summary>
        public void Copy(MondoMediaStrategy strategy)
        {
            UserAgentStrategyIndex = strategy.UserAgentStrategyIndex;
            ThumbnailLoadPercent = strategy.ThumbnailLoadPercent;
            PageLoadPercent = strategy.PageLoadPercent;
            MouseClickStrategyIndex = strategy.MouseClickStrategyIndex;
            ResizeStrategyIndex = strategy.ResizeStrategyIndex;
            AspectRatioStrategyIndex = strategy.AspectRatioStrategyIndex;
            VideoReadyStrategy = strategy.VideoReadyStrategy;
            VideoCleanUpStrategy = strategy.VideoCleanUpStrategy;
            FrameVideoStrategy = strategy.FrameVideoStrategy;
            VideoZoomStrategy = strategy.VideoZoomStrategy;
            HardwareAccelerationStrategy = strategy.HardwareAccelerationStrategy;
            PreloadStrategy = strategy.PreloadStrategy;
            RunJavascriptStrategy = strategy.RunJavascriptStrategy;
            ParseError = strategy.ParseError;
        }

        /// <summary>
        /// Expects "A:" followed by comma-separated field.value tokens. For example, "A: 1.2, 3.75,
        /// 5.9" sets UserAgentStrategyIndex to 2 and PageLoadPercent to 75. The 9 lies outside 0..2
        /// for field 5, so MouseClickStrategyIndex becomes 0. Fields the string does not name keep
        /// their current values, so a successful parse is applied on top of earlier settings.
        /// </summary>
        public bool ParseStrategyString(string valueString)
        {
            bool bSuccessful = false;
            if (string.IsNullOrWhiteSpace(valueString))
            {
                ParseError = "Empty Strategy String";
                Reset();
                return false;
            }
            char[] comma = { ',' };
            char[] dot = { '.' };
            char[] colon = { ':' };

            // Exactly one colon is required: "A:1.2:3" splits into three parts and is rejected as
            // a wrong format, and so is a string with no colon.
            string[] bucket = valueString.Split(colon);

            if (bucket != null && bucket.Length == 2)
            {
                // The prefix is trimmed before the comparison, so " A :" passes, while "a:" fails
                // with Wrong Version.
                if (bucket[0].Trim() == "A") // Version
                {
                    string[] tokens = bucket[1].Split(comma);
                    if (tokens != null && tokens.Length > 0)
                    {
                        for (int i = 0; i < tokens.Length; i++)
                        {
                            string token = tokens[i].Trim();
                            if (!string.IsNullOrWhiteSpace(token))
                            {
                                // A token needs exactly one dot, so "3.75.1" or "375" is skipped
                                // and the later tokens are still read.
                                string[] numbers = token.Split(dot);
                                if (numbers != null && numbers.Length == 2)
                                {
                                    int field1;

                                    try
                                    {
                                        // Convert.ToInt32 throws on text, on an empty part or on
                                        // values beyond int range, and the catch turns that into
                                        // 0; for example, "1.x" sets UserAgentStrategyIndex to 0.
                                        field1 = Convert.ToInt32(numbers[0].Trim());
                                    }
                                    catch (Exception)
                                    {
                                        // A field number that fails to parse becomes 0, which
                                        // matches no branch below, so the whole token is ignored.
                                        field1 = 0;
                                    }

                                    int field2;

                                    try
                                    {
                                        field2 = Convert.ToInt32(numbers[1].Trim());
                                    }
                                    catch (Exception)
                                    {
                                        field2 = 0;
                                    }

                                    // Each field number maps to one setting, and a value outside
                                    // that setting's range sets its default rather than keeping
                                    // the earlier value. Field 4, 0, negatives and numbers above
                                    // 14 have no branch and are ignored.
                                    if (field1 == 1)
                                    {
                                        if (field2 > 0)
                                        {
                                            this.UserAgentStrategyIndex = field2;
                                        }
                                        else
                                        {
                                            // use default user agent
                                            this.UserAgentStrategyIndex = 0;
                                        }
                                    }
                                    else if (field1 == 2)
                                    {
                                        // The range is 1..100, so "2.0" or "2.150" sets
                                        // ThumbnailLoadPercent back to its default of 100; field 3
                                        // follows the same rule with a default of 89.
                                        if (field2 > 0 && field2 <= 100)
                                        {
                                            this.ThumbnailLoadPercent = field2;
                                        }
                                        else
                                        {
                                            this.ThumbnailLoadPercent = DefaultThumbnailLoadPercent;
                                        }
                                    }
                                    else if (field1 == 3)
                                    {
                                        if (field2 > 0 && field2 <= 100)
                                        {
                                            this.PageLoadPercent = field2;
                                        }
                                        else
                                        {
                                            this.PageLoadPercent = DefaultPageLoadPercent;
                                        }
                                    }
                                    else if (field1 == 5)
                                    {
                                        if(field2 >=0 && field2 <= 2)
                                        {
                                            this.MouseClickStrategyIndex = field2;
                                        }
                                        else
                                        {
                                            this.MouseClickStrategyIndex = 0;
                                        }
                                    }
                                    else if (field1 == 6)
                                    {
                                        // No upper bound is applied here; a negative value, as in
                                        // "6.-1", gives 0.
                                        if (field2 >= 0)
                                        {
                                            this.ResizeStrategyIndex = field2;
                                        }
                                        else
                                        {
                                            this.ResizeStrategyIndex = 0;
                                        }
                                    }
                                    else if (field1 == 7)
                                    {
                                        if (field2 >= 0)
                                        {
                                            this.AspectRatioStrategyIndex = field2;
                                        }
                                        else
                                        {
                                            this.AspectRatioStrategyIndex = 0;
                                        }
                                    }
                                    else if (field1 == 8)
                                    {
                                        if (field2 >= 0 && field2 <= 1)
                                        {
                                            this.VideoReadyStrategy = field2;
                                        }
                                        else
                                        {
                                            this.VideoReadyStrategy = 0;
                                        }
                                    }
                                    else if (field1 == 9) // pause only
                                    {
                                        if (field2 >= 0 && field2 <= 2)
                                        {
                                            this.VideoCleanUpStrategy = field2;
                                        }
                                        else
                                        {
                                            this.VideoCleanUpStrategy = 0;
                                        }
                                    }
                                    else if (field1 == 10) // remove framed video
                                    {
                                        if (field2 > 0)
                                        {
                                            this.FrameVideoStrategy = field2;
                                        }
                                        else
                                        {
                                            this.FrameVideoStrategy = 0;
                                        }
                                    }
                                    else if (field1 == 11) // webview.zoomBy
                                    {
                                        if (field2 >= 0 && field2 <= 3)
                                        {
                                            this.VideoZoomStrategy = field2;
                                        }
                                        else
                                        {
                                            this.VideoZoomStrategy = 0;
                                        }
                                    }
                                    else if (field1 == 12) // Hardware Acceleration
                                    {
                                        if (field2 >= 0 && field2 <= 1)
                                        {
                                            this.HardwareAccelerationStrategy = field2;
                                        }
                                        else
                                        {
                                            this.HardwareAccelerationStrategy = 0;
                                        }
                                    }
                                    else if (field1 == 13) // preload
                                    {
                                        if (field2 >= 0 && field2 <= 2)
                                        {
                                            this.PreloadStrategy = field2;
                                        }
                                        else
                                        {
                                            this.PreloadStrategy = 0;
                                        }
                                    }
                                    else if (field1 == 14)
                                    {
                                        if (field2 >= 0 && field2 <= 1)
                                        {
                                            this.RunJavascriptStrategy = field2;
                                        }
                                        else
                                        {
                                            this.RunJavascriptStrategy = 0;
                                        }
                                    }
                                }
                            }
                        }
                        // after all tokens are parsed
                        ParseError = string.Empty;
                        // Success depends only on the outer format, so a string whose tokens are
                        // all skipped, such as "A:" or "A:x", still returns true and changes
                        // nothing.
                        bSuccessful = true;
                    }
                    else
                    {
                        ParseError = "Wrong Strategy Format";
                    }
                }
                else
                {
                    ParseError = "Wrong Version";
                }
            }
            else
            {
                ParseError = "Wrong Strategy Format";
            }

            // Rejections happen before any token is read, so this Reset only clears the settings
            // held from earlier calls.
            if (!bSuccessful)
            {
                Reset();
            }
            return bSuccessful;
        }
       
    }
}
