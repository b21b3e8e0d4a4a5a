/// <summary>
/// The match that the menus set up for the level scenes.
/// </summary>
public static class CurrentMatchSettings {
  public static bool IsSingleMode;
}
