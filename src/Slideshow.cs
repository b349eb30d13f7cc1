/*
 * JSON shape of the billing slideshow: an array of pages, each holding its number, texts, optional
 * feature list and button labels.
 */
namespace ElbeRel
{
	public class Slideshow
	{
		public SlideshowPage[] page { get; set; }
	}

	public class SlideshowPage
	{
		public int pagenum { get; set; }
		public string title { get; set; }
		public string subtitle { get; set; }
		public string top_button { get; set; }
		public string content_title { get; set; }
		public string content { get; set; }
		public string[] features { get; set; }
		public string button_label { get; set; }
		public string button_text { get; set; }
	}
}
