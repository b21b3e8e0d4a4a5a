/*
 * xUnit checks of the main menu, the more-games screen, packages and the AI actions, each driving
 * the scripts through Scenes and Host frames and reading back what was drawn, stored or loaded.
 * The Host, PlayerPrefs, Screen and the other engine statics are shared by every test, so parallel
 * runs are switched off and each test sets up the state it depends on first. The menu tests get
 * that reset from the MainMenuTests constructor, which xUnit runs before each test; the others
 * call Host.Reset themselves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RAIN.Action;
using RAIN.Core;
using UnityEngine;
using Xunit;
using static Scenes;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MainMenuTests {
  public MainMenuTests() {
    Screen.width = 480;
    Screen.height = 320;
    PlayerPrefs.DeleteAll();
    Social.localUser = new LocalUser { userName = "GC" };
    CurrentMatchSettings.IsSingleMode = false;
  }

  [Fact]
  public void LicenceAnswersOnlyAcceptAndEachStartSignsIn() {
    Open<MainMenuManager>("MainMenu");
    Assert.Equal("EULA,AccepBtn", Drawn());
    // A tap at (96, 280), a fifth of the width and 40 above the bottom; with Accept after it,
    // neither may load a level.
    Host.Frame(0.02f, new Vector2(96, 280));
    Host.Tap("AccepBtn");
    Assert.Null(Application.loadedLevelName);
    Assert.Equal("GC", PlayerPrefs.GetString("PlayerName", null));
    PlayerPrefs.SetString("PlayerName", "Chosen");
    // Signed out again with a name already stored: the next start must sign in without overwriting
    // Chosen.
    Social.localUser = new LocalUser { userName = "GC" };
    Open<MainMenuManager>("MainMenu");
    Assert.True(Social.localUser.authenticated);
    Assert.Equal("Chosen", PlayerPrefs.GetString("PlayerName", null));
    // The later taps reuse this menu, since loading a level only records its name.
    Host.Tap("singleButton");
    Assert.True(CurrentMatchSettings.IsSingleMode);
    Assert.Equal("LevelSelector", Application.loadedLevelName);
    Settings.FreeCoinsPreSelectedInShop = true;
    Host.Tap("profileButton");
    Assert.False(Settings.FreeCoinsPreSelectedInShop);
    Assert.Equal("SkinsGunsCoinsScene", Application.loadedLevelName);
    Host.Tap("settingsButton");
    Assert.Equal("Settings", Application.loadedLevelName);
  }

  [Fact]
  public void AdPopupComesOver50PointsAndNotOnceAccepted() {
    PlayerPrefs.SetInt("EULA", 1);
    var opened = new HashSet<string>();
    // Up to 200 opens, stopping once two different URLs were opened; the first 10 store 50 and the
    // rest 51.
    for (int i = 0; i < 200 && opened.Count < 2; i++) {
      PlayerPrefs.SetInt("tf", i < 10 ? 50 : 51);
      Open<MainMenuManager>("MainMenu");
      Host.Tap("singleButton");
      Host.Frame();
      if (Drawn().Contains("AdOkBtn")) {
        Assert.True(i >= 10);
        Host.Tap(i % 2 == 0 ? "AdNoBtn" : "AdOkBtn");
      }
      Assert.Equal("LevelSelector", Application.loadedLevelName);
      // Add is false for a URL seen before, so each ad may be opened only once.
      if (Application.openedURL != null) Assert.True(opened.Add(Application.openedURL));
    }
    // The second underscore-separated part of the opened URLs must be FIRST for one and SECOND for
    // the other.
    Assert.Equal(new[] { "FIRST", "SECOND" }, opened.Select(url => url.Split('_')[1]).OrderBy(ad => ad));
  }

  [Theory]
  [InlineData(960, 640, "EULA,AccepBtn_x2", 200)]
  [InlineData(1024, 768, "EULA_iPad,AccepBtn", 100)]
  [InlineData(2048, 1536, "EULA_iPad,AccepBtn_x2", 200)]
  public void ScreenSizeChoosesTextures(int width, int height, string licence, int buttonWidth) {
    Screen.width = width;
    Screen.height = height;
    MainMenuManager menu = Open<MainMenuManager>("MainMenu");
    Assert.Equal(licence, Drawn());
    Assert.Equal(buttonWidth, menu.singleButton.width);
    Assert.Equal(width == 960 ? "background" : "MainMenuBG_iPad", menu.background.name);
  }
}

public class MoreGamesTests {
  [Theory]
  [InlineData("iPhone OS 6.1", 960, "/viewSoftware?id=", 600)]
  [InlineData("iOS 7.0", 480, "/app/id", 300)]
  public void ShowsServedBannersAndOpensTheirStoreLinks(string os, int width, string storeLink, int bannerWidth) {
    MoreGamesServer.Start();
    SystemInfo.operatingSystem = os;
    Screen.width = width;
    Screen.height = width * 2 / 3;
    MoreGamesManager moreGames = Open<MoreGamesManager>("MoreGames");
    for (int i = 0; i < 20 && Drawn() == "pleaseWaitGen"; i++) Host.Frame();
    // The ids the server lists, comma separated, must be the banner keys in the same order.
    string[] ids = File.ReadAllText(AppContext.BaseDirectory + "stubs/moregames/MoreGames/CNR2/list.txt").Split(',');
    var banners = (Dictionary<string, Texture2D>)Field(moreGames, "idsAndPictures");
    Assert.Equal(ids, banners.Keys);
    // Banners come out 600 wide at 960 and 300 at 480.
    Assert.All(banners.Values, b => Assert.Equal(bannerWidth, b.width));
    Host.Tap("getButton", 1);
    Assert.EndsWith(storeLink + ids[1], Application.openedURL);
    // A two-finger frame and then a one-finger frame, each moving 30 along y; the scroll position
    // must end at 30 in all.
    foreach (int fingers in new[] { 2, 1 }) {
      Input.touches = Enumerable.Repeat(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(0, 30) }, fingers).ToArray();
      Host.Frame();
    }
    Input.touches = new Touch[0];
    Assert.Equal(30, ((Vector2)Field(moreGames, "scrollPos")).y);
    Host.Tap("backButton");
    Host.Frame();
    Assert.Equal("pleaseWaitGen", Drawn());
    Assert.Equal("MainMenu", Application.loadedLevelName);
  }
}

public class PackageTests {
  PhotonPlayer first = new PhotonPlayer(1), second = new PhotonPlayer(2);
  /// <summary>
  /// Expected State strings: IsActive, then whether the logo renderer and the collider are enabled.
  /// </summary>
  const string Off = "False, logo False, collider False", On = "True, logo True, collider True";

  [Fact]
  public void AloneItSpinsRechargesOrIsDestroyedOnceUsed() {
    Host.Reset();
    CurrentMatchSettings.IsSingleMode = PhotonNetwork.offlineMode = true;
    Package package = MakePackage(1, first, first), once = MakePackage(2, first, first), timed = MakePackage(3, first, first);
    Host.Frame(0.5f);
    Assert.Equal(45, package.transform.eulerAngles.z);
    package.DeActivate();
    // Off until 5 s have passed: still off at 4.75, on at 5.
    Step(4.75f);
    Assert.Equal(Off, State(package));
    Step(0.25f);
    Assert.Equal(On, State(package));
    once.IsOnlyOnceUsable = timed.IsOnlyOnceUsable = true;
    once.DeActivate();
    // The unused once-usable package lasts until 10 s: present at 9.75, destroyed after 0.25 more.
    Step(9.75f);
    Assert.Equal("destroyed" + On, State(once) + State(timed));
    Step(0.25f);
    Assert.Equal("destroyed", State(timed));
  }

  [Fact]
  public void BetweenPlayersCopiesFollowByRpcAndOnlyTheOwnerDestroys() {
    Host.Reset();
    CurrentMatchSettings.IsSingleMode = PhotonNetwork.offlineMode = false;
    // Two copies of view 7, both owned by the first player; theirs is held by the second.
    Package mine = MakePackage(7, first, first), theirs = MakePackage(7, first, second);
    Host.Frame();
    PhotonNetwork.player = second;
    theirs.DeActivate();
    Assert.Equal(Off, State(mine));
    Step(5);
    theirs.DeActivateRemote(new PhotonMessageInfo(second));
    Assert.Equal(On + On, State(mine) + State(theirs));
    InstantiateOnceUsable(mine, theirs);
    // OnPhotonInstantiate with [true] leaves theirs at 270 degrees about x.
    Assert.Equal(270, theirs.transform.eulerAngles.x);
    theirs.DeActivate(false);
    Assert.Equal(On, State(theirs));
    theirs.DeActivate();
    Assert.Equal("destroyed" + "destroyed", State(mine) + State(theirs));
  }
}

public class AiActionTests {
  [Fact]
  public void ActionsMeasureTargetsAndZombieHitsAtMostOnceASecond() {
    Host.Reset();
    GameObject player = new GameObject("Player"), child = new GameObject("Body"), body = new GameObject("Zombie");
    player.transform.position = new Vector3(3, 4, 0);
    child.transform.parent = player.transform;
    EntityBase entity = child.AddComponent<EntityBase>();
    AudioSource sound = body.AddComponent<AudioSource>();
    body.AddComponent<Zombie>();
    // The one body is zombie and bot at once, so one AI serves all three actions.
    Bot bot = body.AddComponent<Bot>();
    AI ai = new AI(body);
    foreach (GameObject target in new[] { null, player }) {
      ai.WorkingMemory.SetItem("detectTarget", target);
      bot.TargetedObject = target;
      foreach (RAINAction action in new RAINAction[] { new SetDetectedTargetDistance(), new SetTargetedObjectAndDistance(), new CheckPosOnNavMesh() }) {
        action.Start(ai);
        Assert.Equal(ActionResult.SUCCESS, action.Execute(ai));
      }
      Assert.Equal(target, ai.WorkingMemory.GetItem<GameObject>("targetedObject"));
      Assert.Equal(target == null ? new[] { 1000000f, -1 } : new[] { 5f, 5 },
        new[] { ai.WorkingMemory.GetItem<float>("detectedTargetDistance"), ai.WorkingMemory.GetItem<float>("targetedObjectDistance") });
    }
    ZombieAttack attack = new ZombieAttack();
    attack.Start(ai);
    var health = new List<float>();
    // Executes at Time.time 1, 1.25, 1.75, 2.25 and 2.5: hits land at 1.25 and 2.5, each taking 10
    // health and playing one sound.
    foreach (float wait in new[] { 1, 0.25f, 0.5f, 0.5f, 0.25f }) {
      Step(wait);
      attack.Execute(ai);
      health.Add(entity.Health);
    }
    Assert.Equal(new[] { 100f, 90, 90, 90, 80 }, health);
    Assert.Equal(2, sound.timesPlayed);
  }
}
