/*
 * Checks the three embedded JSON arrays for their sizes, field layout and mutual consistency.
 * Parse asserts the entry count and the exact field names of each entry, and Badges, Cosmetics and
 * Thresholds wrap it with the expected count and fields, reparsing the embedded string on every
 * call. The facts then check badge ids and icon names, per-slot cosmetic numbering and lock rules,
 * how each threshold target is derived, and that every achievement named by a cosmetic or
 * threshold is some badge's achievementType.
 */
using System.Text.Json;
using System.Text.RegularExpressions;

namespace PeakBadgeHandbook.Tests;

public class EmbeddedDataTests
{
    // Parses one of the arrays and checks that every entry has exactly the documented fields.
    private static List<JsonElement> Parse(string json, int count, params string[] fields)
    {
        var entries = JsonDocument.Parse(json).RootElement.EnumerateArray().ToList();
        Assert.Equal(count, entries.Count);
        foreach (var e in entries)
            Assert.Equal(fields, e.EnumerateObject().Select(p => p.Name));
        return entries;
    }

    private static string Text(JsonElement e, string name) => e.GetProperty(name).ToString();

    private static List<JsonElement> Badges() => Parse(EmbeddedData.BadgesJson, 64,
        "visualID", "displayName", "description", "achievementType", "secret", "testLocked", "iconFile");

    private static List<JsonElement> Cosmetics() => Parse(EmbeddedData.CosmeticsJson, 160,
        "slot", "index", "textureFile", "requiredAchievement", "requiredSteamStat", "requiredSteamStatValue",
        "requiresAscent", "requiredAscent", "customRequirement", "isBlank", "testLocked");

    private static List<JsonElement> Thresholds() => Parse(EmbeddedData.AchievementsJson, 27,
        "achievementType", "kind", "statType", "requiredValue");

    [Fact]
    public void Badges_HaveUniqueIdsTheirIconNamesAndOneSecretAndOneTestLockedBadge()
    {
        var badges = Badges();
        // The distinct count equals the total only when no two badges share a visualID.
        Assert.Equal(badges.Count, badges.Select(b => b.GetProperty("visualID").GetInt32()).Distinct().Count());
        foreach (var b in badges)
        {
            string type = Text(b, "achievementType");
            // For example, visualID 12 must give badge_12.png.
            Assert.Equal($"badge_{b.GetProperty("visualID").GetInt32()}.png", Text(b, "iconFile"));
            // secret must be true for the RuleZeroBadge entries and false for all others;
            // testLocked likewise follows PeakBadge.
            Assert.Equal(type == "RuleZeroBadge", b.GetProperty("secret").GetBoolean());
            Assert.Equal(type == "PeakBadge", b.GetProperty("testLocked").GetBoolean());
        }
    }

    [Fact]
    public void Cosmetics_NumberEachSlotFromZeroAndLockAsDocumented()
    {
        var next = new Dictionary<string, int>();
        foreach (var c in Cosmetics())
        {
            string slot = Text(c, "slot");
            int index = c.GetProperty("index").GetInt32();
            // The per-slot counter starts at 0 through GetValueOrDefault, so within each slot the
            // indexes must run 0, 1, 2 in file order, while different slots may interleave.
            Assert.Equal(next.GetValueOrDefault(slot), index);
            next[slot] = index + 1;
            Assert.Equal($"{slot}_{index}.png", Text(c, "textureFile"));
            // Only sashes 1 to 9 need an ascent, and that ascent equals the index, so sash 3
            // requires ascent 3.
            bool ascent = slot == "sashes" && index >= 1 && index <= 9;
            Assert.Equal(ascent, c.GetProperty("requiresAscent").GetBoolean());
            if (ascent)
                Assert.Equal(index, c.GetProperty("requiredAscent").GetInt32());
            Assert.Equal("NONE", Text(c, "requiredSteamStat"));
            Assert.Contains(Text(c, "customRequirement"), new[] { "None", "Crown", "Goat" });
        }
    }

    [Fact]
    public void Thresholds_UseTheirKindsAndGotBadgeFlagsAsDocumented()
    {
        var thresholds = Thresholds();
        // ToDictionary throws on a duplicate achievementType, which also fails this test.
        var descriptions = Badges().ToDictionary(b => Text(b, "achievementType"), b => Text(b, "description"));
        foreach (var t in thresholds)
        {
            string type = Text(t, "achievementType"), kind = Text(t, "kind");
            Assert.Contains(kind, new[] { "runbased", "steamstat" });
            // The first run of digits in the description is compared as text, so a description
            // saying "3 runs" needs requiredValue 3.
            if (kind != "steamstat")
            {
                // A run-based target is the count its badge description asks for.
                Assert.Equal(Regex.Match(descriptions[type], @"\d+").Value, Text(t, "requiredValue"));
                continue;
            }
            // CalciumIntakeBadge needs DamageBlockedByMilk at 100; any other type drops its final
            // five characters, so JesterBadge needs GotBadge_Jester at 1.
            var (stat, value) = type == "CalciumIntakeBadge"
                ? ("DamageBlockedByMilk", 100)
                : ("GotBadge_" + type.Substring(0, type.Length - "Badge".Length), 1);
            Assert.Equal(stat, Text(t, "statType"));
            Assert.Equal(value, t.GetProperty("requiredValue").GetInt32());
        }
        // Sorting the kinds means each of these two badges needs one runbased and one steamstat
        // entry, in either file order.
        foreach (var type in new[] { "JesterBadge", "ArcheryBadge" })
            Assert.Equal(new[] { "runbased", "steamstat" },
                thresholds.Where(t => Text(t, "achievementType") == type).Select(t => Text(t, "kind")).Order());
    }

    [Fact]
    public void Join_EveryCosmeticLockAndThresholdNamesABadge()
    {
        var types = Badges().Select(b => Text(b, "achievementType")).ToHashSet();
        // NONE marks a cosmetic with no achievement lock, so it is left out of the join.
        var named = Cosmetics().Select(c => Text(c, "requiredAchievement")).Where(a => a != "NONE")
            .Concat(Thresholds().Select(t => Text(t, "achievementType")));
        Assert.All(named, a => Assert.Contains(a, types));
    }
}
