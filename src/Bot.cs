using UnityEngine;

public class Bot : EntityBase {
  // Set by the bot's owner; null while it targets nothing.
  public GameObject TargetedObject;

  public GameObject GetCurrentTargetedObject() {
    return TargetedObject;
  }
}
