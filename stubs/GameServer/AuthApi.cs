// The game server's stand-in: status-api (maintenance switch), auth-api (accounts, tokens) and users-api (profile, stats, countries, internal).
using System.Text.RegularExpressions;

namespace GameServer;

public static class AuthApi
{
    static readonly Regex Email = new(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

    public static readonly (string code, string name)[] Countries =
    {
        ("at", "Austria"), ("be", "Belgium"), ("ch", "Switzerland"), ("de", "Germany"), ("dk", "Denmark"), ("es", "Spain"),
        ("fr", "France"), ("gb", "United Kingdom"), ("it", "Italy"), ("nl", "Netherlands"), ("pl", "Poland"), ("us", "United States")
    };

    public static void Map(WebApplication app, State s)
    {
        app.MapGet("/status-api/status", () =>
        {
            var file = Environment.GetEnvironmentVariable("MAINTENANCE_FILE");
            return new { maintenance = !string.IsNullOrEmpty(file) && File.Exists(file) };
        });

        var auth = app.MapGroup("/auth-api");
        auth.MapPost("/register", object (HttpContext c) =>
        {
            var b = Http.Body(c);
            string email = b.Str("email"), password = b.Str("password");
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(password) || !Email.IsMatch(email)) return Http.Err(400, "email and password required");
            if (s.ByEmail(email) != null) return Http.Err(409, "email already registered");
            return new { token = s.NewToken(s.NewAccount(email, password)) };
        });
        auth.MapPost("/login", object (HttpContext c) =>
        {
            var b = Http.Body(c);
            var a = s.ByEmail(b.Str("email"));
            return a != null && s.CheckPassword(a, b.Str("password")) ? new { token = s.NewToken(a) } : Http.Err(401, "wrong email or password");
        });
        auth.MapPost("/facebook", object (HttpContext c) =>
        {
            var b = Http.Body(c);
            var fb = b.Str("accessToken");
            if (string.IsNullOrEmpty(fb)) return Http.Err(400, "accessToken required");
            var a = s.Accounts.Find(x => x.facebookId == fb) ?? s.NewAccount(null, null);
            a.facebookId = fb;
            return new { token = s.NewToken(a) };
        });
        auth.MapPost("/changePassword", (HttpContext c) => s.As(c, a =>
        {
            var b = Http.Body(c);
            var next = b.Str("newPassword");
            if (!s.CheckPassword(a, b.Str("currentPassword"))) return Http.Err(401, "current password does not match");
            if (string.IsNullOrEmpty(next)) return Http.Err(400, "newPassword required");
            s.SetPassword(a, next);
            foreach (var t in s.Tokens.Where(t => t.Value == a).Select(t => t.Key).ToList()) s.Tokens.Remove(t);
            return new { token = s.NewToken(a) };
        }));
        auth.MapPost("/retrievePassword", object (HttpContext c) =>
            s.ByEmail(Http.Body(c).Str("email")) != null ? new { } : Http.Err(404, "unknown email"));

        var users = app.MapGroup("/users-api");
        users.MapGet("/profile", (HttpContext c) => s.As(c, a => a.profile));
        users.MapPost("/profile", (HttpContext c) => s.As(c, a => SaveProfile(s, a, Http.Body(c))));
        users.MapGet("/stats", (HttpContext c) => s.As(c, a => { s.ActiveEffects(a); return a.stats; }));
        users.MapGet("/countries", () => new { countries = Countries.Select(x => new { x.code, x.name }) });
        users.MapGet("/internal/{what}/{op}/{n:int}", (HttpContext c, string what, string op, int n) => s.As(c, a =>
        {
            var expected = Environment.GetEnvironmentVariable("SERVER_AUTH_TOKEN");
            if (string.IsNullOrEmpty(expected) || c.Request.Headers["X-Server-Auth-Token"].FirstOrDefault() != expected) return Http.Err(401, "wrong server token");
            var st = a.stats;
            switch (what + "/" + op)
            {
                case "energy/add": st.energy = Math.Clamp(st.energy + st.maxEnergy * n / 100, 0, st.maxEnergy); break;
                case "energy/set": st.energy = Math.Clamp(st.maxEnergy * n / 100, 0, st.maxEnergy); break;
                case "credits/add": st.credits = Math.Max(0, st.credits + n); break;
                default: return Results.NotFound();
            }
            return st;
        }));
    }

    static object SaveProfile(State s, Account a, System.Text.Json.JsonElement b)
    {
        var p = a.profile;
        var email = b.Str("email");
        if (!string.IsNullOrEmpty(email) && !Email.IsMatch(email)) return Http.Err(400, "invalid email");
        if (!string.IsNullOrEmpty(email) && s.ByEmail(email) is { } other && other != a) return Http.Err(409, "email already registered");
        if (!string.IsNullOrEmpty(email)) p.email = email;
        p.nickname = b.Str("nickname") ?? p.nickname;
        p.gender = b.Str("gender") ?? p.gender;
        p.country = b.Str("country") ?? p.country;
        p.lastAchievement = b.Str("lastAchievement") ?? p.lastAchievement;
        p.tutorialState = (int)(b.Num("tutorialState") ?? p.tutorialState);
        p.incomplete = string.IsNullOrEmpty(p.nickname) || string.IsNullOrEmpty(p.email) || string.IsNullOrEmpty(p.country);
        return p;
    }
}
