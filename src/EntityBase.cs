using UnityEngine;

/// <summary>
/// Anything in a level that has health and can be damaged.
/// </summary>
public class EntityBase : MonoBehaviour {
  public float Health = 100;

  public void AddDamage(GameObject attacker, float damage) {
    Health -= damage;
  }
}
