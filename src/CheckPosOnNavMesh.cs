/*
 * RAIN behavior-tree action named CheckPosOnNavMesh; Start and Stop only call the base class, and
 * Execute returns SUCCESS on every tick.
 */
using UnityEngine;
using RAIN.Action;
using RAIN.Core;

[RAINAction()]
public class CheckPosOnNavMesh : RAINAction
{
    public CheckPosOnNavMesh()
    {
        actionName = "CheckPosOnNavMesh";
    }

    public override void Start(AI ai)
    {
        base.Start(ai);
    }

    public override ActionResult Execute(AI ai)
    {
        return ActionResult.SUCCESS;
    }

    public override void Stop(AI ai)
    {
        base.Stop(ai);
    }
}
