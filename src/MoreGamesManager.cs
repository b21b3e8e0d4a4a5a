/*
 * Shows a scrolling list of other apps fetched from a web server, each with a button that opens
 * its store page. Start picks the store URL prefix from the OS version and downloads a
 * comma-separated id list. A second coroutine then fetches one PNG per id, in sequence, into
 * idsAndPictures. OnGUI shows only the wait image until downloadCompleted is set after the last
 * picture. Update feeds single-finger drag deltas into scrollPos, which the scroll view reads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoreGamesManager : MonoBehaviour {
  /// <summary>
  /// Keyed by app id; a duplicate id in the list makes Add throw, and downloadCompleted is then
  /// never set.
  /// </summary>
  Dictionary<string, Texture2D> idsAndPictures;

  string baseUrl = "http://moregames.example/MoreGames/CNR2/";
  string itunesUrl = "itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewSoftware?id=";
  Vector2 scrollPos = Vector2.zero;

  public Texture2D getButton, pleaseWait, backButton, background;
  bool downloadCompleted = false;

  public Texture2D pleaseWaitGen, header;

  bool isPleaseWait = false;

  // Use this for initialization
  IEnumerator Start() {
    if (Helper.Scale != 1) {
      getButton = Helper.ScaleTexture(getButton);
      header = Helper.ScaleTexture(header);
      backButton = Helper.ScaleTexture(backButton);
    }

    // Strips device and OS words and spaces so that only the version remains. Example: "iPhone OS
    // 6.1.3" becomes "6.1.3", which starts with 6 and keeps the older URL.
    string osVersion = SystemInfo.operatingSystem;
    osVersion = osVersion.Replace("iPhone", string.Empty);
    osVersion = osVersion.Replace("iPad", string.Empty);
    osVersion = osVersion.Replace("iOS", string.Empty);
    osVersion = osVersion.Replace("OS", string.Empty);
    osVersion = osVersion.Replace(" ", string.Empty);
    // Only versions starting with 3 to 6 keep the older lookup URL; anything else, including 10
    // and later, gets the newer app path.
    if (osVersion.StartsWith("3") || osVersion.StartsWith("4") || osVersion.StartsWith("5") || osVersion.StartsWith("6")) {
      //old system
      itunesUrl = "itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewSoftware?id=";
    } else {
      itunesUrl = "itms-apps://itunes.apple.com/app/id";
    }

    idsAndPictures = new Dictionary<string, Texture2D>();
    WWW w = new WWW(baseUrl + "list.txt");
    yield return w;
    string list = w.text;
    Debug.Log(list);

    // Each comma-separated entry is used as an id exactly as written.
    StartCoroutine(DownloadAllTextures(list.Split(',')));
  }

  private IEnumerator DownloadAllTextures(string[] ids) {
    foreach (string id in ids) {
      WWW w = new WWW(baseUrl + id + ".png");
      yield return w;
      Texture2D texture = w.texture;
      // At Scale 2 each picture is doubled in both dimensions to match the scaled buttons.
      if (Helper.Scale == 2) {
        texture = Helper.ResizeTexture(texture, texture.width * Helper.Scale, texture.height * Helper.Scale);
      }
      idsAndPictures.Add(id, texture);
    }
    downloadCompleted = true;
  }

  // Update is called once per frame
  void Update() {
    // Only a moving single touch scrolls, and its vertical delta is added directly to the scroll
    // offset.
    if (Input.touchCount == 1) {
      if (Input.GetTouch(0).phase == TouchPhase.Moved) {
        scrollPos.y += Input.GetTouch(0).deltaPosition.y;
      }
    }
  }

  void OnGUI() {
    // isPleaseWait is set when leaving, so the wait image also covers the frames while the main
    // menu loads.
    if (isPleaseWait || !downloadCompleted) {
      GUI.DrawTexture(Helper.CreateRectWithoutScale(Screen.width * 0.5f, Screen.height * 0.5f, pleaseWaitGen), pleaseWaitGen);
      return;
    }

    GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), header);
    if (GUI.Button(Helper.CreateRectWithoutScale(backButton.width * 0.8f, backButton.height * 0.6f, backButton), backButton, "label")) {
      isPleaseWait = true;
      Application.LoadLevel("MainMenu");
    }

    // The list starts 100 pixels down, times Scale, below the back button.
    GUI.BeginGroup(new Rect(0, 100 * Helper.Scale, Screen.width, Screen.height));
    scrollPos = GUILayout.BeginScrollView(scrollPos, GUILayout.Width(Screen.width * 1.1f));
    float yDistance = 0;

    GUILayout.BeginArea(new Rect(0, 0, header.width, header.height), header);
    GUILayout.EndArea();

    float firstX = Screen.width - getButton.width;
    // The Get button normally sits flush with the right edge; 1136-wide screens use a fixed x of
    // 950.
    if (Screen.width == 1136) firstX = 950;
    foreach (KeyValuePair<string, Texture2D> pair in idsAndPictures) {
      // Reserves the picture's height in the layout so the scroll content grows with each entry,
      // while the entry itself is placed by hand at yDistance.
      GUILayout.Space(pair.Value.height);

      GUILayout.BeginArea(new Rect(0, yDistance, pair.Value.width * 1.2f, pair.Value.height * 1.2f), pair.Value);
        GUILayout.BeginArea(new Rect(firstX, pair.Value.height * 0.4f, getButton.width, getButton.height));
          if (GUILayout.Button(getButton, "label")) {
            Application.OpenURL(itunesUrl + pair.Key);
          }
        GUILayout.EndArea();

        // Entries step down by 0.9 of their picture height, so consecutive pictures overlap
        // slightly.
        yDistance += pair.Value.height * 0.9f;
      GUILayout.EndArea();
    }

    GUILayout.EndScrollView();
    GUI.EndGroup();
  }
}
