using UnityEngine;

/// <summary>
/// The player's stored profile, and the settings that one scene hands on to the next.
/// </summary>
public static class Settings {
  public static string PlayerName;
  public static bool FreeCoinsPreSelectedInShop;

  public static void Init() {
    PlayerName = PlayerPrefs.GetString("PlayerName", "Player");
  }

  public static void SavePlayerProfile() {
    PlayerPrefs.SetString("PlayerName", PlayerName);
    PlayerPrefs.Save();
  }
}
