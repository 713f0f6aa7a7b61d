/*
 * State machine actions that work on the CatAgent resolved by the CatAgentAction base in OnEnter.
 * Each returns early if the base has disabled it, for instance when the target object has no
 * WorldAgent. Most do their work once and call Finish in OnEnter. CatAgentGetAction instead keeps
 * copying the cat's current action into its parameter on every update when everyFrame is set.
 */
using UnityEngine;
using System;
using StateMachine.Action;
using CatHotel;
namespace StateMachine.Action{
[System.Serializable]
[Info(category = "CatAgent")]
public class CatAgentEnableAction : CatAgentAction
{
    [RequiredField]
    [Tooltip("The action to perform")]
    public CatActionTypeParameter action;
    [Tooltip("Enable action")]
    public BoolParameter enable;
    
	public override void OnEnter()
	{
        base.OnEnter();
        // The base can set enabled to false, so this check must come after base.OnEnter.
        if (!enabled) return;

        if (catAgent)
            catAgent.EnableAction(action.Value, enable.Value);
        Finish();
	}
}

[System.Serializable]
[Info(category = "CatAgent")]
public class CatAgentEnterCatBox : CatAgentAction
{
    public override void OnEnter()
    {
        base.OnEnter();
        if (!enabled) return;

        if (catAgent)
            catAgent.EnterCatBox(false);
        Finish();
    }
}



[System.Serializable]
[Info(category = "CatAgent")]
public class CatAgentGetAction : CatAgentAction
{
    [Tooltip("Store the current cat action.")]
    [RequiredField(DefaultReference.None, false, false)]
    public CatActionTypeParameter storeAction;


    [Tooltip("Execute the action every frame.")]
    public bool everyFrame;

    public override void OnEnter()
    {
        base.OnEnter();
        if (!enabled) return;
        
        if (catAgent != null)
        {
            // When the parameter is not constant, writing Value also writes to the referenced
            // named parameter.
            storeAction.Value = catAgent.CurrentAction;
        }

        if (!everyFrame)
            Finish();
    }

    public override void OnUpdate()
    {
        if (catAgent != null)
        {
            storeAction.Value = catAgent.CurrentAction;
        }
    }
} 

[System.Serializable]
[Info(category = "CatAgent")]
public class CatAgentGetCatBasket : CatAgentAction
{
    [Tooltip("Store the cat basket sleep position.")]
    [RequiredField(DefaultReference.None, false, false)]
    public ObjectParameter storeObject;

    public override void OnEnter()
    {
        base.OnEnter();
        if (!enabled) return;

        CatBox catBox = catAgent.CatBox;
        if (catBox)
        {
            // Stores the basket's entry position object; when the cat has no box, the parameter
            // keeps its previous value.
            storeObject.Value = catBox.CatBasket.enterPosition;
        }
        Finish();
    }
}

}
