// Stands in for the app's servers (the .example hosts the app names, api.bufferapp.com, api.spredfast.com): every call
// the app makes, answered from the one store in the format its caller parses. stubs/run starts it on 127.0.0.1:443/:80.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Web;
using System.Xml.Linq;
using CaldeNorServer;

// The console also goes, line by line, to the file stubs/run names, so a line is there before the reply is sent.
if (Environment.GetEnvironmentVariable("STUB_SERVER_LOG") is string log)
	Console.SetOut(new TeeWriter(Console.Out, new StreamWriter(new FileStream(log, FileMode.Append, FileAccess.Write, FileShare.ReadWrite)) { AutoFlush = true }));

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();
var store = Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
var json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

IResult Text(string s) => Results.Text(s, "text/plain");
IResult Json(object o) => Results.Text(JsonSerializer.Serialize(o, json), "application/json");
IResult Html(string title, string body) => Results.Text($"<html><head><title>{HttpUtility.HtmlEncode(title)}</title></head><body><h1>{HttpUtility.HtmlEncode(title)}</h1><p>{body}</p></body></html>", "text/html");
IResult Reg(int code, string msg, Account a = null) => Json(new { err_code = code, err_msg = msg, regkey = a?.Key ?? "", reg_status = a?.Status ?? "Unknown", subscribed = 0, trial = 0 });
int Int(string s) => int.TryParse(s, out int n) ? n : 0;

// Maps a path for GET and POST: the call's query and body are read, then handled under the store's lock; malformed
// JSON from the app answers "1", the protocol's error reply.
void On(string pattern, Func<Call, IResult> handle) =>
	app.MapMethods(pattern, new[] { "GET", "POST" }, async (HttpContext c) =>
	{
		var call = await Call.Read(c);
		lock (store)
			try { return handle(call); }
			catch (Exception e) when (e is JsonException or InvalidOperationException) { return Results.Text("1", "text/plain"); }
	});

// ---- handsets, accounts, subscriptions (streamhub, caldenor)
On("/cgi-bin/registerhandset.cgi", c =>
{
	var a = store.Find(c["regKey"]);
	store.Handsets[c["handset_code"] ?? ""] = a?.Key ?? "";
	if (!string.IsNullOrEmpty(c["referrer"]) && store.Referrers.TryAdd(c["handset_code"] ?? "", c["referrer"]))
		Console.WriteLine($"REFERRER {c["referrer"]} for handset {c["handset_code"]}");
	if (a == null && !string.IsNullOrWhiteSpace(c["regKey"]))
		return Json(new { errorCode = 1, errorMessage = "Unknown registration key" });
	return Json(new
	{
		isAccountSubscribed = 0, isAccountTrial = 0, isAccountLimit = a != null && a.Alerts.Count >= store.Limit("topics") ? 1 : 0,
		isTopicCreated = a != null && a.Alerts.Count > 0 ? 1 : 0, errorCode = 0, errorMessage = "",
		productCode = HttpUtility.UrlEncode(store.Seed["products"].ToJsonString()), newEmail = a?.Email,
		playOnlyDuringWifi = a != null && a.WifiOnly ? 1 : 0, onlyPostVideosWithThumbnails = a != null && a.ThumbsOnly ? 1 : 0,
		playDuringRoaming = a == null || a.RoamingAllowed ? 1 : 0, pushNotificationAllowed = a == null || a.Push ? 1 : 0,
		emailNotificationAllowed = a == null || a.EmailFlag ? 1 : 0, autoPlayAllowed = a == null || a.AutoPlay ? 1 : 0,
	});
});

// check=1: log in (an unknown e-mail answers no key, a wrong password error 2); check=0: create a Pending account.
On("/cgi-bin/registration_android.cgi", c =>
{
	string email = c["email"]?.Trim() ?? "", password = c["password"] ?? "";
	if (!email.Contains('@') || password.Trim().Length < 6)
		return Reg(1, "E-mail and a password of 6 characters are required");
	var a = store.FindByEmail(email);
	if (a != null && a.Password != password)
		return Reg(2, "This e-mail is registered with another password");
	if (a == null && c["check"] == "1")
		return Reg(0, "");
	a ??= store.Register(email, password, c["country"]);
	store.Handsets[c["handset_code"] ?? ""] = a.Key;
	if (!string.IsNullOrEmpty(c["gcmkey"]))
		store.GcmKeys[c["gcmkey"]] = a.Key;
	return Reg(0, "", a);
});

