// The start: plays each scene as the engine would and prints what came back.
using System;
using System.Collections.Generic;
using System.Linq;
using RAIN.Action;
using RAIN.Core;
using UnityEngine;
using static Scenes;

// The name that sign-in reports; the printed name shows whether the menu took it or kept a stored
// one.
Social.localUser.userName = "GameCenterName";
foreach (int width in new[] { 480, 960, 2048 }) {
  Screen.width = width;
  // 2048 gets 1536 (4:3); the other widths get two thirds of the width, so 480 gives 320 and 960
  // gives 640.
  Screen.height = width == 2048 ? 1536 : width * 2 / 3;
  // Each width starts with no stored preferences and signed out, so the EULA answer stored at one
  // width does not carry over to the next.
  PlayerPrefs.DeleteAll();
  Social.localUser.authenticated = false;
  // Open clears the host's objects and runs one frame, so Drawn lists what the menu's first OnGUI
  // placed.
  MainMenuManager menu = Open<MainMenuManager>("MainMenu");
  string licence = Drawn();
  // A 0.02 s frame with a tap at a fifth of the width and 10 pixels above the bottom edge, (96,
  // 310) at 480 wide; the print reports whatever level that tap loaded.
  Host.Frame(0.02f, new Vector2(width * 0.2f, Screen.height - 10));
  // Scale is 2 at 960 and 2048 wide and 1 at 480, so the name must match the texture actually
  // drawn; Tap throws if the last frame drew nothing of that name.
  Host.Tap(Helper.Scale == 2 ? "AccepBtn_x2" : "AccepBtn");
  // One more frame so that Drawn shows the menu after Accept rather than the frame of the tap.
  Host.Frame();
  Console.WriteLine("\n== Main menu {0}x{1}: draws {2}; a tap on Profile loads {3}; Accept: EULA {4}, signed in {5}, name {6}, draws {7}, singleButton {8} wide",
    width, Screen.height, licence, Application.loadedLevelName ?? "nothing", PlayerPrefs.GetInt("EULA", 0), Social.localUser.authenticated,
    Settings.PlayerName, Drawn(), menu.singleButton.width);
}
// Back to the smallest screen; PlayerPrefs keep what the last width stored, and a chosen name is
// added before sign-in.
Screen.width = 480;
Screen.height = 320;
PlayerPrefs.SetString("PlayerName", "Chosen");
Social.localUser.authenticated = false;
Open<MainMenuManager>("MainMenu");
Host.Tap("singleButton");
Console.WriteLine("later start: signed in {0}, name {1}; Single (tf 0): single mode {2}, level {3}",
  Social.localUser.authenticated, Settings.PlayerName, CurrentMatchSettings.IsSingleMode, Application.loadedLevelName);
// The tests see the ad popup only above 50, and not on every tap, so 60 makes it possible but each
// answer below still retries.
PlayerPrefs.SetInt("tf", 60);
foreach (string answer in new[] { "AdNoBtn", "AdOkBtn", "AdOkBtn", "none" }) {
  // Counts the opens that showed no popup; if the third open shows it, taps is 2.
  int taps = 0;
  // Each try reopens the menu because Open resets the host, clearing the level and URL that the
  // previous tap recorded.
  do {
    Open<MainMenuManager>("MainMenu");
    Host.Tap("singleButton");
    Host.Frame();
  } while (!Drawn().Contains("AdOkBtn") && ++taps < 20);
  if (taps < 20) Host.Tap(answer);
  Console.WriteLine("Single (tf 60): {0} taps with no ad, then {1}: level {2}, opened {3}, c1ad {4}, c2ad {5}", taps, taps < 20 ? answer : "none",
    Application.loadedLevelName, Application.openedURL ?? "nothing", PlayerPrefs.GetInt("c1ad", 0), PlayerPrefs.GetInt("c2ad", 0));
}
// The profile and settings taps both reuse this menu: LoadLevel only records the level name, so
// the menu keeps drawing and each Tap finds its button in the previous frame.
Open<MainMenuManager>("MainMenu");
Settings.FreeCoinsPreSelectedInShop = true;
Host.Tap("profileButton");
Console.Write("Profile: free coins preselected {0}, level {1}; ", Settings.FreeCoinsPreSelectedInShop, Application.loadedLevelName);
Host.Tap("settingsButton");
Console.WriteLine("Settings: level {0}", Application.loadedLevelName);

// Starts the local server once; it points HttpClient's default proxy at itself, so the screen's
// downloads read files from the stubs/moregames folder.
MoreGamesServer.Start();
foreach (int width in new[] { 480, 960 }) {
  // The store link follows this string: iPhone, iPad, iOS and OS are stripped, so "iPhone OS 6.1"
  // leaves "6.1", whose first digit lies in 3 to 6 and gives the viewSoftware link, while 7.0
  // gives the app/id link.
  SystemInfo.operatingSystem = width == 480 ? "iPhone OS 6.1" : "iPhone OS 7.0";
  Screen.width = width;
  Screen.height = width * 2 / 3;
  MoreGamesManager moreGames = Open<MoreGamesManager>("MoreGames");
  Console.WriteLine("\n== More games, {0}, {1} wide: draws {2}", SystemInfo.operatingSystem, width, Drawn());
  while (Drawn() == "pleaseWaitGen") Host.Frame();
  var banners = (Dictionary<string, Texture2D>)Field(moreGames, "idsAndPictures");
  // Taps the second Get button drawn, so at least two banners must have loaded.
  Host.Tap("getButton", 1);
  // One frame with one finger moving 30 along y; the touch array is static and is cleared after
  // it, or every later frame would see the drag again.
  Input.touches = new[] { new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(0, 30) } };
  Host.Frame();
  Input.touches = new Touch[0];
  Host.Tap("backButton");
  Host.Frame();
  Console.WriteLine("banners {0}; second Get opened {1}; a drag scrolled to {2}; Back: draws {3}, level {4}",
    string.Join(", ", banners.Select(b => b.Key + " " + b.Value.width + "x" + b.Value.height)), Application.openedURL,
    ((Vector2)Field(moreGames, "scrollPos")).y, Drawn(), Application.loadedLevelName);
}

