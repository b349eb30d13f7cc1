using System;

namespace ElbeRel
{
    /// <summary>
    /// Outcome of a media search or of a search-ID fetch. MediaList is created here, so callers can append
    /// or copy into it without a null check.
    /// </summary>
    public class MondoMediaSearchResult
    {
        public bool Success { get; set; }
        public MondoMediaList MediaList { get; set; }
        public string SearchID { get; set; }
        public string SearchTerm { get; set; }
        public string ErrorMessage { get; set; }

        public MondoMediaSearchResult()
        {
            Success = false;
            MediaList = new MondoMediaList();
            SearchID = "";
            SearchTerm = "";
            ErrorMessage = "";
        }
    }
}
