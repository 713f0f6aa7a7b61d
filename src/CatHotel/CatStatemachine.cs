/*
 * Connects a cat to a StateMachineBehaviour on the same GameObject. Each CatState maps to one of
 * the state machine assets assigned in the inspector, and OnStateChange installs that asset. The
 * cat's record values are mirrored into the executing machine as parameters: each property-change
 * override pushes one normalized value, UpdateStateMachineValues pushes all five, and the TryGet
 * methods read typed parameters back out. Awake must run before any other member, because every
 * method reads the StateMachine property it fills. Separately, an optional ICatState object is
 * entered and exited through SetState, and each mapped state change clears it.
 */
using System.Collections.Generic;
using StateMachine;
using UnityEngine;

namespace CatHotel
{
    [AddComponentMenu("CatHotel/GameLogic/Cat/Cat Statemachine")]
    public class CatStatemachine : AbstractCatComponent
    {
        /// <summary>
        /// Each serialized slot holds the machine asset for one group of CatState values;
        /// OnStateChange shows which states share a slot.
        /// </summary>
        [Name("Empty")]
        [SerializeField]
        private StateMachine.StateMachine  emptyStateMachine;

        [Name("Wander")]
        [SerializeField]
        private StateMachine.StateMachine  wanderStateMachine;

        [Name("Minigame Pet")]
        [SerializeField]
        private StateMachine.StateMachine  petStateMachine;
        
        [Name("Minigame CatBox")]
        [SerializeField]
        private StateMachine.StateMachine  catBoxStateMachine;

        [Name("Minigame Care")]
        [SerializeField]
        private StateMachine.StateMachine  careStateMachine;

        [Name("Minigame Medical")]
        [SerializeField]
        private StateMachine.StateMachine  medicalStateMachine;
        
        [Name("Minigame Play")]
        [SerializeField]
        private StateMachine.StateMachine  playStateMachine;
        
        [Name("Minigame Outside")]
        [SerializeField]
        private StateMachine.StateMachine  outsideStateMachine;
        
        /// <summary>
        /// Plain state object driven by SetState; null means none is active.
        /// </summary>
        private ICatState currentState;
        private Dictionary<StateMachine.StateMachine, StateMachine.StateMachine> cachedStatemachines = new Dictionary<StateMachine.StateMachine, StateMachine.StateMachine>();
        
        /// <summary>
        /// Filled in Awake from the same GameObject and stays null if that GameObject has no such
        /// component; every method here dereferences it.
        /// </summary>
        public StateMachine.StateMachineBehaviour StateMachine { get; private set; }
        
        protected override void Awake()
        {
            base.Awake();
            this.StateMachine = this.GetComponent<StateMachine.StateMachineBehaviour>();
        }

        //call this at a mini game after changing the cat record
        public void UpdateStateMachineValues()
        {
            // The implicit bool check skips the push when no machine is executing, so calling this
            // before any machine is set does nothing.
            if(this.StateMachine.executingStateMachine)
            {
                //ignore the changed value here, just update all existing values
                this.StateMachine.executingStateMachine.SetParameter("Energy", GameConfiguration.GetNormalizedCatPropertyValue(this.Cat.Record.Energy));
                this.StateMachine.executingStateMachine.SetParameter("WellBeing", GameConfiguration.GetNormalizedCatPropertyValue(this.Cat.Record.WellBeing));
                this.StateMachine.executingStateMachine.SetParameter("Health", GameConfiguration.GetNormalizedCatPropertyValue(this.Cat.Record.Health));
                this.StateMachine.executingStateMachine.SetParameter("Hygiene", GameConfiguration.GetNormalizedCatPropertyValue(this.Cat.Record.Hygiene));
                this.StateMachine.executingStateMachine.SetParameter("Fun", GameConfiguration.GetNormalizedCatPropertyValue(this.Cat.Record.Fun));
            }
        }

        /// <summary>
        /// Forwards to the executing machine and silently drops the value when none is running;
        /// unlike the cat-property pushes, the value is passed through unnormalized.
        /// </summary>
        public void SetParameter(string name, object value)
        {
            if(this.StateMachine.executingStateMachine)
            {
                this.StateMachine.executingStateMachine.SetParameter(name, value);
            }
        }

        /// <summary>
        /// Returns true only when a machine is executing and it holds a BoolParameter of that name;
        /// a missing name or a parameter of another type both give false, with value left at false.
        /// The other TryGet methods follow the same pattern with their own type and default.
        /// </summary>
        public bool TryGetBool(string name, out bool value)
        {
            value = false;
            if(this.StateMachine.executingStateMachine)
            {
                // The as cast turns a parameter of another type into null rather than throwing,
                // which the null check below then reports as false.
                BoolParameter parameter = this.StateMachine.executingStateMachine.GetPrameter(name) as BoolParameter;
                if(parameter != null)
                {
                    value = parameter.Value;
                    return true;
                }
            }

            return false;
        }

        public bool TryGetString(string name, out string value)
        {
            value = null;
            if(this.StateMachine.executingStateMachine)
            {
                StringParameter parameter = this.StateMachine.executingStateMachine.GetPrameter(name) as StringParameter;
                if(parameter != null)
                {
                    value = parameter.Value;
                    return true;
                }
            }
            
            return false;
        }

        public bool TryGetFloat(string name, out float value)
        {
            value = 0.0f;
            if(this.StateMachine.executingStateMachine)
            {
                FloatParameter parameter = this.StateMachine.executingStateMachine.GetPrameter(name) as FloatParameter;
                if(parameter != null)
                {
                    value = parameter.Value;
                    return true;
                }
            }
            
            return false;
        }

