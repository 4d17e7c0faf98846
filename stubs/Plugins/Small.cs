// Stand-ins for the small plug-ins: MiniJSON (hands on to System.Text.Json), Lumos (a log line),
// PlayerPrefsX (booleans on PlayerPrefs ints), and the GameCenter types that only empty callbacks name.
using UnityEngine;

public static class MiniJSON
{
    public static string jsonEncode(object json) => System.Text.Json.JsonSerializer.Serialize(json);
}

public static class Lumos
{
    public static void Event(string name) => Engine.Write("Lumos.Event " + name);
}

public static class PlayerPrefsX
{
    public static bool GetBool(string name, bool defaultValue) => PlayerPrefs.GetInt(name, defaultValue ? 1 : 0) == 1;
    public static void SetBool(string name, bool value) => PlayerPrefs.SetInt(name, value ? 1 : 0);
}

public class GameCenterPlayer { }
public class GameCenterLeaderboard { }
public class GameCenterScore { }
public class GameCenterAchievement { }
public class GameCenterAchievementMetadata { }
public class GameCenterChallenge { }
