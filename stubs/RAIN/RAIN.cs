// Stand-in for the RAIN AI library: an AI with a body and a working memory, and the base class of
// the actions that its behaviour tree runs (Start, Execute, Stop).
using System;
using System.Collections.Generic;
using RAIN.Core;
using UnityEngine;

namespace RAIN.Core
{
    public class WorkingMemory
    {
        private Dictionary<string, object> items = new Dictionary<string, object>();

        public T GetItem<T>(string name)
        {
            object item;
            return items.TryGetValue(name, out item) ? (T)item : default(T);
        }

        public void SetItem<T>(string name, T value)
        {
            items[name] = value;
        }
    }

    public class AI
    {
        public WorkingMemory WorkingMemory = new WorkingMemory();
        public GameObject Body;

        public AI(GameObject body)
        {
            Body = body;
        }
    }
}

namespace RAIN.Action
{
    public enum ActionResult { SUCCESS }

    public class RAINActionAttribute : Attribute { }

    public class RAINAction
    {
        public string actionName;

        public virtual void Start(AI ai) { }

        public virtual ActionResult Execute(AI ai)
        {
            return ActionResult.SUCCESS;
        }

        public virtual void Stop(AI ai) { }
    }
}
