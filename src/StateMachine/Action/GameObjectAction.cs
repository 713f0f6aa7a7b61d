/*
 * A chain of state action base classes that each resolve something on entry. GameObjectAction
 * supplies the target object, WorldAgentAction looks up its WorldAgent and disables itself with a
 * warning when there is none, and CatAgentAction casts that agent to CatAgent. Each level calls
 * its base first and stops if the action has been disabled.
 */
namespace StateMachine.Action
{
    using System;
    using System.Reflection;

    using UnityEngine;

    /// <summary>
    /// An action that works on a GameObject, the owner of the state machine unless the parameter
    /// names another one.
    /// </summary>
    [System.Serializable]
    public class GameObjectAction : StateAction
    {
        [RequiredField(DefaultReference.Owner)]
        [Tooltip("The GameObject the action works on.")]
        public ObjectParameter gameObject;
    }

    [System.Serializable]
    [Info(url = "", category = "", description = "")]
    public class WorldAgentAction : GameObjectAction
    {
        protected CatHotel.WorldAgent worldAgent;

        public override void OnEnter()
        {
            base.OnEnter();
            if (!enabled) return;

            // The parameter's value is cast straight to GameObject, so it must hold a GameObject.
            worldAgent = ((GameObject)gameObject.Value).GetComponent<CatHotel.WorldAgent>();

            if (worldAgent == null)
            {
                enabled = false;
                Debug.LogWarning("Missing Component! " + this.GetType().ToString() + " requires the WorldAgent component on the GameObject. Action disabled! If you added the component in the same state, create a new state to run this action.");
                return;
            }
        }
    }
    [System.Serializable]
    [Info(url = "", category = "", description = "")]
    public class CatAgentAction : WorldAgentAction
    {
        protected CatHotel.CatAgent catAgent;

        public override void OnEnter()
        {
            base.OnEnter();
            if (!enabled) return;

            // A direct cast, so the WorldAgent found must be a CatAgent.
            catAgent = (CatHotel.CatAgent)worldAgent;
        }
    }
}
