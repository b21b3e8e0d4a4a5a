// Stand-in for Photon networking: a loopback room in one process. Each player's copy of a networked
// object has a PhotonView with the same viewID; RPCs and Destroy reach the other copies directly.
using System.Linq;
using UnityEngine;

public enum PhotonTargets { Others }

public class PhotonPlayer {
  public int ID;
  public PhotonPlayer(int id) { ID = id; }
}

public class PhotonMessageInfo {
  public PhotonPlayer sender;
  public PhotonMessageInfo(PhotonPlayer sender) { this.sender = sender; }
}

public class PhotonStream { }

public class PhotonView : Component {
  public int viewID;
  // client: the player whose game holds this copy.
  public PhotonPlayer owner, client;
  public object[] instantiationData;
  public bool isMine { get { return owner == client; } }

  // Runs on every other copy, as that copy's player.
  public void RPC(string methodName, PhotonTargets target) {
    PhotonPlayer local = PhotonNetwork.player;
    foreach (PhotonView copy in PhotonNetwork.Copies(viewID).Where(v => v != this)) {
      PhotonNetwork.player = copy.client;
      copy.gameObject.SendMessage(methodName, new PhotonMessageInfo(client));
    }
    PhotonNetwork.player = local;
  }
}

public static class PhotonNetwork {
  public static PhotonPlayer player;
  public static bool offlineMode;

  internal static PhotonView[] Copies(int viewID) {
    return Object.FindObjectsOfType<PhotonView>().Where(v => v.viewID == viewID).ToArray();
  }

  public static void Destroy(GameObject go) {
    foreach (PhotonView copy in Copies(go.GetComponent<PhotonView>().viewID)) Object.Destroy(copy.gameObject);
  }
}

namespace Photon {
  public class MonoBehaviour : UnityEngine.MonoBehaviour {
    public PhotonView photonView { get { return GetComponent<PhotonView>(); } }
  }
}