        public bool TryGetInt(string name, out int value)
        {
            value = 0;
            if(this.StateMachine.executingStateMachine)
            {
                IntParameter parameter = this.StateMachine.executingStateMachine.GetPrameter(name) as IntParameter;
                if(parameter != null)
                {
                    value = parameter.Value;
                    return true;
                }
            }
            
            return false;
        }
        
        
        /// <summary>
        /// Each property override runs the base handler first, then mirrors only that one property,
        /// using the same parameter name that UpdateStateMachineValues uses.
        /// </summary>
        public override void  OnWellBeingChanged()
        {
            base.OnWellBeingChanged();

            if(this.StateMachine.executingStateMachine)
            {
                this.StateMachine.executingStateMachine.SetParameter("WellBeing", GameConfiguration.GetNormalizedCatPropertyValue(this.Cat.Record.WellBeing));
            }
        }
        
        public override void  OnHygieneChanged()
        {
            base.OnHygieneChanged();

            if(this.StateMachine.executingStateMachine)
            {
                this.StateMachine.executingStateMachine.SetParameter("Hygiene", GameConfiguration.GetNormalizedCatPropertyValue(this.Cat.Record.Hygiene));
            }
        }
        
        public override void  OnFunChanged()
        {
            base.OnFunChanged();

            if(this.StateMachine.executingStateMachine)
            {
                this.StateMachine.executingStateMachine.SetParameter("Fun", GameConfiguration.GetNormalizedCatPropertyValue(this.Cat.Record.Fun));
            }
        }
        
        public override void  OnHealthChanged()
        {
            base.OnHealthChanged();

            if(this.StateMachine.executingStateMachine)
            {
                this.StateMachine.executingStateMachine.SetParameter("Health", GameConfiguration.GetNormalizedCatPropertyValue(this.Cat.Record.Health));
            }
        }
        
        public override void OnEnergyChanged()
        {
            base.OnEnergyChanged();

            if(this.StateMachine.executingStateMachine)
            {
                this.StateMachine.executingStateMachine.SetParameter("Energy", GameConfiguration.GetNormalizedCatPropertyValue(this.Cat.Record.Energy));
            }
        }
        
        /// <summary>
        /// The old state is exited before the new one is entered, and the field is updated in
        /// between. Passing the current state again exits and re-enters it, and passing null only
        /// exits.
        /// </summary>
        public void  SetState(ICatState state)
        {
            //if old state exists, exit!
            if(currentState != null)
            {
                currentState.OnExit();
            }
            
            currentState = state;

            //enter new state if a state is available
            if(currentState != null)
            {
                currentState.OnEnter(this.Cat);
            }
        }
        
        /// <summary>
        /// Every listed state first clears the ICatState, then selects a machine. Several states
        /// share one machine: None, EnterCatBox and LeaveCatBox all use the empty machine, and
        /// CatBox and MiniGameCatBox both use the cat box machine. Moving between states of one
        /// group keeps the running machine. A value not listed here leaves both the ICatState and
        /// the machine unchanged.
        /// </summary>
        public override void  OnStateChange(CatState state)
        {
            base.OnStateChange(state);

            switch(state)
            {
                case CatState.None:
                    this.SetState(null);
                    this.SetCachedStatemachine(this.emptyStateMachine);
                break;
                
                case CatState.CatBox:
                    this.SetState(null);
                    this.SetCachedStatemachine(this.catBoxStateMachine);
                break;
                
                case CatState.Wander:
                    this.SetState(null);
                    this.SetCachedStatemachine(this.wanderStateMachine);
                break;
                
                case CatState.LeaveCatBox:
                    this.SetState(null);
                    this.SetCachedStatemachine(this.emptyStateMachine);
                break;
                
                case CatState.EnterCatBox:
                    this.SetState(null);
                    this.SetCachedStatemachine(this.emptyStateMachine);
                break;
                
                case CatState.MiniGameCatBox:
                    this.SetState(null);
                    this.SetCachedStatemachine(this.catBoxStateMachine);
                break;
                
                case CatState.MiniGamePet:
                    this.SetState(null);
                    this.SetCachedStatemachine(this.petStateMachine);
                break;
                
                case CatState.MiniGameCare:
                    this.SetState(null);
                    this.SetCachedStatemachine(this.careStateMachine);
                break;
                
                case CatState.MiniGameMedical:
                    this.SetState(null);
                    this.SetCachedStatemachine(this.medicalStateMachine);
                break;
                
                case CatState.MiniGameOutside:
                    this.SetState(null);
                    this.SetCachedStatemachine(this.outsideStateMachine);
                break;
                
                case CatState.MiniGamePlay:
                    this.SetState(null);
                    this.SetCachedStatemachine(this.playStateMachine);
                break;
            }
        }

        /// <summary>
        /// Swaps the machine only when nothing is executing or the names differ. The comparison is
        /// by name, so two different assets with the same name count as the same machine and no
        /// swap happens. The target slot must be assigned, since its name is read whenever a
        /// machine is running.
        /// </summary>
        private void SetCachedStatemachine(StateMachine.StateMachine target)
        {
            if(!this.StateMachine.executingStateMachine || !target.name.Equals(this.StateMachine.executingStateMachine.name))
            {
                this.StateMachine.SetStateMachine(target);
                // Pushes the cat's current values into the newly set machine. Without a record
                // there are no values to push, so the new machine keeps whatever parameter values
                // it starts with.
                if(this.Cat.Record != null)
                    this.UpdateStateMachineValues();
            }
        }
    }
}   
