// The game server's stand-in: badges-api and beacons-api (items placed per map cell) and battle-api (signed battle states).
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace GameServer;

public class BadgeEnergy { public float low, mid, high; }

public class Badge
{
    public string id;
    public float relX, relY, lat, lng, height;
    public string name, category;
    public int number;
    public float multiplier;
    public bool positional, expired, defeated;
    public BadgeEnergy energy;
}

public class Beacon
{
    public string id;
    public float relX, relY, lat, lng;
    public string name;
    public int range;
    public bool used;
}

public class BattleUser { public string id; public int level, xp; public float energy, maxEnergy; }
public class BattleBadge { public string id; public float multiplier; public string itemList; public BadgeEnergy energy, maxEnergy; }
public class BattleState { public BattleUser user; public BattleBadge badge; public int actions, game; public string state; public long startedAt; public string signature; }

/// <summary>
/// A cell is a web-map tile at zoom 18. Each holds 2 to 4 badges per one-hour generation and at most one beacon,
/// all derived from hashes: an item's id is "x.y.hash" and its properties follow from the id.
/// </summary>
public static class World
{
    public const int Zoom = 18, BeaconEnergy = 25, OverchargeStart = 3000;
    public static readonly string[] Categories = { "reactive", "transition", "precious", "exclusive" };

    static byte[] H(string s) => SHA256.HashData(Encoding.UTF8.GetBytes(s));
    static string Hex(string s) => Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();

    public static long Generation(State s) => (long)(s.Now - DateTime.UnixEpoch).TotalHours;

    public static List<string> BadgeIds(State s, long x, long y)
    {
        var gen = Generation(s);
        return Enumerable.Range(0, 2 + H($"{x}.{y}.{gen}")[0] % 3).Select(i => $"{x}.{y}.{Hex($"badge.{x}.{y}.{gen}.{i}")}").ToList();
    }

    public static (double lat, double lng) LatLng(double x, double y)
    {
        var n = Math.PI - 2 * Math.PI * y / (1 << Zoom);
        return (Math.Atan(Math.Sinh(n)) * 180 / Math.PI, x / (1 << Zoom) * 360 - 180);
    }

    public static (long x, long y) Tile(double lat, double lng)
    {
        var r = lat * Math.PI / 180;
        return ((long)Math.Floor((lng + 180) / 360 * (1 << Zoom)), (long)Math.Floor((1 - Math.Log(Math.Tan(r) + 1 / Math.Cos(r)) / Math.PI) / 2 * (1 << Zoom)));
    }

    static bool Cell(string id, out long x, out long y)
    {
        var p = id?.Split('.');
        x = y = 0;
        return p?.Length == 3 && long.TryParse(p[0], out x) && long.TryParse(p[1], out y) && p[2].Length > 0;
    }

    static float Frac(byte[] h, int i) => 0.1f + 0.8f * ((h[i] << 8) | h[i + 1]) / 65536f;

    public static int Tier(string category) => Array.IndexOf(Categories, category) + 1;

    /// <summary>The badge with this id as the user sees it (null for a malformed id).</summary>
    public static Badge Badge(State s, Account a, string id)
    {
        if (!Cell(id, out var x, out var y)) return null;
        var h = H(id);
        var category = Categories[(h[0] % 10) switch { < 4 => 0, < 7 => 1, < 9 => 2, _ => 3 }];
        int number = h[1] % 5 + 1, t = Tier(category);
        float relX = Frac(h, 2), relY = Frac(h, 4);
        var (lat, lng) = LatLng(x + relX, y + relY);
        return new Badge
        {
            id = id, relX = relX, relY = relY, lat = (float)lat, lng = (float)lng, category = category, number = number,
            name = $"{char.ToUpper(category[0])}{category[1..]} {number:00}", multiplier = new[] { 1f, 1f, 1.5f, 2f }[h[6] % 4],
            positional = category == "exclusive", height = category == "exclusive" ? 2 + h[7] % 4 : 0,
            energy = new BadgeEnergy { low = 100 * t + 50 * (h[8] % 5), mid = 100 * t + 50 * (h[9] % 5), high = 100 * t + 50 * (h[10] % 5) },
            expired = !BadgeIds(s, x, y).Contains(id), defeated = a != null && a.defeated.Contains(id)
        };
    }

