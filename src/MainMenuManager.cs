/*
 * Runs the main menu screen. Start scales the button textures when Helper.Scale is not 1, swaps in
 * a larger background on 1024-wide screens, and decides whether the end-user agreement must come
 * first. Each frame, OnGUI draws exactly one layer, in this priority: the agreement, then an ad
 * popup, then the menu buttons. The displayEULA and displayAd fields carry that choice between
 * frames. Social.localUser authentication starts only once the agreement has been accepted, either
 * in Start or right after the accept button is pressed.
 */
using UnityEngine;


public class MainMenuManager : MonoBehaviour {
  public Texture2D background, multiButton, singleButton, profileButton, moreGamesButton, settingsButton;
  public Texture2D singleModesBG, multiModesBg, freeForAllBar, teamDmBar, captureBar, goButton, backButton, infoBtn;

  private bool displayEULA = false, displayTipTable = false;

  /// <summary>
  /// Loaded in OnGUI the first time the agreement is drawn, so they stay null when the agreement
  /// was accepted in an earlier session.
  /// </summary>
  private Texture2D eulaBG, eulaBtn, infoTable, closeBtn;

  /// <summary>
  /// copsAdPopup and adAppId are set together when the single-player button picks an ad; adOk and
  /// adNo load the first time the popup is drawn.
  /// </summary>
  private Texture2D copsAdPopup, adOk, adNo;
  private string adAppId;
  private bool displayAd = false;

  // Use this for initialization
  void Start() {
    Settings.Init();

    // The textures are replaced by scaled copies once here, so OnGUI can size its rects straight
    // from their width and height.
    if (Helper.Scale != 1) {
      singleButton = Helper.ScaleTexture(singleButton);
      multiButton = Helper.ScaleTexture(multiButton);
      profileButton = Helper.ScaleTexture(profileButton);
      moreGamesButton = Helper.ScaleTexture(moreGamesButton);
      settingsButton = Helper.ScaleTexture(settingsButton);
      goButton = Helper.ScaleTexture(goButton);
      backButton = Helper.ScaleTexture(backButton);
      infoBtn = Helper.ScaleTexture(infoBtn);
    }

    // Example: with Scale 2, only a 2048-pixel-wide screen matches and gets the iPad background.
    if (Screen.width == 1024 * Helper.Scale) {
      background = Resources.Load("MainMenuBG_iPad") as Texture2D;
    }

    // Any stored value other than 1, including the default 0 when the key is missing, shows the
    // agreement.
    displayEULA = PlayerPrefs.GetInt("EULA", 0) != 1;
    if (!displayEULA && !Social.localUser.authenticated) {
      Social.localUser.Authenticate(GameCenterAuthenticationCallback);
    }
  }

  void GameCenterAuthenticationCallback(bool success) {
    Debug.Log(string.Format("GC auth succeeded: {0}", success));
    Debug.Log(Social.localUser.userName);

    // The profile name is overwritten only while it still holds the default "Player", so a name
    // the user chose is kept; the success flag is logged but not checked.
    if (Settings.PlayerName == "Player") {
      Settings.PlayerName = Social.localUser.userName;
      Settings.SavePlayerProfile();
    }
  }

  // Update is called once per frame
  void Update() {

  }

