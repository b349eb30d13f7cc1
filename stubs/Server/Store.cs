// Stands in for the app's servers: the one in-memory store (accounts, searches, shares, alerts, autopilots) seeded
// from seed.json, and the search over its media lists.
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Web;
using System.Xml.Linq;

namespace CaldeNorServer;

/// <summary>
/// Loads a JSON seed, with its comments skipped, into in-memory items, ads and accounts, and
/// answers searches from them. NewSearch takes one of two paths: for a QA list it groups the
/// unreviewed items by job; otherwise it keeps items whose lowercased title, description and list
/// name satisfy the query. On that second path it drops excluded domains and, unless includePosted
/// is set, posted items, then sorts by date or by hit count. It then inserts an ad after every
/// ad_every results and cuts pages of page_size. NextPage renders the page at Search.Next as a
/// MediaList element and advances Next, so repeated calls walk the pages in order.
/// </summary>
class Item
{
	public string Id, ListId, ListName, Title, Description, Url, Image, Strategy, Job, AdId, Thumbnail;
	public int AdTimeOut;
	public DateTime Date;
	public string Text => (Title + " " + Description + " " + ListName).ToLowerInvariant();
}

class Account
{
	public string Key, Email, Password, Country, Status, Code, ScreenName = "", BufferToken, SpredfastToken;
	public bool WifiOnly, RoamingAllowed = true, EmailFlag = true, Push = true, AutoPlay = true, ThumbsOnly, FirstShare;
	public string ExcludedDomains = "", Hashtags = "", DefaultHashtags = "";
	public List<string> Favourites = new();
	public Dictionary<string, (int Count, long Last)> Searches = new();
	public Dictionary<string, JsonObject> Alerts = new(), Autopilots = new();
	public HashSet<string> Posted = new();
	public JsonNode Fields;
	public Search Stream;
}

class Search
{
	public string Id, Key, Term;
	public bool Qa;
	public List<List<Item>> Pages = new();
	public int Next;
	public HashSet<string> Deselected = new();
}

class Store
{
	public JsonObject Seed;
	public List<Item> Items = new(), Ads = new();
	public Dictionary<string, Account> Accounts = new();
	public Dictionary<string, Search> Searches = new();
	public Dictionary<string, (string Key, string Media)> Shares = new();
	public Dictionary<string, string> Handsets = new(), GcmKeys = new(), QaResults = new(), EmailChanges = new(), Referrers = new();
	int mCounter = 1000;

	public string NewId() => (++mCounter).ToString();

