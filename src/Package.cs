/*
 * A rotating pickup synced through Photon. Deactivating it hides its mesh and disables its
 * collider, then ReCharge re-enables it after RechargeTime seconds. A single-use package is
 * destroyed instead. Local Activate and DeActivate calls send an RPC to the other players, whose
 * handlers apply the same change without sending it again.
 */
using UnityEngine;
using System.Collections;

public enum PackageType { Activate, Teleport }
public class Package : Photon.MonoBehaviour {
  public PackageType PackageType;
  public int RechargeTime;//recharge time in seconds, it has a unlimited stock
  public int Quantity;
  public float RotationSpeed;
  public bool IsActive;

  Renderer logoRenderer;

  //If an item is only once usable, the destruction function waits 10 seconds and destroys the package
  bool isOnlyOnceUsable = false;
  public bool IsOnlyOnceUsable {
    get { return isOnlyOnceUsable; }
    // Every set to true starts another ten-second SelfDestroy; setting false does not stop one
    // already running.
    set {
      isOnlyOnceUsable = value;
      if (isOnlyOnceUsable)
        StartCoroutine(SelfDestroy());
    }
  }

  // Use this for initialization
  void Start() {
    IsActive = true;
    logoRenderer = GetComponentInChildren<MeshRenderer>();
  }

  [RPC]
  public void ActivateRemote(PhotonMessageInfo info) {
    // The sender check ignores the player's own broadcast, so the change is not applied twice.
    if (info.sender.ID != PhotonNetwork.player.ID)
      Activate(false);
  }

  public void Activate(bool broadCast) {
    if (broadCast) {
      photonView.RPC("ActivateRemote", PhotonTargets.Others);
    }

    IsActive = true;
    logoRenderer.enabled = true;
    GetComponent<Collider>().enabled = true;
  }

  /// <summary>
  /// Broadcasts unless Photon is in offline mode, whereas the parameterless DeActivate decides by
  /// CurrentMatchSettings.IsSingleMode.
  /// </summary>
  public void Activate() {
    Activate(!PhotonNetwork.offlineMode);
  }

  [RPC]
  public void DeActivateRemote(PhotonMessageInfo info) {
    if (info.sender.ID != PhotonNetwork.player.ID)
      DeActivate(false);
  }

  public void DeActivate() {
    DeActivate(!CurrentMatchSettings.IsSingleMode);
  }

  public void DeActivate(bool broadCast) {
    if (broadCast) {
      photonView.RPC("DeActivateRemote", PhotonTargets.Others);
    }

    if (!IsOnlyOnceUsable) {
      IsActive = false;
      logoRenderer.enabled = false;
      GetComponent<Collider>().enabled = false;
      StartCoroutine(ReCharge());
    } else {
      if (CurrentMatchSettings.IsSingleMode)
        Destroy(gameObject);
      else {
        // Only the owning client destroys the networked object.
        if (photonView.isMine) PhotonNetwork.Destroy(gameObject);
      }
    }
  }

  IEnumerator SelfDestroy() {
    yield return new WaitForSeconds(10);

    if (CurrentMatchSettings.IsSingleMode)
      Destroy(gameObject);
    else {
      if (photonView.isMine) PhotonNetwork.Destroy(gameObject);
    }
  }

  IEnumerator ReCharge() {
    yield return new WaitForSeconds(RechargeTime);
    // The parameterless Activate broadcasts the re-activation when online.
    Activate();
  }

  void Update() {
    transform.Rotate(0, 0, RotationSpeed * Time.deltaTime);
  }

  void OnPhotonInstantiate(PhotonMessageInfo info) {
    object[] data = photonView.instantiationData;

    // Only a non-empty data array sets the single-use flag and turns the model 270 degrees about
    // x; data[0] must be a bool or the cast throws.
    if (data != null && data.Length > 0) {
      IsOnlyOnceUsable = (bool)data[0];
      transform.Rotate(270, 0, 0);
    }
  }

  void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {

  }
}