  void OnGUI() {
    if (displayEULA) {
      // eulaBG alone guards both loads because the two textures are always loaded together.
      if (eulaBG == null) {
        if (Screen.width == 1024 * Helper.Scale)
          eulaBG = Resources.Load("EULA_iPad") as Texture2D;
        else
          eulaBG = Resources.Load("EULA") as Texture2D;

        if (Helper.Scale == 2)
          eulaBtn = Resources.Load("AccepBtn_x2") as Texture2D;
        else
          eulaBtn = Resources.Load("AccepBtn") as Texture2D;
      }

      GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), eulaBG);
      // The "label" style draws the texture as a borderless clickable image, placed at half the
      // screen width and 0.8 button heights above the bottom edge.
      if (GUI.Button(Helper.CreateRectWithoutScale(Screen.width * 0.5f, Screen.height - eulaBtn.height * 0.8f, eulaBtn), eulaBtn, "label")) {
        displayEULA = false;
        PlayerPrefs.SetInt("EULA", 1);
        // Saving at once makes the acceptance persist even if the app quits before Unity's normal
        // save.
        PlayerPrefs.Save();

        if (!Social.localUser.authenticated) {
          Social.localUser.Authenticate(GameCenterAuthenticationCallback);
        }
      }
    } else {
      GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), background);

      if (displayAd) {
        Rect r = Helper.CreateRect(Screen.width * 0.5f, Screen.height * 0.5f, copsAdPopup);
        GUI.DrawTexture(r, copsAdPopup);

        // The buttons pick their double-size files when Scale is 2, like the agreement button.
        if (adOk == null) {
          adOk = Resources.Load(Helper.Scale == 2 ? "AdOkBtn_x2" : "AdOkBtn") as Texture2D;
          adNo = Resources.Load(Helper.Scale == 2 ? "AdNoBtn_x2" : "AdNoBtn") as Texture2D;
        }

        if (GUI.Button(Helper.CreateRectWithoutScale(r.xMin + adOk.width * 1.5f, r.yMax - adOk.height * 1.1f, adOk), adOk, "label")) {
          GetComponent<AudioSource>().Play();
          displayAd = false;

          // Only OK records the ad as seen, so an ad that was declined with No can be offered
          // again on a later single-player press.
          if (adAppId == "YOUR_FIRST_AD_APP_ID") {
            PlayerPrefs.SetInt("c1ad", 1);
            PlayerPrefs.Save();
          } else {
            PlayerPrefs.SetInt("c2ad", 1);
            PlayerPrefs.Save();
          }

          // The store URL is the Helper prefix with the app id appended; the scene still switches
          // to LevelSelector afterwards.
          Application.OpenURL(Helper.GetItunesUrl() + adAppId);
          CurrentMatchSettings.IsSingleMode = true;
          Application.LoadLevel("LevelSelector");
        }
        if (GUI.Button(Helper.CreateRectWithoutScale(r.xMax - adNo.width * 1.5f, r.yMax - adOk.height * 1.1f, adNo), adNo, "label")) {
          GetComponent<AudioSource>().Play();
          displayAd = false;
          CurrentMatchSettings.IsSingleMode = true;
          Application.LoadLevel("LevelSelector");
        }
      } else {
        if (GUI.Button(Helper.CreateRectWithoutScale(Screen.width * 0.2f, Screen.height - profileButton.height * 2.3f, singleButton), singleButton, "label")) {
          GetComponent<AudioSource>().Play();

          // The ad is considered only once this stored total exceeds 50; at exactly 50 the level
          // selector loads directly.
          int totalRankings = PlayerPrefs.GetInt("tf", 0);

          //after more than 50 points, by chance show an ad that was not shown yet
          if (totalRankings > 50) {
            bool ad1Shown = PlayerPrefs.GetInt("c1ad", 0) == 1;
            bool ad2Shown = PlayerPrefs.GetInt("c2ad", 0) == 1;

            // Each unseen ad gets a one-in-two roll, in order. Example: with both unseen, the
            // first ad is offered half the time, the second a quarter of the time, and a quarter
            // of the time neither is offered.
            if (!ad1Shown && Random.Range(0, 2) == 0) {
              displayAd = true;
              adAppId = "YOUR_FIRST_AD_APP_ID";
              copsAdPopup = Resources.Load("Cops1Ad") as Texture2D;
            } else if (!ad2Shown && Random.Range(0, 2) == 0) {
              displayAd = true;
              adAppId = "YOUR_SECOND_AD_APP_ID";
              copsAdPopup = Resources.Load("Cops2Ad") as Texture2D;
            }
          }

          // When an ad was chosen, the scene change waits for one of the popup buttons instead.
          if (!displayAd) {
            CurrentMatchSettings.IsSingleMode = true;
            Application.LoadLevel("LevelSelector");
          }
        }

        if (GUI.Button(Helper.CreateRectWithoutScale(Screen.width * 0.2f, Screen.height - profileButton.height, profileButton), profileButton, "label")) {
          GetComponent<AudioSource>().Play();
          // The shop opens without free coins preselected from this entry point.
          Settings.FreeCoinsPreSelectedInShop = false;
          Application.LoadLevel("SkinsGunsCoinsScene");
        }
        if (GUI.Button(Helper.CreateRectWithoutScale(Screen.width - settingsButton.width * 0.7f, Screen.height - settingsButton.height * 0.7f, settingsButton), settingsButton, "label")) {
          GetComponent<AudioSource>().Play();
          Application.LoadLevel("Settings");
        }
      }
    }
  }
}