    public static List<Badge> Badges(State s, Account a, long x, long y) => BadgeIds(s, x, y).Select(id => Badge(s, a, id)).ToList();

    /// <summary>The cell's beacon, or null when the cell has none.</summary>
    public static Beacon BeaconAt(Account a, long x, long y)
    {
        var h = H($"beacon.{x}.{y}");
        if (h[0] % 2 != 0) return null;
        float relX = Frac(h, 1), relY = Frac(h, 3);
        var (lat, lng) = LatLng(x + relX, y + relY);
        var id = $"{x}.{y}.{Hex($"beacon.{x}.{y}")}";
        return new Beacon { id = id, relX = relX, relY = relY, lat = (float)lat, lng = (float)lng, name = "Beacon", range = 30 + 10 * (h[5] % 4), used = a != null && a.usedBeacons.Contains(id) };
    }

    static List<Beacon> Beacons(Account a, long x, long y) => BeaconAt(a, x, y) is { } b ? new() { b } : new();

    public static Beacon Beacon(Account a, string id) =>
        Cell(id, out var x, out var y) && BeaconAt(a, x, y) is { } b && b.id == id ? b : null;

    static bool Coord(string v, out long n)
    {
        var ok = double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out var d);
        n = ok ? (long)Math.Floor(d) : 0;
        return ok;
    }

    static object Cells(State s, Account a, string x1, string y1, string x2, string y2, bool badges)
    {
        if (!Coord(x1, out var ax) || !Coord(y1, out var ay) || !Coord(x2, out var bx) || !Coord(y2, out var by)) return Http.Err(400, "bad cell");
        var cells = new List<object>();
        for (var y = Math.Min(ay, by); y <= Math.Max(ay, by); y++)
            for (var x = Math.Min(ax, bx); x <= Math.Max(ax, bx); x++)
                cells.Add(new
                {
                    id = $"{x}.{y}", x, y,
                    badges = badges ? Badges(s, a, x, y) : new List<Badge>(),
                    beacons = badges ? new List<Beacon>() : Beacons(a, x, y)
                });
        return new { cells };
    }

    public static void Map(RouteGroupBuilder badges, RouteGroupBuilder beacons, State s)
    {
        badges.MapGet("/badge/{id}", (HttpContext c, string id) => s.As(c, a => Badge(s, a, id) is { } b ? new { badge = b } : Results.NotFound()));
        badges.MapGet("/cell/{x}/{y}", (HttpContext c, string x, string y) => s.As(c, a =>
            Coord(x, out var cx) && Coord(y, out var cy) ? new { badges = Badges(s, a, cx, cy) } : Http.Err(400, "bad cell")));
        badges.MapGet("/cells/{x1}/{y1}/{x2}/{y2}", (HttpContext c, string x1, string y1, string x2, string y2) =>
            s.As(c, a => Cells(s, a, x1, y1, x2, y2, true)));

        beacons.MapGet("/beacon/{id}", (HttpContext c, string id) => s.As(c, a => Beacon(a, id) is { } b ? new { beacon = b } : Results.NotFound()));
        beacons.MapGet("/cell/{x}/{y}", (HttpContext c, string x, string y) => s.As(c, a =>
            Coord(x, out var cx) && Coord(y, out var cy) ? new { beacons = Beacons(a, cx, cy) } : Http.Err(400, "bad cell")));
        beacons.MapGet("/cells/{x1}/{y1}/{x2}/{y2}", (HttpContext c, string x1, string y1, string x2, string y2) =>
            s.As(c, a => Cells(s, a, x1, y1, x2, y2, false)));
        beacons.MapPost("/apply/{id}", (HttpContext c, string id) => s.As(c, a =>
        {
            var b = Beacon(a, id);
            if (b == null) return Results.NotFound();
            if (b.used) return Http.Err(409, "beacon already used");
            var st = a.stats;
            int from = st.energy, gain = Math.Min(BeaconEnergy, st.maxEnergy - st.energy);
            st.energy += gain;
            a.usedBeacons.Add(id);
            s.Bump(a, "beacon.use");
            return new { results = new[] { Fx.R(("energyPlus", Fx.E(gain, from, st.energy))) }, userStats = st };
        }));
    }
}

