// Looks one badge up by its achievementType or visualID and prints what the three arrays
// say of it, joined through the badge's achievementType.
using System.Text.Json;
using PeakBadgeHandbook;

if (args.Length == 0)
{
    Console.Error.WriteLine("usage: example <achievementType or visualID>");
    return 1;
}

// The key is compared with the text of both fields, and Text uses ToString, so a numeric visualID
// such as 12 matches the argument "12".
string key = args[0];
using var badges = JsonDocument.Parse(EmbeddedData.BadgesJson);
using var cosmetics = JsonDocument.Parse(EmbeddedData.CosmeticsJson);
using var thresholds = JsonDocument.Parse(EmbeddedData.AchievementsJson);

// GetProperty throws KeyNotFoundException when an entry lacks the field, so every lookup below
// assumes every entry has it.
string Text(JsonElement e, string name) => e.GetProperty(name).ToString();

var badge = badges.RootElement.EnumerateArray()
    .FirstOrDefault(b => Text(b, "achievementType") == key || Text(b, "visualID") == key);
// FirstOrDefault on a JsonElement returns the default struct, whose ValueKind is Undefined, so
// this marks a missing match.
if (badge.ValueKind == JsonValueKind.Undefined)
{
    Console.Error.WriteLine($"no badge has the achievementType or visualID '{key}'");
    return 1;
}

string type = Text(badge, "achievementType");
Console.WriteLine($"{Text(badge, "displayName")} ({type}, visualID {Text(badge, "visualID")})");
Console.WriteLine(Text(badge, "description"));
Console.WriteLine($"Icon: {Text(badge, "iconFile")}");

Console.WriteLine("Unlocks:");
// Cosmetics are joined on requiredAchievement, so a badge that unlocks nothing prints only the
// "Unlocks:" heading.
foreach (var c in cosmetics.RootElement.EnumerateArray().Where(c => Text(c, "requiredAchievement") == type))
    Console.WriteLine($"  {Text(c, "slot")} {Text(c, "index")}: {Text(c, "textureFile")}");

// ToList lets the empty case be told apart before the heading is printed.
var entries = thresholds.RootElement.EnumerateArray().Where(t => Text(t, "achievementType") == type).ToList();
if (entries.Count == 0)
    Console.WriteLine("No threshold entries.");
else
{
    Console.WriteLine("Thresholds:");
    foreach (var t in entries)
        Console.WriteLine($"  {Text(t, "kind")}: {Text(t, "statType")}, requiredValue {Text(t, "requiredValue")}");
}
return 0;
