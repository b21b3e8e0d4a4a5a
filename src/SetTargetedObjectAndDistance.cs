/*
 * Each tick, copies the Bot component's current targeted object and its distance from the bot into
 * working memory as targetedObject and targetedObjectDistance, then returns SUCCESS.
 */
using UnityEngine;
using RAIN.Action;
using RAIN.Core;

[RAINAction()]
public class SetTargetedObjectAndDistance : RAINAction
{
    private Bot bot = null;

    public SetTargetedObjectAndDistance()
    {
        actionName = "SetTargetedObjectAndDistance";
    }

    public override void Start(AI ai)
    {
        base.Start(ai);

        // Looked up once here and used by Execute, so Start must run first and the body must carry
        // a Bot.
        bot = ai.Body.GetComponent<Bot>();
    }

    public override ActionResult Execute(AI ai)
    {
        var obj = bot.GetCurrentTargetedObject();
        // -1 marks "no target", unlike the large value used for detectedTargetDistance.
        float dist = -1.0f;
        if (obj != null)
            dist = Vector3.Distance(obj.transform.position, bot.transform.position);

        ai.WorkingMemory.SetItem("targetedObject", obj);
        ai.WorkingMemory.SetItem("targetedObjectDistance", dist);

        return ActionResult.SUCCESS;
    }

    public override void Stop(AI ai)
    {
        base.Stop(ai);
    }
}
