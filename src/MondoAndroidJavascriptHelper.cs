/*
 * Keeps four downloadable script texts and one strategy XML text, each with a version, and
 * refreshes them from a remote CGI endpoint. UpdateJS calls UpdateAndroidJS once per text, passing
 * a kind key and the version it holds. UpdateAndroidJS first posts to learn the remote version and
 * asks IsNewerVersion whether that version is higher. Only then does it post again for the text,
 * and it accepts the text only if its ending looks complete. A successful ScriptUpdateResult
 * replaces both the text and the version of that item, and a failed one leaves both unchanged.
 * GetVersion reads a version tag embedded in a text.
 */
using System;
using System.Text.RegularExpressions;

namespace ElbeRel
{
    public class MondoAndroidJavascriptHelper
    {
        private const string AndroidJSCgiUrl = "https://www.player.example/cgi-bin/androidjs_adhoc.cgi";

        public string FindMediaJS { get; private set; }
        /// <summary>
        /// Each version property has a public setter, so a caller can seed the version it already
        /// holds before calling UpdateJS. If that value does not parse as a System.Version (null or
        /// empty included), IsNewerVersion returns false and no update is ever accepted for that
        /// item.
        /// </summary>
        public string FindMediaJSVersion { get; set; }
        public string AlignMediaJS { get; private set; }
        public string AlignMediaJSVersion { get; set; }
        public string PlayVideoJS { get; private set; }
        public string PlayVideoJSVersion { get; set; }
        public string YouTubeVideoJS { get; private set; }
        public string YouTubeVideoJSVersion { get; set; }
        public string StrategyXml { get; private set; }
        public string StrategyXmlVersion { get; set; }

        /// <summary>
        /// Both strings are parsed as System.Version and compared field by field, so "1.2.10"
        /// against "1.2.9" gives true because 10 &gt; 9, where a plain string compare would not.
        /// Equal versions give false. Any parse failure is logged and also gives false, so bad
        /// input blocks an update instead of forcing one.
        /// </summary>
        private bool IsNewerVersion(string oldVerString, string newVerString)
        {
            bool bIsNewer = false;
            try
            {
                Version oldVersion = Version.Parse(oldVerString);
                Version newVersion = Version.Parse(newVerString);

                MondoAndroidHelper.LogDebug("Compare old version: " + oldVersion.ToString() + " and new version: " + newVersion.ToString());

                bIsNewer = (newVersion != null && newVersion.CompareTo(oldVersion) > 0);

                MondoAndroidHelper.LogDebug("IsNewerVersion = " + bIsNewer.ToString());               
            }
            catch (Exception ex)
            {
                MondoAndroidHelper.LogException(string.Format("MondoAndroidJavascriptHelper.IsNewerVersion({0}, {1})", oldVerString, newVerString), ex);
                bIsNewer = false;
            }
            return bIsNewer;
        }

        /// <summary>
        /// Outcome of one update attempt. ScriptVersion and ScriptText are filled only when Result
        /// is true, so callers must check Result before reading them.
        /// </summary>
        internal class ScriptUpdateResult {
            public bool Result { get; set; }
            public string ScriptVersion { get; set; }
            public string ScriptText { get; set; }
        }

        /// <summary>
        /// Two-step protocol against the same endpoint. The first post sends only the kind key (for
        /// example "js_find") and expects a bare version string in reply. The second post adds
        /// "&amp;v=" with that version and expects the full text. Result is true only when both
        /// replies arrive, the version is newer, and the text ends with the marker for its kind.
        /// </summary>
        private ScriptUpdateResult UpdateAndroidJS(string js, string jsVer)
        {
            ScriptUpdateResult scriptUpdateResult = new ScriptUpdateResult();
            scriptUpdateResult.Result = false;

            //First get the remote version
            MondoHTTPRequest request = new MondoHTTPRequest();
            string postData = "js=" + js;
                       
            string strVersion = request.SendHTTPPost(AndroidJSCgiUrl, postData);
            if (!string.IsNullOrWhiteSpace(strVersion))
            {
                // The reply is trimmed because IsNewerVersion and the later "v=" parameter both
                // need the bare version.
                strVersion = strVersion.Trim();
                MondoAndroidHelper.LogDebug("MondoAndroidJavascriptHelper UpdateAndroidJS successfully. Version:" + strVersion); 
                //Check the version against there current version
                if (IsNewerVersion(jsVer, strVersion))
                {
                    postData = "js=" + js + "&v=" + strVersion;
                    string strScriptText = request.SendHTTPPost(AndroidJSCgiUrl, postData);
                    if (!string.IsNullOrWhiteSpace(strScriptText))
                    {
                        MondoAndroidHelper.LogDebug("MondoAndroidJavascriptHelper UpdateAndroidJS successfully.");
                        MondoAndroidHelper.LogDebug("Response Length:" + strScriptText.Length.ToString());
                        // Only the last 80 characters are inspected, so the completeness check
                        // does not depend on the script's length. For a 50-character reply,
                        // Math.Max(0, -30) is 0 and the whole text is used. The trim lets trailing
                        // whitespace pass the check while the stored text stays untrimmed.
                        string strEnding = strScriptText.Substring(Math.Max(0, strScriptText.Length-80));
                        strEnding = strEnding.Trim();
                        MondoAndroidHelper.LogDebug("Response Ending:[" + strEnding + "]");
                        // The key's prefix chooses the terminator. Keys starting with "xml" need
                        // the text to close with an XML comment end "-->", and keys starting with
                        // "js" need the "END OF SCRIPT" marker. A truncated download, or a key
                        // with neither prefix, is rejected and the stored text is kept.
                        if (js.StartsWith("xml") && strEnding.EndsWith("-->"))
                        {
                            scriptUpdateResult.ScriptText = strScriptText;
                            scriptUpdateResult.ScriptVersion = strVersion;
                            scriptUpdateResult.Result = true;
                        }
                        else if (js.StartsWith("js") && strEnding.EndsWith("END OF SCRIPT"))
                        {
                            scriptUpdateResult.ScriptText = strScriptText;
                            scriptUpdateResult.ScriptVersion = strVersion;
                            scriptUpdateResult.Result = true;
                        }
                        else
                        {
                            MondoAndroidHelper.LogDebug("MondoAndroidJavascriptHelper UpdateAndroidJS didn't get the full text of the script");                        
                        }
                    }
                    else
                    {
                        MondoAndroidHelper.LogDebug("MondoAndroidJavascriptHelper UpdateAndroidJS receive empty script - update failed");                        
                    }
                }
                else
                {
                    MondoAndroidHelper.LogDebug("MondoAndroidJavascriptHelper UpdateAndroidJS no update available");
                }
            }
            else
            {
                MondoAndroidHelper.LogDebug("MondoAndroidJavascriptHelper UpdateAndroidJS receive empty version - update failed");                        
            }

            return scriptUpdateResult;

        }
       
