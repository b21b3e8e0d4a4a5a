/*
 * Writes the distance from the AI body to the detectTarget object in working memory into
 * detectedTargetDistance, using 1000000 when no target is set, and always reports SUCCESS.
 */
using UnityEngine;
using RAIN.Action;
using RAIN.Core;

[RAINAction()]
public class SetDetectedTargetDistance : RAINAction
{
    public SetDetectedTargetDistance()
    {
        actionName = "SetDetectedTargetDistance";
    }

    public override void Start(AI ai)
    {
        base.Start(ai);
    }

    public override ActionResult Execute(AI ai)
    {
        var detectTarget = ai.WorkingMemory.GetItem<GameObject>("detectTarget");
        float dist = 1000000.0f; // 感知目标为空时，设置一个比较大的距离值
        if (detectTarget != null)
            dist = Vector3.Distance(ai.Body.transform.position, detectTarget.transform.position);

        // Overwritten on every tick, so losing the target replaces a stale short distance with the
        // large value.
        ai.WorkingMemory.SetItem("detectedTargetDistance", dist);

        return ActionResult.SUCCESS;
    }

    public override void Stop(AI ai)
    {
        base.Stop(ai);
    }
}