On("/cgi-bin/registrationvalidate_android.cgi", c =>
{
	var a = store.Find(c["regKey"]);
	if (a == null)
		return Reg(3, "Unknown registration key");
	if (a.Status == "Pending" && c["id"]?.Trim() != a.Code)
		return Reg(1, "The code is not valid");
	a.Status = "Registered";
	return Reg(0, "", a);
});

On("/cgi-bin/recoverpassword.cgi", c =>
{
	var a = store.FindByEmail(c["email"]);
	if (a == null)
		return Reg(1, "No account uses this e-mail");
	a.Password = Store.RandomKey().Substring(0, 10).ToLowerInvariant();
	Store.Mail(a.Email, "Your CaldeNor password", "Your password has been reset to " + a.Password);
	return Reg(0, "");
});

On("/cgi-bin/register.cgi", c =>
{
	if (c["confirm_email"] is string token)
	{
		if (!store.EmailChanges.Remove(token, out string change))
			return Html("Link expired", "This confirmation link is not valid.");
		var parts = change.Split(' ');
		store.Find(parts[0]).Email = parts[1];
		return Html("E-mail confirmed", "Your CaldeNor e-mail is now " + HttpUtility.HtmlEncode(parts[1]) + ".");
	}
	var a = store.Find(c["regKey"]);
	string email = c["change_email"]?.Trim() ?? "";
	if (a == null || !email.Contains('@') || email.Contains(' ') || store.FindByEmail(email) != null)
		return Reg(1, "The e-mail cannot be changed");
	string t = Store.RandomKey();
	store.EmailChanges[t] = a.Key + " " + email;
	Store.Mail(email, "Confirm your new CaldeNor e-mail", "Open https://www.caldenor.example/cgi-bin/register.cgi?confirm_email=" + t);
	return Reg(0, "", a);
});

// Purchases are never verified here: no call makes an account paid.
On("/cgi-bin/useraccountupdate.cgi", c =>
{
	if (c["set_orderID"] != null)
		Console.WriteLine($"ORDER {c["set_orderID"]} for {c["regKey"]?.Trim()}: not verified, account stays unpaid");
	return Reg(1, "Order not verified");
});

On("/cgi-bin/gcmregister.cgi", c =>
{
	if (string.IsNullOrEmpty(c["gcmkey"]))
		return Text("{\"errorCode\": 1}");
	Console.WriteLine($"GCM install={c["install"]} {c["gcmkey"]}");
	if (c["install"] == "0")
		store.GcmKeys.Remove(c["gcmkey"]);
	else
		store.GcmKeys[c["gcmkey"]] = c["regKey"] ?? "";
	return Text("{\"errorCode\": 0}");
});

On("/cgi-bin/clientapi.cgi", c =>
{
	XElement req, ans = new XElement("mondoanswer");
	try { req = XElement.Parse(c.Body); } catch { return Text(""); }
	var a = req.Name == "mondocheckkeyreq" ? store.Find((string)req.Element("regKey"))
		: req.Name == "mondoregisterexistingreq" ? store.FindByEmail((string)req.Element("username")) : null;
	if (a != null && req.Name == "mondoregisterexistingreq" && a.Password != (string)req.Element("password"))
		a = null;
	ans.Add(new XElement("result", a == null ? 1 : req.Name == "mondoregisterexistingreq" ? 7 : 0));
	if (a != null)
		ans.Add(new XElement("regkey", a.Key), new XElement("status", a.Status), new XElement("screenname", a.ScreenName));
	return Results.Text(ans.ToString(SaveOptions.DisableFormatting), "text/xml");
});

On("/cgi-bin/community.cgi", c => c["slideshow"] == "1" ? Json(store.Seed["slideshow"]) : Text(""));
On("/cgi-bin/tripwire.cgi", c => c["tripwire"] == "1" ? Json(store.Seed["tripwire"]) : Text(""));

