// The host's part for the start and the tests: the scenes' objects, blank textures, frame steps.
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scenes {
  /// <summary>
  /// Every Open starts over: Reset drops all objects, so the previous scene's scripts stop running.
  /// Each public Texture2D field gets a blank 100x40 texture named after the field, so Drawn lists
  /// field names; one frame then runs Start, Update and OnGUI.
  /// </summary>
  public static T Open<T>(string name) where T : MonoBehaviour, new() {
    Host.Reset();
    GameObject scene = new GameObject(name);
    scene.AddComponent<AudioSource>();
    T script = scene.AddComponent<T>();
    foreach (FieldInfo f in typeof(T).GetFields().Where(f => f.FieldType == typeof(Texture2D)))
      f.SetValue(script, new Texture2D(100, 40) { name = f.Name });
    Host.Frame();
    return script;
  }

  public static Package MakePackage(int viewID, PhotonPlayer owner, PhotonPlayer client) {
    GameObject go = new GameObject("Package"), logo = new GameObject("Logo");
    logo.AddComponent<MeshRenderer>();
    logo.transform.parent = go.transform;
    go.AddComponent<Collider>();
    PhotonView view = go.AddComponent<PhotonView>();
    view.viewID = viewID;
    view.owner = owner;
    view.client = client;
    Package package = go.AddComponent<Package>();
    package.RechargeTime = 5;
    package.RotationSpeed = 90;
    return package;
  }

  // What Photon does on each client once a package is instantiated with data [true].
  public static void InstantiateOnceUsable(params Package[] copies) {
    foreach (Package copy in copies) {
      // The data is set before the message so OnPhotonInstantiate can read it.
      copy.photonView.instantiationData = new object[] { true };
      copy.gameObject.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(copy.photonView.owner));
    }
  }

  public static string State(Package p) {
    // p == null goes through Object's operator, so a destroyed package reads "destroyed" even
    // though the reference is kept.
    return p == null ? "destroyed" : p.IsActive + ", logo " + p.GetComponentInChildren<MeshRenderer>().enabled + ", collider " + p.GetComponent<Collider>().enabled;
  }

  public static string Drawn() {
    return string.Join(",", Host.drawn.Select(d => d.Key.name));
  }

  public static object Field(object script, string name) {
    return script.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(script);
  }

  public static void Step(float seconds) {
    // Whole 0.25 s frames, rounded up: Step(5) runs 20 frames and Step(0.3) runs 2.
    for (float t = 0; t < seconds; t += 0.25f) Host.Frame(0.25f);
  }
}
