// The game server's stand-in: leaderboards-api, the "api" host (campaigns, achievements) and the news host.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace GameServer;

public record AchievementDef(string id, string group, int index, int max, string title, string description);

public record CampaignDef(string id, string name, string description, TimeSpan start, TimeSpan end);

public record NewsDoc(string id, string type, string date, string title, string body);

public class Entry { public string user; public int rank; public string name; public int score; public string country; public int level; }

public static class SocialApi
{
    /// <summary>Groups of tiers; a group's counter (named like the group) is raised by the matching action.</summary>
    public static readonly List<AchievementDef> Achievements = new[]
    {
        ("badges.collect", "Badge Hunter", "Badges defeated: {0}", new[] { 1, 10, 50 }),
        ("item.energy.collect", "Stockpiler", "Energy packs bought: {0}", new[] { 1, 5, 25 }),
        ("item.energy.use", "Recharger", "Energy packs used: {0}", new[] { 1, 5, 25 }),
        ("beacon.use", "Beacon Seeker", "Beacons charged at: {0}", new[] { 1, 10, 50 })
    }.SelectMany(g => g.Item4.Select((max, i) => new AchievementDef($"{g.Item1}.{i + 1}", g.Item1, i, max, g.Item2, string.Format(g.Item3, max)))).ToList();

    /// <summary>Times relative to the server's start: one campaign running, one pending.</summary>
    public static readonly CampaignDef[] Campaigns =
    {
        new("badge-rush", "Badge Rush", "Defeat as many badges as you can this week.", TimeSpan.FromDays(-1), TimeSpan.FromDays(6)),
        new("beacon-week", "Beacon Week", "Charge at beacons all over town.", TimeSpan.FromDays(2), TimeSpan.FromDays(9))
    };

    public static readonly NewsDoc[] News =
    {
        new("news-1", "news", "2026-11-02T09:00:00+0000", "Welcome, hunters", "The badges have landed. Find them on the map and defeat them."),
        new("news-2", "news", "2026-11-20T09:00:00+0000", "Beacons", "Beacons give you energy once. Look for the towers near you."),
        new("news-3", "news", "2026-12-01T09:00:00+0000", "Badge Rush", "A new campaign has started: climb its leaderboard.")
    };

