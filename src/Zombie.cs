using UnityEngine;

public class Zombie : EntityBase {
  // The attack sound is the zombie's AudioSource.
  public void PlayAttackEffect() {
    GetComponent<AudioSource>().Play();
  }
}