/// <summary>Battles: the state travels with the client, signed with the server's secret.</summary>
public static class MapApi
{
    public const string STARTED = "STARTED", ATTACKING = "ATTACKING", DEFEATED = "DEFEATED", FLED = "FLED", FINALIZED = "FINALIZED";

    public static void Map(WebApplication app, State s)
    {
        World.Map(app.MapGroup("/badges-api"), app.MapGroup("/beacons-api"), s);
        var battle = app.MapGroup("/battle-api");
        battle.MapPost("/start", (HttpContext c) => s.As(c, a => Start(s, a, Http.Body(c).Str("badge"))));
        battle.MapPost("/attack", (HttpContext c) => s.As(c, a => Act(s, a, c, Attack)));
        battle.MapPost("/cancelledAttack", (HttpContext c) => s.As(c, a => Act(s, a, c, To(ATTACKING))));
        battle.MapPost("/use", (HttpContext c) => s.As(c, a => Act(s, a, c, Use)));
        battle.MapPost("/flee", (HttpContext c) => s.As(c, a => Act(s, a, c, To(FLED))));
        battle.MapPost("/finalize", (HttpContext c) => s.As(c, a => Act(s, a, c, To(FINALIZED), true)));
    }

    /// <summary>An action that only moves the battle to the state given.</summary>
    static Func<State, Account, BattleState, JsonElement, object> To(string state) => (_, _, b, _) => { b.state = state; return Array.Empty<object>(); };

    static string F(float f) => f.ToString("R", CultureInfo.InvariantCulture);