// ---- searches and media lists (videofeed)
On("/cgi-bin/search_dogfood.cgi", c =>
{
	var a = store.Find(c["id"]);
	if (c["get_search"] is string term)
	{
		if (a == null || a.Status != "Registered" || string.IsNullOrWhiteSpace(term))
			return Text("");
		var s = store.NewSearch(a, term.Trim(), c["sort_by_date"] == "1", c["include_previously_posted"] != "0", store.NewId());
		if (s.Pages.Count == 0)
			return Text("");
		if (!term.StartsWith('_'))
			a.Searches[term.Trim()] = ((a.Searches.TryGetValue(term.Trim(), out var o) ? o.Count : 0) + 1, DateTimeOffset.UtcNow.ToUnixTimeSeconds());
		store.Searches[s.Id] = s;
		return Text(s.Id);
	}
	string id = c["get_objects"];
	if (a == null || a.Status != "Registered")
		return Results.Text(Store.Profile("", 1, "Unknown registration key", id), "text/xml");
	var search = id == "0" ? store.StreamOf(a) : store.Searches.GetValueOrDefault(id ?? "");
	if (search == null || search.Key != a.Key)
		return Results.Text(Store.Profile(a.ScreenName, 2, "Unknown search", id), "text/xml");
	return Results.Text(Store.Profile(a.ScreenName, 0, "", id, store.NextPage(search)), "text/xml");
});

On("/cgi-bin/admin_qa.cgi", c =>
{
	var s = store.Searches.GetValueOrDefault(c["id"] ?? "");
	if (s == null || !s.Qa)
		return Results.Text(Store.Profile("", 1, "Unknown QA search", null), "text/xml");
	if (!store.Items.Any(i => i.Job != null && i.Job == c["job"]))
		return Results.Text(Store.Profile("", 2, "Unknown job", null), "text/xml");
	store.QaResults[c["job"]] = c["result"];
	// The app fetches the list again after each result: it goes on with the jobs still unreported.
	var rest = store.NewSearch(store.Find(s.Key), s.Term, false, true, s.Id);
	(s.Pages, s.Next) = (rest.Pages, 0);
	Console.WriteLine($"QA job {c["job"]}: result {c["result"]}");
	return Results.Text(Store.Profile("", 0, "", null), "text/xml");
});

