/*
 * Calls the media model directly, without the device harness. It covers a media item's XML round
 * trip and the attributes it parses, and a list's JSON save and restore. It also covers the search
 * for the previous selected playable item, and the vote store, whose type and enum are found by
 * name and driven through reflection.
 */
using System;
using System.Reflection;
using Xunit;

namespace ElbeRel.Tests
{
	/// <summary>The media item's XML, the list's previous selected item and the vote store, called directly.</summary>
	public class MediaTests
	{
		[Fact]
		public void AMediaItemKeepsItsUpdateTimeThroughItsXmlAndIsReadWithItsStrategy()
		{
			var media = new MondoMedia { ID = "1001", MediaType = TelritroMediaType.Video, LastUpdatedUtc = new DateTime(2024, 1, 2, 3, 4, 5) };
			string xml = media.ToXmlString();
			var read = new MondoMedia();
			// FromXmlString takes the string by ref and returns true when it read the item, so the
			// update time can then be compared.
			Assert.True(read.FromXmlString(ref xml));
			Assert.Equal(media.LastUpdatedUtc, read.LastUpdatedUtc);

			xml = "<Media ID=\"7\" MediaType=\"Video\" Strategy=\"A:3.95\" AdID=\"AD1\" Deselected=\"1\" custom_dom_tag_id=\"player\"/>";
			var built = new MondoMedia(ref xml);
			// The Strategy attribute is parsed into an object whose PageLoadPercent must come out
			// as 95.
			Assert.Equal(95, built.Strategy.PageLoadPercent);
			Assert.Equal("AD1", built.AdID);
			Assert.True(built.Deselected);
			Assert.Equal("player", built.custom_dom_tag_id);
		}

		[Fact]
		public void AListWithAnUnplayableItemWithoutAUrlIsSavedAndRestoredAsTheAppDoesIt()
		{
			var list = new MondoMediaList();
			list.MediaItems.Add(new MondoMedia { ID = "5", MediaPlayable = false });
			// As saveMediaList and loadSavedMediaList do.
			string saved = Newtonsoft.Json.JsonConvert.SerializeObject(list, new Newtonsoft.Json.JsonSerializerSettings { ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore });
			var restored = new MondoMediaList();
			// Copy fills a fresh list from the deserialized one; the unplayable item, which has no
			// URL, must still come back with MediaPlayable false.
			restored.Copy(Newtonsoft.Json.JsonConvert.DeserializeObject<MondoMediaList>(saved));
			Assert.Equal("5", restored.MediaItems[0].ID);
			Assert.False(restored.MediaItems[0].MediaPlayable);
		}

		[Fact]
		public void ThePreviousSelectedItemCanBeTheFirst()
		{
			var list = new MondoMediaList();
			// Item 0 is the only selected item; items 1 and 2 are deselected.
			for (int i = 0; i < 3; i++)
				list.MediaItems.Add(new MondoMedia { ID = i.ToString(), Deselected = i > 0 });
			// A start of -1 and a start of 1 both resolve to index 0, the only selected item.
			Assert.Equal(0, list.PreviousSelectedPlayableMediaIndex(-1));
			Assert.Equal(0, list.PreviousSelectedPlayableMediaIndex(1));
			// From the first item itself, the only one selected, there is no other.
			Assert.Equal(-1, list.PreviousSelectedPlayableMediaIndex(0));
		}

		[Fact]
		public void AnEmptyVoteStringSavedBackLeavesTheStoredVotesInEightFieldRecords()
		{
			Type t = typeof(MondoMedia).Assembly.GetType("ElbeRel.TelritroVoteUpdater");
			// The true argument lets CreateInstance use a non-public constructor.
			object votes = Activator.CreateInstance(t, true);
			Func<string, object[], object> call = (name, args) => t.GetMethod(name).Invoke(votes, args);
			// Records one vote; the vote value 2 is turned into the enum found by name, and the
			// other arguments are passed in order.
			call("UpdateVotes", new object[] { "m1", "s1", "t1", Enum.ToObject(typeof(MondoMedia).Assembly.GetType("ElbeRel.TelritroVote"), 2), 30, "a", "x", 0 });
			Assert.True((bool)call("SaveVotesString", new object[] { "" }));
			// Invoke writes the method's by-reference second argument back into this array, so
			// retrieved[1] holds the stored string afterwards.
			object[] retrieved = { true, null };
			call("RetrieveVotes", retrieved);
			// Eight comma-separated fields show the stored record survived saving an empty vote
			// string.
			Assert.Equal(8, ((string)retrieved[1]).Split(',').Length);
		}
	}
}
