using UnityEngine;

public static class Helper {
  // 2 on double-density screens; the 1024 wide iPad is single density.
  public static int Scale {
    get { return Screen.width >= 960 && Screen.width != 1024 ? 2 : 1; }
  }

  // A rect centred on (x, y) with the texture's size times Scale.
  public static Rect CreateRect(float x, float y, Texture2D tex) {
    return Centred(x, y, tex.width * Scale, tex.height * Scale);
  }

  public static Rect CreateRectWithoutScale(float x, float y, Texture2D tex) {
    return Centred(x, y, tex.width, tex.height);
  }

  static Rect Centred(float x, float y, float width, float height) {
    return new Rect(x - width * 0.5f, y - height * 0.5f, width, height);
  }

  public static Texture2D ScaleTexture(Texture2D tex) {
    return ResizeTexture(tex, tex.width * Scale, tex.height * Scale);
  }

  // Nearest-neighbour resampling of tex's pixels.
  public static Texture2D ResizeTexture(Texture2D tex, int width, int height) {
    Color[] source = tex.GetPixels(), pixels = new Color[width * height];
    for (int y = 0; y < height; y++)
      for (int x = 0; x < width; x++)
        pixels[y * width + x] = source[y * tex.height / height * tex.width + x * tex.width / width];

    Texture2D result = new Texture2D(width, height);
    result.name = tex.name;
    result.SetPixels(pixels);
    result.Apply();
    return result;
  }

  // The store link prefix, chosen as MoreGamesManager chooses it.
  public static string GetItunesUrl() {
    string osVersion = SystemInfo.operatingSystem.Replace("iPhone", "").Replace("iPad", "").Replace("iOS", "").Replace("OS", "").TrimStart();
    if (osVersion.Length > 0 && "3456".IndexOf(osVersion[0]) >= 0)
      return "itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewSoftware?id=";
    return "itms-apps://itunes.apple.com/app/id";
  }
}