Host.Reset();
CurrentMatchSettings.IsSingleMode = PhotonNetwork.offlineMode = true;
PhotonPlayer first = new PhotonPlayer(1), second = new PhotonPlayer(2);
// Three packages, each owned and held by the first player under its own view id, so no RPC from
// one reaches another; each recharges in 5 s and turns at 90 degrees a second.
Package single = MakePackage(1, first, first), once = MakePackage(2, first, first), timed = MakePackage(3, first, first);
// One half-second frame runs Start and Update; the tests expect 45 degrees about z, 90 times 0.5.
Host.Frame(0.5f);
single.DeActivate();
Console.WriteLine("\n== Package alone: turned {0} degrees in 0.5 s; DeActivate: {1}", single.transform.eulerAngles.z, State(single));
// Step(5) runs twenty 0.25 s frames; the tests see the package still off at 4.75 s and back on at
// 5 s.
Step(5);
once.IsOnlyOnceUsable = timed.IsOnlyOnceUsable = true;
once.DeActivate();
// Only once has been used; the tests expect the unused timed package still on at 9.75 s and
// destroyed at 10 s.
Step(9.75f);
Console.Write("5 s later: {0}; once-usable: used {1}, unused 9.75 s later {2}, ", State(single), State(once), State(timed));
Step(0.25f);
Console.WriteLine("10 s later {0}", State(timed));

Host.Reset();
CurrentMatchSettings.IsSingleMode = PhotonNetwork.offlineMode = false;
// Both copies share view id 7 and owner first; mine is held by the first player, theirs by the
// second.
Package mine = MakePackage(7, first, first), theirs = MakePackage(7, first, second);
Host.Frame();
PhotonNetwork.player = second;
// The tests expect the first player's copy to switch off too.
theirs.DeActivate();
Console.WriteLine("\n== Package, two players: DeActivate on the second's copy: {0}; the first's copy: {1}", State(theirs), State(mine));
Step(5);
theirs.DeActivateRemote(new PhotonMessageInfo(second));
Console.WriteLine("5 s later, and a call of its own: {0}; {1}", State(theirs), State(mine));
// The tests expect theirs tilted to 270 degrees about x afterwards.
InstantiateOnceUsable(mine, theirs);
theirs.DeActivate(false);
Console.WriteLine("OnPhotonInstantiate [true]: once-usable {0}, tilted {1} degrees about x; used on the second's copy alone: {2}; {3}",
  theirs.IsOnlyOnceUsable, theirs.transform.eulerAngles.x, State(theirs), State(mine));
mine.DeActivate();
Console.WriteLine("used on the owner's copy: {0}; {1}", State(theirs), State(mine));

Host.Reset();
GameObject player = new GameObject("Player"), child = new GameObject("PlayerBody"), zombieBody = new GameObject("Zombie"), botBody = new GameObject("Bot");
// The bodies stay at the origin; the tests measure 5 to a player at (3, 4, 0), its distance from
// the origin.
player.transform.position = new Vector3(3, 0, 0);
child.transform.parent = player.transform;
EntityBase health = child.AddComponent<EntityBase>();
AudioSource sound = zombieBody.AddComponent<AudioSource>();
zombieBody.AddComponent<Zombie>();
Bot bot = botBody.AddComponent<Bot>();
AI zombie = new AI(zombieBody), botAI = new AI(botBody);
Console.Write("\n== AI actions: ");
foreach (GameObject target in new[] { null, player }) {
  zombie.WorkingMemory.SetItem("detectTarget", target);
  bot.TargetedObject = target;
  foreach (RAINAction action in new RAINAction[] { new SetDetectedTargetDistance(), new SetTargetedObjectAndDistance(), new CheckPosOnNavMesh() }) {
    // The bot's action reads TargetedObject from the Bot component, which only botBody carries, so
    // it runs on that AI.
    AI ai = action is SetTargetedObjectAndDistance ? botAI : zombie;
    action.Start(ai);
    Console.Write("{0} {1}; ", action.actionName, action.Execute(ai));
    action.Stop(ai);
  }
  // A key never written comes back from the working memory as 0 or null.
  Console.WriteLine("detectedTargetDistance {0}, targetedObject {1}, targetedObjectDistance {2}", zombie.WorkingMemory.GetItem<float>("detectedTargetDistance"),
    botAI.WorkingMemory.GetItem<GameObject>("targetedObject")?.name ?? "null", botAI.WorkingMemory.GetItem<float>("targetedObjectDistance"));
}
ZombieAttack attack = new ZombieAttack();
attack.Start(zombie);
foreach (float wait in new[] { 0.5f, 0.75f, 0.5f, 0.75f }) {
  Step(wait);
  attack.Execute(zombie);
  Console.WriteLine("ZombieAttack at {0} s: player health {1}, attack sounds {2}", Time.time, health.Health, sound.timesPlayed);
}
