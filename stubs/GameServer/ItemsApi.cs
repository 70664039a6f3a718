// The game server's stand-in: items-api (catalogue, inventory, buy, use, sell) and store-api (receipts, all refused; webstore).
using System.Text.Json.Serialization;

namespace GameServer;

public class ItemEffects { public int currency, amount; }

public class Item
{
    public string id, category;
    public int number;
    public string name;
    public int frequency, weight;
    public string description;
    public ItemEffects buyEffects, sellEffects;
    /// <summary>Energy of an energy pack, minutes of a lure, tier of a badge.</summary>
    [JsonIgnore] public int power, tier;
}

public static class ItemsApi
{
    /// <summary>Energy packs and lures (bought with credits) and the badges (won in battle; sold only).</summary>
    public static readonly List<Item> Catalogue = Build();

    static List<Item> Build()
    {
        Item Make(string category, int number, string name, string description, int price, int sell, int power, int tier = 0) => new()
        {
            id = $"{category}_{number:00}", category = category, number = number, name = name, description = description, power = power, tier = tier,
            buyEffects = new ItemEffects { currency = price, amount = price > 0 ? 1 : 0 }, sellEffects = new ItemEffects { currency = sell, amount = 1 }
        };
        var list = new List<Item>
        {
            Make("energy", 1, "Small Energy Pack", "Restores 25 energy", 100, 50, 25),
            Make("energy", 2, "Energy Pack", "Restores 50 energy", 180, 90, 50),
            Make("energy", 3, "Large Energy Pack", "Restores 100 energy", 320, 160, 100),
            Make("lure", 1, "Lure", "Lures badges for 30 minutes", 150, 75, 30),
            Make("lure", 2, "Strong Lure", "Lures badges for 60 minutes", 250, 125, 60),
            Make("lure", 3, "Mega Lure", "Lures badges for 120 minutes", 400, 200, 120)
        };
        foreach (var category in World.Categories)
            for (var n = 1; n <= 5; n++)
            {
                var t = World.Tier(category);
                list.Add(Make(category, n, $"{char.ToUpper(category[0])}{category[1..]} {n:00}", $"A {category} badge", 0, 25 * t, 0, t));
            }
        return list;
    }

    public static Item Find(string id) => Catalogue.Find(i => i.id == id);

    /// <summary>Uses one held item: an energy pack adds its energy (capped at maxEnergy), a lure starts its effect.</summary>
    public static object Apply(State s, Account a, Item item)
    {
        var st = a.stats;
        var count = s.Count(a, item.id);
        a.items[item.id] = count - 1;
        var used = ("itemMinus", Fx.I(item, 1, count, count - 1));
        if (item.category == "lure")
        {
            s.ActiveEffects(a).Add(new StatsEffect { effect = "LURE", start = s.NowMs, end = s.NowMs + (ulong)item.power * 60000, duration = item.power * 60 });
            return Fx.R(used);
        }
        int from = st.energy, gain = Math.Min(item.power, st.maxEnergy - st.energy);
        st.energy += gain;
        s.Bump(a, "item.energy.use");
        return Fx.R(("energyPlus", Fx.E(gain, from, st.energy)), used);
    }

    public static void Map(WebApplication app, State s)
    {
        var items = app.MapGroup("/items-api");
        items.MapGet("/inventory", (HttpContext c) => s.As(c, a => new { items = Catalogue.Select(i => new { item = i, count = s.Count(a, i.id) }) }));
        items.MapGet("/item/{id}", (string id) => Find(id) is { } i ? Results.Ok(i) : Results.NotFound());
        items.MapGet("/all/buy", () => new { items = Catalogue.Where(i => i.buyEffects.currency > 0) });
        items.MapPost("/buy/{id}", (HttpContext c, string id) => s.As(c, a =>
        {
            var item = Find(id);
            if (item == null) return Results.NotFound();
            var st = a.stats;
            int price = item.buyEffects.currency, count = s.Count(a, id), from = st.credits;
            if (price <= 0) return Http.Err(400, "not for sale");
            if (st.credits < price) return Http.Err(400, "not enough credits");
            st.credits -= price;
            a.items[id] = count + 1;
            if (item.category == "energy") s.Bump(a, "item.energy.collect");
            return Fx.R(("creditsMinus", Fx.E(price, from, st.credits)), ("itemPlus", Fx.I(item, 1, count, count + 1)));
        }));
        items.MapPost("/use/{id}", (HttpContext c, string id) => s.As(c, a =>
        {
            var item = Find(id);
            if (item == null) return Results.NotFound();
            if (s.Count(a, id) == 0) return Http.Err(400, "item not held");
            return item.category is "energy" or "lure" ? Apply(s, a, item) : Http.Err(400, "this item cannot be used");
        }));
        items.MapPost("/sell/{id}", (HttpContext c, string id) => s.As(c, a =>
        {
            var item = Find(id);
            if (item == null) return Results.NotFound();
            var st = a.stats;
            int count = s.Count(a, id), from = st.credits, price = item.sellEffects.currency;
            if (count == 0) return Http.Err(400, "item not held");
            a.items[id] = count - 1;
            st.credits += price;
            return Fx.R(("itemMinus", Fx.I(item, 1, count, count - 1)), ("creditsPlus", Fx.E(price, from, st.credits)));
        }));

        var store = app.MapGroup("/store-api");
        // No payment can be verified here, so every receipt is refused as a store server refuses one it cannot verify; nothing is credited.
        store.MapPost("/process", (HttpContext c) => s.As(c, a => Http.Err(400, "receipt could not be verified")));
        store.MapGet("/webstore", (HttpContext c) => s.As(c, a => new { url = $"{c.Request.Scheme}://{c.Request.Host}/webstore/{a.id}" }));
    }
}