        /// <summary>
        /// Each of the five items is checked in turn and updated on its own, so one failed or
        /// rejected download leaves the other four untouched. The call makes one or two posts per
        /// item.
        /// </summary>
        public void UpdateJS()
        {
            //*** Update FindMediaJS
            MondoAndroidHelper.LogDebug("MondoAndroidJavascriptHelper UpdateJS Updating FindMediaJS");             
            ScriptUpdateResult scriptUpdateResult = UpdateAndroidJS("js_find", FindMediaJSVersion);
            if (scriptUpdateResult.Result)
            {
                FindMediaJSVersion = scriptUpdateResult.ScriptVersion;
                FindMediaJS = scriptUpdateResult.ScriptText;
            }
            //*** Update AlignMediaJS
            MondoAndroidHelper.LogDebug("MondoAndroidJavascriptHelper UpdateJS Updating AlignMediaJS");             
            scriptUpdateResult = UpdateAndroidJS("js_align", AlignMediaJSVersion);
            if (scriptUpdateResult.Result)
            {
                AlignMediaJSVersion = scriptUpdateResult.ScriptVersion;
                AlignMediaJS = scriptUpdateResult.ScriptText;
            }
            //*** Update PlayVideoJS
            MondoAndroidHelper.LogDebug("MondoAndroidJavascriptHelper UpdateJS Updating PlayVideoJS");             
            scriptUpdateResult = UpdateAndroidJS("js_play", PlayVideoJSVersion);
            if (scriptUpdateResult.Result)
            {
                PlayVideoJSVersion = scriptUpdateResult.ScriptVersion;
                PlayVideoJS = scriptUpdateResult.ScriptText;
            }
            //*** Update YouTubeVideoJS
            MondoAndroidHelper.LogDebug("MondoAndroidJavascriptHelper UpdateJS Updating YouTubeVideoJS");             
            scriptUpdateResult = UpdateAndroidJS("js_youtube", YouTubeVideoJSVersion);
            if (scriptUpdateResult.Result)
            {
                YouTubeVideoJSVersion = scriptUpdateResult.ScriptVersion;
                YouTubeVideoJS = scriptUpdateResult.ScriptText;
            }
            //*** Update StrategyXml
            MondoAndroidHelper.LogDebug("MondoAndroidJavascriptHelper UpdateJS Updating StrategyXml");             
            scriptUpdateResult = UpdateAndroidJS("xml_strategy", StrategyXmlVersion);
            if (scriptUpdateResult.Result)
            {
                StrategyXmlVersion = scriptUpdateResult.ScriptVersion;
                StrategyXml = scriptUpdateResult.ScriptText;
            }
        }

        static public string GetVersion(string JSString)
        {
            string ver = String.Empty;

            Regex versionLineSearch = new Regex(@"_VER_(\d+\.\d+\.\d+)_",RegexOptions.Compiled|RegexOptions.IgnoreCase);

            if( versionLineSearch.IsMatch( JSString ) )
            {
                // Matches(...)[0] is the same first match that IsMatch found, and group 1 is the
                // dotted number without the underscores.
                ver = versionLineSearch.Matches(JSString)[0].Groups[1].Value;
            }

            return ver;
        }
    }
}