// ---- search.cgi: four hosts, four jobs
On("/cgi-bin/search.cgi", c =>
{
	var a = store.Find(c["id"]);
	switch (c.Host)
	{
		case "www.mediasearch.example":
			return a == null ? Text("") : Text(HttpUtility.UrlEncode(store.TagCloud(a, Int(c["related_streams"]))));
		case "www.player-service.example":
			if (a == null)
				return Text("");
			if (c["save_favourites"] is string favs)
			{
				a.Favourites = favs.Split('\n', '\r').Where(f => f.Trim() != "").Select(f => f.Trim()).Distinct().ToList();
				a.Stream = null;
				return Text("0");
			}
			return Text(HttpUtility.UrlEncode(string.Concat(a.Favourites.Select(f => f + "\n"))));
		case "www.caldenor.example":
			if (a == null || c["interaction"] == null)
				return Text("1");
			var it = JsonNode.Parse(c["interaction"]);
			Console.WriteLine($"INTERACTION {it.ToJsonString()} from {a.ScreenName}");
			var s = store.Searches.GetValueOrDefault((string)it["id"] ?? "") ?? (it["id"]?.ToString() == "0" ? a.Stream : null);
			foreach (var d in ((string)it["deselect"] ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
				s?.Deselected.Add(d);
			foreach (var posted in new[] { (string)it["share"], (string)it["buffer"] })
				if (posted != null && store.FindMedia(posted) != null)
					a.Posted.Add(posted);
			return Text("0");
		case "www.videotopics.example":
			return c["topics"] == "1" ? Text(store.SuggestedTopics()) : Text("");
	}
	return Results.NotFound();
});

On("/cgi-bin/media_list.cgi", c =>
{
	var a = store.Find(c["id"]);
	var m = store.FindMedia(c["get_share"] ?? "");
	if (a == null || m == null)
		return Text("-");
	var share = store.Shares.FirstOrDefault(kv => kv.Value == (a.Key, m.Id)).Key;
	if (share == null)
		store.Shares[share = "s" + store.NewId()] = (a.Key, m.Id);
	return Text(share);
});

On("/_{share}", (Call c) =>
{
	var m = store.Shares.TryGetValue(c.Route("share"), out var s) ? store.FindMedia(s.Media) : null;
	return m == null ? Results.NotFound() : Html(m.Title, $"Shared on CaldeNor: <a href=\"{HttpUtility.HtmlAttributeEncode(m.Url)}\">{HttpUtility.HtmlEncode(m.Title)}</a>");
});

// ---- account.cgi: options written on videoservice, read on media-service, screen name on player
On("/cgi-bin/account.cgi", c =>
{
	var a = store.Find(c["id"]);
	if (a == null)
		return Text("1");
	switch (c.Host)
	{
		case "www.videoservice.example":
			if (c["clearHistory"] == "1")
			{
				a.Searches.Clear();
				return Text("0");
			}
			a.WifiOnly = c["playOnlyDuringWifi"] == "1";
			a.RoamingAllowed = c["playDuringRoaming"] == "1";
			a.EmailFlag = c["emailFlag"] == "1";
			a.Push = c["notification"] == "1";
			a.ThumbsOnly = c["onlyPostVideosWithThumbnails"] == "1";
			a.AutoPlay = c["autoplay"] == "1";
			a.ExcludedDomains = c["excluded_domains"] ?? "";
			a.Stream = null;
			return Text("0");
		case "www.media-service.example":
			if (c["get_options"] != "1")
				return Text("1");
			return Json(new[] { new { playOnlyDuringWifi = a.WifiOnly ? 1 : 0, playDuringRoaming = a.RoamingAllowed ? 0 : 1,
				onlyPostVideosWithThumbnails = a.ThumbsOnly ? 1 : 0, android_notification = a.Push ? 1 : 0, email_flag = a.EmailFlag ? 1 : 0,
				excluded_domains = a.ExcludedDomains == "" ? null : a.ExcludedDomains } });
		case "www.player.example":
			return c["get_screen_name"] == "1" ? Json(new[] { new { screen_name = a.ScreenName } }) : Text("1");
	}
	return Results.NotFound();
});

// ---- posts: first share, bulk-submit services and fields, suggested URLs
On("/cgi-bin/bulk_submit_dogfood.cgi", c =>
{
	var a = store.Find(c["id"]);
	if (a == null)
		return Text("1");
	if (c["first_share"] == "1")
	{
		a.FirstShare = true;
		return Text("0");
	}
	if (c["save_fields"] is string fields)
	{
		a.Fields = JsonNode.Parse(fields);
		return Text("0");
	}
	if (c["get_services"] != "1")
		return Text("1");
	var settings = store.Seed["bulk_submit"].DeepClone();
	if (a.Fields != null)
		settings["fields"] = new JsonArray(a.Fields.DeepClone());
	return Json(settings);
});

On("/cgi-bin/suggest_url.cgi", c =>
{
	var a = store.Find(c["id"]);
	if (a == null || !Uri.TryCreate(c["url"]?.Trim(), UriKind.Absolute, out var u) || !u.Scheme.StartsWith("http"))
		return Text("");
	Console.WriteLine($"SUGGESTED by {a.ScreenName}: {u}");
	return Text("0");
});

// ---- alerts (topics) and suggested topics (videotopics)
On("/cgi-bin/search_notification.cgi", c =>
{
	var a = store.Find(c["id"]);
	if (a == null)
		return Text("");
	if (c["fetch_alerts"] == "1")
		return Text(new JsonObject(a.Alerts.Select(kv => KeyValuePair.Create(kv.Key, kv.Value.DeepClone()))).ToJsonString(json));
	if (c["remove_alert"] is string remove)
		return Text(a.Alerts.Remove(remove) ? "0" : "1");
	if (c["hashtags_string"] != null)
	{
		a.Hashtags = c["hashtags_string"];
		a.DefaultHashtags = c["default_hashtags"] ?? "";
		return Text("0");
	}
	if (c["alert"] == null)
		return Text("1");
	var alert = JsonNode.Parse(c["alert"]).AsObject();
	string id = (string)alert["alert_id"] ?? "0";
	var terms = alert["search_terms"] as JsonArray;
	bool isNew = !a.Alerts.ContainsKey(id);
	if (terms == null || terms.Count == 0 || (isNew && a.Alerts.Count >= store.Limit("topics")) || terms.Count > store.Limit("topic_terms"))
		return Text("1");
	if (isNew)
		id = store.NewId();
	alert["alert_id"] = id;
	alert["hashtags"] ??= new JsonArray();
	a.Alerts[id] = alert;
	return Text(id);
});

// ---- autopilots (mediafeeds); the allowance counts against the free limit, since no account is paid
On("/cgi-bin/autopilot.cgi", c =>
{
	var a = store.Find(c["id"]);
	if (a == null)
		return Text("1");
	bool allowed = a.Autopilots.Count < store.Limit("autopilots");
	if (c["get_autopilot"] == "1")
		return Text(new JsonArray(a.Autopilots.Values.Select(v => v.DeepClone()).ToArray()).ToJsonString(json));
	if (c["check_autopilot"] == "1")
		return allowed ? Json(new { errorCode = 0 }) : Json(new { errorCode = 402, errorMessage = "Autopilot limit reached", page = new[] { store.Seed["autopilot_limit_page"] } });
	if (c["delete_autopilot"] is string del)
		return Text(a.Autopilots.Remove(del) ? "0" : "1");
	if (c["set_autopilot"] == null)
		return Text("1");
	var entry = JsonNode.Parse(c["set_autopilot"]).AsObject();
	string id = entry["autopilot_id"]?.ToString() ?? "0";
	if (string.IsNullOrWhiteSpace(entry["search_terms"]?.ToString()))
		return Text("<b>Enter at least one search for this autopilot.</b>");
	if (!a.Autopilots.ContainsKey(id))
	{
		if (!allowed)
			return Text((string)store.Seed["autopilot_limit_page"]["content_title"]);
		entry["autopilot_id"] = id = store.NewId();
	}
	a.Autopilots[id] = entry;
	return Text("0");
});

On("/autopilot.html", c => Html("Autopilot", "An autopilot posts the newest videos of your searches to your feeds on a schedule."));

// ---- Buffer and Spredfast: the authorize page grants a token, get_token hands it to the app, the APIs check it
foreach (var service in new[] { "bufferapp", "spredfastapp" })
	On("/" + service + ".php", c =>
	{
		var a = store.Find(c["regKey"]);
		if (a == null)
			return c["get_token"] == "1" ? Text("") : Html("Unknown account", "Open this page from CaldeNor.");
		bool buffer = service == "bufferapp";
		if (c["get_token"] == "1")
			return Text(HttpUtility.UrlEncode((buffer ? a.BufferToken : a.SpredfastToken) ?? ""));
		string token = (buffer ? "1/" : "sf-") + Store.RandomKey().ToLowerInvariant();
		if (buffer)
			a.BufferToken = token;
		else
			a.SpredfastToken = token;
		return Html((buffer ? "Buffer" : "Spredfast") + " connected", "Return to CaldeNor to pick your profiles.");
	});

Account BySpredfast(Call c)
{
	string auth = c.Header("Authorization") ?? "";
	return auth.StartsWith("Bearer ") ? store.Accounts.Values.FirstOrDefault(a => a.SpredfastToken != null && a.SpredfastToken == auth.Substring(7)) : null;
}
IResult Unauthorized() => Results.Text("{\"code\":401,\"error\":\"This request requires an authorization token\"}", "application/json", null, 401);
JsonNode Company(string id) => store.Seed["spredfast_companies"].AsArray().FirstOrDefault(co => (string)co["id"] == id);

// Any account's token gets the same seed list of profiles, whereas Buffer's API returns the
// profiles of the user the token belongs to.
On("/1/profiles.json", c =>
	store.Accounts.Values.Any(a => a.BufferToken != null && a.BufferToken == c["access_token"]) ? Json(store.Seed["buffer_profiles"]) : Unauthorized());
On("/v1/me/", c => BySpredfast(c) == null ? Unauthorized() : Json(new { data = new { companies =
	store.Seed["spredfast_companies"].AsArray().Select(co => new { id = (string)co["id"], name = (string)co["name"], environment = (string)co["environment"] }) } }));
On("/{env}/v1/company/{cid}/initiative", c => BySpredfast(c) == null ? Unauthorized() : Company(c.Route("cid")) is not JsonNode co ? Results.NotFound()
	: Json(new { data = co["initiatives"].AsArray().Select(i => new { id = (string)i["id"], name = (string)i["name"] }) }));
On("/{env}/v1/company/{cid}/initiative/{iid}/accountset", c =>
{
	var ini = Company(c.Route("cid"))?["initiatives"].AsArray().FirstOrDefault(i => (string)i["id"] == c.Route("iid"));
	return BySpredfast(c) == null ? Unauthorized() : ini == null ? Results.NotFound() : Json(new { data = new[] { new { accounts = ini["accounts"] } } });
});

// ---- scripts published for the player (player), read from the folder the seed names
On("/cgi-bin/androidjs_adhoc.cgi", c =>
{
	string file = (string)store.Seed["scripts"]["files"][c["js"] ?? ""];
	string dir = (string)store.Seed["scripts"]["dir"];
	string path = file == null ? null : new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory }
		.SelectMany(d => Enumerable.Range(0, 6).Select(up => Path.GetFullPath(Path.Combine(d, string.Concat(Enumerable.Repeat("../", up)), dir, file))))
		.FirstOrDefault(File.Exists);
	if (path == null)
		return Text("");
	string script = File.ReadAllText(path);
	var ver = System.Text.RegularExpressions.Regex.Match(script, @"_VER_(\d+\.\d+\.\d+)_").Groups[1].Value;
	if (c["v"] == null)
		return Text(ver);
	return Text(c["v"] == ver ? script : "");
});

// ---- ads (media-ads) and diagnostics (diaglog)
On("/cgi-bin/media_thumbnail.cgi", c =>
{
	var ad = store.Ads.FirstOrDefault(x => x.AdId == c["ad_id"]);
	return ad == null ? Results.NotFound() : Results.Bytes(Convert.FromBase64String(ad.Thumbnail), "image/png");
});
On("/ad", c => store.Ads.FirstOrDefault(x => x.AdId == c["id"]) is Item ad ? Html(ad.Title, HttpUtility.HtmlEncode(ad.Description)) : Results.NotFound());
On("/0.txt", c =>
{
	Console.WriteLine($"DIAG {c.Query}");
	return Text("0");
});

app.Run();

// One call's fields: query and form body merged (body wins), plus host, route values and raw body.
class Call
{
	readonly Dictionary<string, string> mFields = new();
	HttpContext mContext;
	public string Body = "", Host, Query;
	public string this[string key] => mFields.TryGetValue(key, out var v) ? v : null;
	public string Route(string key) => mContext.Request.RouteValues[key]?.ToString();
	public string Header(string key) => mContext.Request.Headers[key].FirstOrDefault();

	public static async Task<Call> Read(HttpContext c)
	{
		var call = new Call { mContext = c, Host = c.Request.Host.Host.ToLowerInvariant(), Query = c.Request.QueryString.Value };
		foreach (var q in c.Request.Query)
			call.mFields[q.Key] = q.Value.ToString();
		if (HttpMethods.IsPost(c.Request.Method))
		{
			using var reader = new StreamReader(c.Request.Body);
			call.Body = await reader.ReadToEndAsync();
			if (!call.Body.TrimStart().StartsWith('<'))
				foreach (var f in Microsoft.AspNetCore.WebUtilities.QueryHelpers.ParseQuery(call.Body))
					call.mFields[f.Key] = f.Value.ToString();
		}
		return call;
	}
}

sealed class TeeWriter(TextWriter first, TextWriter second) : TextWriter
{
	public override System.Text.Encoding Encoding => first.Encoding;
	public override void Write(char c) { first.Write(c); second.Write(c); }
	public override void WriteLine(string s) { first.WriteLine(s); second.WriteLine(s); first.Flush(); }
}
