// The game server's stand-in: what it holds (accounts, tokens, stats, inventories, per-user flags), in memory and, with a file, kept in it.
using System.Security.Cryptography;
using System.Text.Json;

namespace GameServer;

public class Profile
{
    public string id, nickname, email, country, gender;
    public int tutorialState;
    public bool incomplete;
    public string lastAchievement;
}

public class Stats
{
    public int xp, maxXp = 100, energy = 100, maxEnergy = 100, level = 1;
    public bool premium;
    public int games, points, credits = 1000;
    public List<StatsEffect> activeEffects = new();
}

public class StatsEffect
{
    public string effect;
    public ulong start, end;
    public int duration;
}

public class Account
{
    public string salt, hash, facebookId;
    public Profile profile = new();
    public Stats stats = new();
    public Dictionary<string, int> items = new();
    public Dictionary<string, int> counters = new();
    public Dictionary<string, DateTime> unlocked = new();
    public Dictionary<string, string> joinStates = new();
    public HashSet<string> defeated = new(), usedBeacons = new(), notified = new();
    public string id => profile.id;
}

public class State
{
    public readonly List<Account> Accounts = new();
    public readonly Dictionary<string, Account> Tokens = new();
    public readonly DateTime Started = DateTime.UtcNow;
    public readonly byte[] Secret = RandomNumberGenerator.GetBytes(32);
    readonly string file;
    string saved;
    /// <summary>Added to the wall clock: tests move the server's time (badge generations, campaigns) with it.</summary>
    public TimeSpan Offset;
    public DateTime Now => DateTime.UtcNow + Offset;
    public ulong NowMs => (ulong)(Now - DateTime.UnixEpoch).TotalMilliseconds;

    /// <summary>The state kept in file (loaded from it when it exists), or in memory only when file is null or empty.</summary>
    public State(string file = null)
    {
        this.file = file;
        if (string.IsNullOrEmpty(file) || !File.Exists(file)) return;
        var d = JsonSerializer.Deserialize<Saved>(saved = File.ReadAllText(file), Http.Json);
        (Started, Secret) = (d.started, d.secret);
        Accounts.AddRange(d.accounts);
        foreach (var (token, id) in d.tokens) Tokens[token] = Accounts.Find(a => a.id == id);
    }

    class Saved
    {
        public DateTime started;
        public byte[] secret;
        public List<Account> accounts;
        public Dictionary<string, string> tokens;
    }

    /// <summary>Writes the state to its file when it changed since it was last read or written.</summary>
    public void Save()
    {
        if (string.IsNullOrEmpty(file)) return;
        var json = JsonSerializer.Serialize(new Saved { started = Started, secret = Secret, accounts = Accounts, tokens = Tokens.ToDictionary(t => t.Key, t => t.Value.id) }, Http.Json);
        if (json == saved) return;
        File.WriteAllText(file + ".tmp", json);
        File.Move(file + ".tmp", file, true);
        saved = json;
    }

    public Account ByEmail(string email) =>
        Accounts.Find(a => string.Equals(a.profile.email, email, StringComparison.OrdinalIgnoreCase));

    public Account ByToken(string token) => token != null && Tokens.TryGetValue(token, out var a) ? a : null;

    public Account NewAccount(string email, string password)
    {
        var a = new Account { profile = { id = Convert.ToHexString(RandomNumberGenerator.GetBytes(6)).ToLowerInvariant(), email = email, incomplete = true } };
        if (password != null) SetPassword(a, password);
        Accounts.Add(a);
        return a;
    }

    public void SetPassword(Account a, string password)
    {
        a.salt = Convert.ToBase64String(RandomNumberGenerator.GetBytes(16));
        a.hash = Hash(password, a.salt);
    }

    public bool CheckPassword(Account a, string password) =>
        a.hash != null && password != null && CryptographicOperations.FixedTimeEquals(Convert.FromBase64String(a.hash), Convert.FromBase64String(Hash(password, a.salt)));

    static string Hash(string password, string salt) =>
        Convert.ToBase64String(Rfc2898DeriveBytes.Pbkdf2(password, Convert.FromBase64String(salt), 10000, HashAlgorithmName.SHA256, 32));

    public string NewToken(Account a)
    {
        var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
        Tokens[token] = a;
        return token;
    }

    /// <summary>Runs f for the account of the request's bearer token, or answers 401.</summary>
    public object As(HttpContext c, Func<Account, object> f)
    {
        var a = ByToken(Http.Bearer(c));
        return a == null ? Http.Err(401, "unknown or missing token") : f(a);
    }

    public int Count(Account a, string itemId) => a.items.GetValueOrDefault(itemId);

    /// <summary>Adds xp, moving up a level (to 50 at most) each time maxXp is reached.</summary>
    public void AddXp(Stats s, int xp)
    {
        s.xp += xp;
        while (s.xp >= s.maxXp && s.level < 50) { s.xp -= s.maxXp; s.level++; s.maxXp = 100 * s.level; }
    }

    /// <summary>Raises a counter and unlocks the achievements it reaches.</summary>
    public void Bump(Account a, string counter)
    {
        var n = a.counters[counter] = a.counters.GetValueOrDefault(counter) + 1;
        foreach (var d in SocialApi.Achievements)
            if (d.group == counter && n >= d.max) a.unlocked.TryAdd(d.id, Now);
    }

    public List<StatsEffect> ActiveEffects(Account a)
    {
        a.stats.activeEffects.RemoveAll(e => e.end <= NowMs);
        return a.stats.activeEffects;
    }
}

/// <summary>ResultEffect: the twelve slots, each {value:0} unless set.</summary>
public static class Fx
{
    static readonly string[] Slots = { "energyMinus", "energyPlus", "creditsMinus", "creditsPlus", "itemMinus", "itemPlus",
        "xpMinus", "xpPlus", "pointsMinus", "pointsPlus", "subscriptionMinus", "subscriptionPlus" };

    public static Dictionary<string, object> R(params (string slot, object effect)[] set)
    {
        var r = Slots.ToDictionary(s => s, s => (object)new { value = 0 });
        foreach (var (slot, effect) in set) r[slot] = effect;
        return r;
    }

    public static object E(int value, int from, int to) => new { value, from, to };

    public static object I(Item item, int value, int from, int to) =>
        new { value, from, to, item.id, item.name, item.description, item.category };
}