	public static Store Load(string path)
	{
		var s = new Store { Seed = JsonNode.Parse(File.ReadAllText(path), null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }).AsObject() };
		foreach (var l in s.Seed["lists"].AsArray())
			foreach (var i in l["items"].AsArray())
				s.Items.Add(s.ItemOf(i, l));
		foreach (var a in s.Seed["ads"].AsArray())
			s.Ads.Add(s.ItemOf(a, null));
		foreach (var a in s.Seed["accounts"].AsArray())
			s.Accounts[(string)a["key"]] = new Account { Key = (string)a["key"], Email = (string)a["email"], Password = (string)a["password"],
				Country = (string)a["country"], Status = (string)a["status"], ScreenName = (string)a["screen_name"] ?? "" };
		return s;
	}

	Item ItemOf(JsonNode i, JsonNode list) => new Item
	{
		Id = (string)i["id"], ListId = (string)list?["id"] ?? "", ListName = (string)list?["name"] ?? "",
		Title = (string)i["title"], Description = (string)i["description"] ?? (string)i["tags"] ?? "", Url = (string)i["url"],
		Image = (string)i["image"] ?? "", Strategy = (string)i["strategy"], Job = (string)i["job"], AdId = (string)i["ad_id"],
		AdTimeOut = (int?)i["timeout"] ?? 0, Thumbnail = (string)i["thumbnail"], Date = DateTime.Parse((string)i["date"]).ToUniversalTime(),
	};

	public int Limit(string name) => (int)Seed["free_limits"][name];

	public Account Find(string key) => key != null && Accounts.TryGetValue(key.Trim(), out var a) ? a : null;

	public Account FindByEmail(string email) => Accounts.Values.FirstOrDefault(a => string.Equals(a.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));

	public Item FindMedia(string id) => Items.Concat(Ads).FirstOrDefault(i => i.Id == id);

	public static string RandomKey() => Convert.ToHexString(System.Security.Cryptography.RandomNumberGenerator.GetBytes(16));

	public Account Register(string email, string password, string country)
	{
		var a = new Account { Key = RandomKey(), Email = email.Trim(), Password = password, Country = country, Status = "Pending",
			Code = System.Security.Cryptography.RandomNumberGenerator.GetInt32(100000, 1000000).ToString() };
		var name = Regex.Replace(a.Email.Split('@')[0], "[^A-Za-z0-9_]", "");
		a.ScreenName = name;
		for (int n = 2; Accounts.Values.Any(o => o.ScreenName == a.ScreenName); n++)
			a.ScreenName = name + n;
		Accounts[a.Key] = a;
		Mail(a.Email, "Verify your CaldeNor account", "Your verification code is " + a.Code);
		return a;
	}

	public static void Mail(string to, string subject, string body) =>
		Console.WriteLine($"MAIL to {to}: {subject}: {body}");

	// Search terms as EasySearch writes them: AND terms (words, #tags, "phrases"), "a OR b" groups, -excluded terms.
	public static bool Matches(string query, Item item, Account a, out int hits)
	{
		hits = 0;
		if (query == "_allfavorites")
		{
			int h = 0;
			bool any = a.Favourites.Any(f => f != "_allfavorites" && Matches(f, item, a, out h));
			hits = h;
			return any;
		}
		var toks = Regex.Matches(query, "[^\\s\"]+|\"[^\"]+\"").Select(m => m.Value).ToList();
		string text = item.Text;
		bool orSeen = false, orHit = false;
		for (int i = 0; i < toks.Count; i++)
		{
			string t = toks[i];
			if (t == "OR")
				continue;
			string word = t.TrimStart('-').Trim('"').ToLowerInvariant();
			if (word.Length == 0)
				continue;
			bool has = text.Contains(word);
			if (t.StartsWith('-'))
			{
				if (has)
					return false;
			}
			else if ((i + 1 < toks.Count && toks[i + 1] == "OR") || (i > 0 && toks[i - 1] == "OR"))
			{
				orSeen = true;
				orHit |= has;
				hits += has ? 1 : 0;
			}
			else if (!has)
				return false;
			else
				hits++;
		}
		return hits > 0 && (!orSeen || orHit);
	}

	public static bool Excluded(Account a, Item item)
	{
		string host = new Uri(item.Url).Host.ToLowerInvariant();
		if (host.StartsWith("www."))
			host = host.Substring(4);
		foreach (var d in a.ExcludedDomains.Split(new[] { '|', ',', ' ', '\n' }, StringSplitOptions.RemoveEmptyEntries))
		{
			string dom = d.Trim().ToLowerInvariant();
			if (dom.StartsWith("www."))
				dom = dom.Substring(4);
			if (host == dom || host.EndsWith("." + dom))
				return true;
		}
		return false;
	}

	// Builds the pages of a search: matching items (or the QA list's unreviewed jobs), ads mixed in.
	public Search NewSearch(Account a, string term, bool byDate, bool includePosted, string id)
	{
		var s = new Search { Id = id, Key = a.Key, Term = term };
		var qa = Seed["lists"].AsArray().FirstOrDefault(l => (bool?)l["qa"] == true && (string)l["term"] == term);
		if (qa != null)
		{
			s.Qa = true;
			foreach (var job in Items.Where(i => i.ListId == (string)qa["id"] && !QaResults.ContainsKey(i.Job)).GroupBy(i => i.Job))
				s.Pages.Add(job.ToList());
			return s;
		}
		var found = new List<(Item Item, int Hits)>();
		foreach (var i in Items.Where(i => i.Job == null))
		{
			int hits = 0;
			if ((term == null || Matches(term, i, a, out hits)) && !Excluded(a, i) && (includePosted || !a.Posted.Contains(i.Id)))
				found.Add((i, hits));
		}
		var list = (byDate || term == null ? found.OrderByDescending(f => f.Item.Date) : found.OrderByDescending(f => f.Hits)).Select(f => f.Item).ToList();
		if (list.Count == 0)
			return s;
		var ads = Ads.Where(ad => !Excluded(a, ad)).ToList();
		int every = (int)Seed["ad_every"], size = (int)Seed["page_size"];
		for (int n = every, k = 0; n <= list.Count && ads.Count > 0; n += every + 1, k++)
			list.Insert(n, ads[k % ads.Count]);
		for (int p = 0; p < list.Count; p += size)
			s.Pages.Add(list.Skip(p).Take(size).ToList());
		return s;
	}

	// The stream shown before any search (get_objects=0): the account's favourites, else everything, newest first.
	public Search StreamOf(Account a)
	{
		if (a.Stream == null)
			a.Stream = NewSearch(a, a.Favourites.Count > 0 ? "_allfavorites" : null, true, true, "0");
		return a.Stream;
	}

	public static string Profile(string owner, int result, string error, string searchId, XElement list = null)
	{
		var p = new XElement("Profile", new XAttribute("Owner", H(owner)), new XAttribute("Result", result), new XAttribute("Error", H(error)));
		if (searchId != null)
			p.Add(new XAttribute("SearchID", H(searchId)));
		if (list != null)
			p.Add(list);
		return p.ToString(SaveOptions.DisableFormatting);
	}

	// The next page of a search as the <MediaList> the app parses; empty once the search is used up.
	public XElement NextPage(Search s)
	{
		var page = s.Next < s.Pages.Count ? s.Pages[s.Next++] : new List<Item>();
		var list = new XElement("MediaList", new XAttribute("ID", H(s.Id)), new XAttribute("Name", H(s.Term ?? "")),
			new XAttribute("Description", H(s.Qa ? "QA review" : "Search results")), new XAttribute("Owner", "CaldeNor"),
			new XAttribute("MediaType", "Video"), new XAttribute("LastUpdate", DateTime.UtcNow.ToBinary()), new XAttribute("Published", 0));
		if (s.Qa)
			list.Add(new XAttribute("QA", "true"));
		foreach (var i in page)
		{
			var m = new XElement("Media", new XAttribute("ID", H(i.Id)), new XAttribute("Parent", H(i.ListId)), new XAttribute("MediaType", "Video"),
				new XAttribute("Title", H(i.Title)), new XAttribute("SourceURL", i.Url), new XAttribute("BotURL", i.Url), new XAttribute("ImageURL", i.Image),
				new XAttribute("SearchID", H(s.Id)), new XAttribute("LastUpdated", i.Date.ToString("yyyyMMddHHmmss")));
			if (i.Strategy != null)
				m.Add(new XAttribute("Strategy", i.Strategy));
			if (i.Job != null)
				m.Add(new XAttribute("JobID", H(i.Job)));
			if (i.AdId != null)
				m.Add(new XAttribute("AdID", H(i.AdId)), new XAttribute("AdTimeOut", i.AdTimeOut), new XAttribute("AdDescription", H(i.Description)));
			if (s.Deselected.Contains(i.Id))
				m.Add(new XAttribute("Deselected", "1"));
			list.Add(m);
		}
		return list;
	}

	// Tag cloud lines "score,age,terms": the account's searches (age = epoch seconds of the last one) and the seed's terms.
	public string TagCloud(Account a, int count)
	{
		var scores = new Dictionary<string, (int Score, long Age)>();
		foreach (var t in Seed["tag_cloud"].AsArray())
			scores[(string)t["term"]] = ((int)t["score"], 0);
		foreach (var kv in a.Searches)
			scores[kv.Key] = ((scores.TryGetValue(kv.Key, out var o) ? o.Score : 0) + 10 * kv.Value.Count, kv.Value.Last);
		return string.Concat(scores.OrderByDescending(kv => kv.Value.Score).Take(count).Select(kv => $"{kv.Value.Score},{kv.Value.Age},{kv.Key}\n"));
	}

	public string SuggestedTopics()
	{
		var topics = Seed["suggested_topics"].AsArray().Select(t => (string)t).ToList();
		var popular = Accounts.Values.SelectMany(a => a.Searches).GroupBy(kv => kv.Key).OrderByDescending(g => g.Sum(kv => kv.Value.Count)).Select(g => g.Key);
		return string.Join("\n", topics.Concat(popular).Distinct().Take(12).Select(t => HttpUtility.UrlEncode(t)));
	}

	static string H(string s) => HttpUtility.HtmlEncode(s ?? "");
}
