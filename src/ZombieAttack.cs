/*
 * Zombie melee action: once the one-second cooldown has passed, it finds an EntityBase on the
 * detectTarget object or its children, deals 10 damage with no source, and plays the zombie's
 * attack effect.
 */
using UnityEngine;
using RAIN.Action;
using RAIN.Core;

[RAINAction()]
public class ZombieAttack : RAINAction
{
    /// <summary>
    /// Starts at 0, so the first hit can land only after more than one second of game time.
    /// </summary>
    private float lastAttackTime = 0.0f;
    private Zombie zombie;

    public ZombieAttack()
    {
        actionName = "ZombieAttack";
    }

    public override void Start(AI ai)
    {
        base.Start(ai);

        zombie = ai.Body.GetComponent<Zombie>();
    }

    public override ActionResult Execute(AI ai)
    {
        // For example, a hit at Time.time 3.0 allows the next only once Time.time passes 4.0.
        if ( Time.time - lastAttackTime > 1.0f )
        {
            GameObject target = ai.WorkingMemory.GetItem<GameObject>("detectTarget");
            if (target != null)
            {
                // Set whenever a target exists, even if no EntityBase is found.
                lastAttackTime = Time.time;
                EntityBase ebase = target.GetComponent<EntityBase>();
                if (ebase == null)
                {
                    ebase = target.GetComponentInChildren<EntityBase>();
                }

                if (ebase != null)
                {
                    // attack the target and damage it
                    ebase.AddDamage(null, 10);
                    zombie.PlayAttackEffect();
                }
            }
        }

        return ActionResult.SUCCESS;
    }

    public override void Stop(AI ai)
    {
        base.Stop(ai);
    }
}