    static readonly string NewsRef = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(string.Join("|", News.Select(n => n.id + n.date))))).ToLowerInvariant()[..16];

    static string Iso(DateTime t) => t.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture);

    static string CampaignState(State s, CampaignDef d) => s.Now < s.Started + d.start ? "PENDING" : s.Now > s.Started + d.end ? "ENDED" : "RUNNING";

    static object Campaign(State s, Account a, CampaignDef d)
    {
        ulong start = (ulong)(s.Started + d.start - DateTime.UnixEpoch).TotalMilliseconds, end = (ulong)(s.Started + d.end - DateTime.UnixEpoch).TotalMilliseconds;
        return new
        {
            d.id, d.name, d.description, start, end, state = CampaignState(s, d),
            joinState = a.joinStates.GetValueOrDefault(d.id, "INVITED"), notified = a.notified.Contains(d.id),
            images = new[] { new { type = "THUMBNAIL", url = $"https://assets.app.example/files/{d.id}.png", description = d.name } },
            leaderboard = new { id = "campaign-" + d.id },
            details = new[] { new { icon = "INFO", text = d.description }, new { icon = "TIME", text = $"{(d.end - d.start).TotalDays:0} days" } },
            rewards = new[] { new { rank = 1, text = "10,000 Credits" }, new { rank = 2, text = "5,000 Credits" }, new { rank = 3, text = "2,500 Credits" } }
        };
    }

    static object Join(State s, Account a, string id, string join)
    {
        var d = Campaigns.FirstOrDefault(x => x.id == id);
        if (d == null) return Results.NotFound();
        if (join == null) a.notified.Add(id);
        else if (CampaignState(s, d) == "ENDED") return Http.Err(400, "campaign has ended");
        else a.joinStates[id] = join;
        return Campaign(s, a, d);
    }

    /// <summary>Everyone by points ("global"), or a campaign's subscribers ("campaign-ID"); null for an unknown board.</summary>
    static List<Entry> Board(State s, string id)
    {
        IEnumerable<Account> who = s.Accounts;
        if (id != "global")
        {
            if (!Campaigns.Any(d => "campaign-" + d.id == id)) return null;
            who = who.Where(a => a.joinStates.GetValueOrDefault(id["campaign-".Length..]) == "ACCEPTED");
        }
        return who.OrderByDescending(a => a.stats.points).ThenBy(a => a.profile.nickname).ThenBy(a => a.id)
            .Select((a, i) => new Entry { user = a.id, rank = i + 1, name = a.profile.nickname ?? "", score = a.stats.points, country = a.profile.country, level = a.stats.level }).ToList();
    }

    static object Achievement(Account a, AchievementDef d)
    {
        var done = a.unlocked.TryGetValue(d.id, out var at);
        return new
        {
            d.id, unlocked = done, unlockedAt = done ? Iso(at) : null, current = Math.Min(a.counters.GetValueOrDefault(d.group), d.max),
            definition = new { d.max, d.title, subtitle = $"Tier {d.index + 1}", d.description, groupId = d.group, groupIndex = d.index }
        };
    }

    /// <summary>The "after" query as AchievementsService sends it: Unix seconds (from a DateTime) or a date text.</summary>
    static DateTime? After(string v)
    {
        if (long.TryParse(v, out var n)) return DateTime.UnixEpoch.AddSeconds(n);
        return DateTime.TryParse(v, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var t) ? t : null;
    }

    public static void Map(WebApplication app, State s)
    {
        var boards = app.MapGroup("/leaderboards-api/leaderboard/{id}");
        boards.MapGet("/top/{n:int}", (HttpContext c, string id, int n) => s.As(c, a =>
            Board(s, id) is { } b ? new { entries = b.Take(Math.Max(0, n)) } : Results.NotFound()));
        boards.MapGet("/around/{n:int}", (HttpContext c, string id, int n) => s.As(c, a =>
        {
            var b = Board(s, id);
            if (b == null) return Results.NotFound();
            var at = b.FindIndex(e => e.user == a.id);
            return new { entries = b.Skip(Math.Max(0, Math.Min(at - n / 2, b.Count - n))).Take(Math.Max(0, n)) };
        }));

        var api = app.MapGroup("/api");
        api.MapGet("/campaigns/rest/campaigns", (HttpContext c) => s.As(c, a =>
        {
            var states = Campaigns.Select(d => CampaignState(s, d)).ToList();
            return new
            {
                totalCount = states.Count, endedCount = states.Count(x => x == "ENDED"), runningCount = states.Count(x => x == "RUNNING"),
                pendingCount = states.Count(x => x == "PENDING"), campaigns = Campaigns.Select(d => Campaign(s, a, d))
            };
        }));
        api.MapGet("/campaigns/rest/campaign/{id}", (HttpContext c, string id) => s.As(c, a =>
            Campaigns.FirstOrDefault(d => d.id == id) is { } d ? Campaign(s, a, d) : Results.NotFound()));
        api.MapPost("/campaigns/rest/campaign/{id}/subscribe", (HttpContext c, string id) => s.As(c, a => Join(s, a, id, "ACCEPTED")));
        api.MapPost("/campaigns/rest/campaign/{id}/decline", (HttpContext c, string id) => s.As(c, a => Join(s, a, id, "DECLINED")));
        api.MapPost("/campaigns/rest/campaign/{id}/notify", (HttpContext c, string id) => s.As(c, a => Join(s, a, id, null)));

        api.MapGet("/achievements/stats", (HttpContext c) => s.As(c, a =>
            new { count = a.unlocked.Count, newest = a.unlocked.Count > 0 ? Iso(a.unlocked.Values.Max()) : null }));
        api.MapGet("/achievements/achievements", (HttpContext c) => s.As(c, a =>
        {
            string after = c.Request.Query["after"], onlyUnlocked = c.Request.Query["onlyUnlocked"];
            var since = after == null ? null : After(after);
            if (after != null && since == null) return Http.Err(400, "bad after");
            var unlocked = Achievements.Where(d => a.unlocked.TryGetValue(d.id, out var t) && (since == null || t > since)).Select(d => Achievement(a, d));
            var locked = onlyUnlocked == "true" ? Enumerable.Empty<object>() : Achievements.Where(d => !a.unlocked.ContainsKey(d.id)).Select(d => Achievement(a, d));
            return new { locked, unlocked };
        }));

        var news = app.MapGroup("/news/api/v2");
        news.MapGet("", () => new { refs = new[] { new { id = "master", @ref = NewsRef, label = "Master", isMasterRef = true } } });
        news.MapGet("/documents/search", (HttpContext c) =>
        {
            string @ref = c.Request.Query["ref"], q = c.Request.Query["q"];
            if (@ref != NewsRef) return Http.Err(404, "unknown ref");
            // Only the document type from the first at(document.type, "...") predicate in q is
            // used as a filter, and page and pageSize are ignored, so every match comes back on
            // one page. The document search API this answers for applies every predicate in q and
            // pages its results.
            var type = q == null ? null : Regex.Match(q, @"at\(document\.type,\s*""([^""]+)""\)") is { Success: true } m ? m.Groups[1].Value : null;
            var docs = News.Where(n => type == null || n.type == type).Select(n => new
            {
                n.id, uid = n.id, n.type, href = $"https://news.app.example/api/v2/documents/{n.id}",
                tags = Array.Empty<string>(), first_publication_date = n.date, last_publication_date = n.date, slugs = new[] { n.id },
                linked_documents = Array.Empty<string>(), lang = "en-us", alternate_languages = Array.Empty<string>(),
                data = new { title = new[] { new { type = "heading1", text = n.title } }, body = new[] { new { type = "paragraph", text = n.body } } }
            }).ToList();
            return Results.Ok(new
            {
                page = 1, results_per_page = 20, results_size = docs.Count, total_results_size = docs.Count, total_pages = 1,
                next_page = (string)null, prev_page = (string)null, results = docs, version = NewsRef[..7], license = "All Rights Reserved"
            });
        });
    }
}
