// Stand-in for the Android platform: Android.Text (+Method, Style, Format): spanned text is its plain text.
using System;
using System.Net;
using System.Text.RegularExpressions;

namespace Android.Text
{
	public enum FromHtmlOptions { ModeLegacy = 0 }

	public interface ISpanned
	{
	}

	public class SpannedString : ISpanned
	{
		readonly string mText;

		public SpannedString(string text) { mText = text ?? ""; }
		public override string ToString() { return mText; }
	}

	public static class Html
	{
		/// <summary>The text of the HTML: line breaks and paragraphs become new lines, other tags go, entities are decoded.</summary>
		public static ISpanned FromHtml(string source, FromHtmlOptions flags)
		{
			string text = Regex.Replace(source ?? "", @"<br\s*/?>|</p>", "\n", RegexOptions.IgnoreCase);
			text = Regex.Replace(text, "<[^>]*>", "");
			return new SpannedString(WebUtility.HtmlDecode(text));
		}
	}

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(string text) { Text = text; }

		public string Text { get; private set; }
	}
}

namespace Android.Text.Method
{
	public interface IMovementMethod
	{
	}

	/// <summary>Links are not followed: there is no touch on text.</summary>
	public class LinkMovementMethod : IMovementMethod
	{
		public static IMovementMethod Instance { get; } = new LinkMovementMethod();
	}
}

namespace Android.Text.Style
{
	public abstract class CharacterStyle : Java.Lang.Object
	{
	}
}

namespace Android.Text.Format
{
	public static class DateUtils
	{
	}
}