    public static string Sign(State s, BattleState b)
    {
        var text = string.Join("|", b.user.id, b.user.level, b.user.xp, F(b.user.energy), F(b.user.maxEnergy), b.badge.id, F(b.badge.multiplier), b.badge.itemList,
            F(b.badge.energy.low), F(b.badge.energy.mid), F(b.badge.energy.high), F(b.badge.maxEnergy.low), F(b.badge.maxEnergy.mid), F(b.badge.maxEnergy.high),
            b.actions, b.game, b.state, b.startedAt);
        return Convert.ToHexString(HMACSHA256.HashData(s.Secret, Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
    }

    static BattleUser User(Account a) =>
        new() { id = a.id, level = a.stats.level, xp = a.stats.xp, energy = a.stats.energy, maxEnergy = a.stats.maxEnergy };

    static object Answer(State s, Account a, BattleState b, object[] results, Badge badge = null)
    {
        b.user = User(a);
        b.signature = Sign(s, b);
        return new { battle = b, results, badge, config = badge == null ? null : new { overchargeStart = World.OverchargeStart } };
    }

    static object Start(State s, Account a, string badgeId)
    {
        var badge = World.Badge(s, a, badgeId);
        if (badge == null) return Results.NotFound();
        if (badge.defeated) return Http.Err(409, "badge already defeated");
        var e = badge.energy;
        var b = new BattleState
        {
            badge = new BattleBadge { id = badge.id, multiplier = badge.multiplier, itemList = $"{badge.category}_{badge.number:00}",
                energy = new BadgeEnergy { low = e.low, mid = e.mid, high = e.high }, maxEnergy = e },
            game = ++a.stats.games, state = STARTED, startedAt = (long)s.NowMs
        };
        return Answer(s, a, b, Array.Empty<object>(), badge);
    }

    /// <summary>Checks the sent state (signature, owner, not over; finalize closes any state once), applies the action, answers the re-signed state.</summary>
    static object Act(State s, Account a, HttpContext c, Func<State, Account, BattleState, JsonElement, object> action, bool finalize = false)
    {
        var body = Http.Body(c);
        BattleState b;
        try { b = body.Get("battle").Deserialize<BattleState>(Http.Json); }
        catch (Exception ex) when (ex is JsonException or InvalidOperationException) { b = null; }
        if (b?.user == null || b.badge?.energy == null || b.badge.maxEnergy == null || b.signature != Sign(s, b)) return Http.Err(400, "invalid battle state");
        if (b.user.id != a.id) return Http.Err(400, "not your battle");
        if (finalize ? b.state == FINALIZED : b.state is DEFEATED or FLED or FINALIZED || a.defeated.Contains(b.badge.id)) return Http.Err(400, "battle is over");
        b.actions++;
        var results = action(s, a, b, body);
        return results is IResult err ? err : Answer(s, a, b, (object[])results);
    }

    /// <summary>Damage by accuracy band (under 1/3, under 2/3, above) plus charge time; overcharging halves it.</summary>
    public static int Damage(double accuracy, int timeMs)
    {
        var damage = (accuracy < 1 / 3d ? 50 : accuracy < 2 / 3d ? 150 : 400) + Math.Clamp(timeMs, 0, World.OverchargeStart) / 10;
        return timeMs > World.OverchargeStart ? damage / 2 : damage;
    }

    /// <summary>Energy an attack costs the user: 3, plus 2 per second charged (up to overchargeStart).</summary>
    public static int Cost(int timeMs) => 3 + 2 * Math.Clamp(timeMs, 0, World.OverchargeStart) / 1000;

    static object Attack(State s, Account a, BattleState b, JsonElement body)
    {
        var type = body.Str("type");
        double? accuracy = body.Num("accuracy"), time = body.Num("time");
        if (type is not ("low" or "mid" or "high") || accuracy == null || time == null) return Http.Err(400, "type, time and accuracy required");
        var st = a.stats;
        if (st.energy <= 0) return Http.Err(400, "out of energy");
        var e = b.badge.energy;
        var left = type == "low" ? e.low : type == "mid" ? e.mid : e.high;
        left = Math.Max(0, left - Damage(accuracy.Value, (int)time));
        if (type == "low") e.low = left; else if (type == "mid") e.mid = left; else e.high = left;
        int from = st.energy, cost = Math.Min(st.energy, Cost((int)time));
        st.energy -= cost;
        var results = new List<object> { Fx.R(("energyMinus", Fx.E(cost, from, st.energy))) };
        b.state = ATTACKING;
        if (e.low + e.mid + e.high <= 0)
        {
            b.state = DEFEATED;
            results.AddRange(Defeat(s, a, b.badge));
        }
        return results.ToArray();
    }

    /// <summary>Rewards of a defeated badge, by its category's tier and multiplier: points, credits, xp and the badge itself.</summary>
    static IEnumerable<object> Defeat(State s, Account a, BattleBadge badge)
    {
        var item = ItemsApi.Find(badge.itemList);
        var st = a.stats;
        int t = item.tier, points = (int)(100 * t * badge.multiplier), credits = 50 * t, xp = 40 * t, count = s.Count(a, item.id);
        a.defeated.Add(badge.id);
        s.Bump(a, "badges.collect");
        var r = new[]
        {
            Fx.R(("pointsPlus", Fx.E(points, st.points, st.points + points))),
            Fx.R(("creditsPlus", Fx.E(credits, st.credits, st.credits + credits))),
            Fx.R(("xpPlus", Fx.E(xp, st.xp, st.xp + xp))),
            Fx.R(("itemPlus", Fx.I(item, 1, count, count + 1)))
        };
        st.points += points;
        st.credits += credits;
        s.AddXp(st, xp);
        a.items[item.id] = count + 1;
        return r;
    }

    static object Use(State s, Account a, BattleState b, JsonElement body)
    {
        var item = ItemsApi.Find(body.Str("item"));
        if (item == null || s.Count(a, item.id) == 0) return Http.Err(400, "item not held");
        if (item.category != "energy") return Http.Err(400, "only energy can be used in battle");
        return new object[] { ItemsApi.Apply(s, a, item) };
    }
}
