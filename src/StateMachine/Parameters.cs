/*
 * Named parameters for the state machine. Each either holds its own value or, when not constant,
 * forwards reads and writes to the parameter with the same Reference, looked up first in the
 * owning state machine and then in the global collection. Writes always store the local value as
 * well, so a parameter whose reference cannot be found behaves like a constant. The attributes
 * alongside them describe fields: one carries tooltip text, the other marks a field as required,
 * with a default reference and flags for allowing constants.
 */
namespace StateMachine
{
    using UnityEngine;

    [System.Serializable]
    public class CatActionTypeParameter : NamedParameter
    {
        [SerializeField]
        private CatHotel.CatActionType value;

        /// <summary>
        /// Cached target found on first access; a failed lookup leaves it null, and it is retried
        /// on the next access.
        /// </summary>
        private NamedParameter param;

        /// <summary>
        /// Getter for the target's Value property, built once through CreatePropertyGetterDelegate
        /// and then reused. Because the getter goes through the target's own Value, a read follows
        /// further references.
        /// </summary>
        private System.Func<CatHotel.CatActionType> getterDelegate;


        public CatHotel.CatActionType Value
        {
            get
            {
                if (!IsConstant)
                {
                    if (param == null)
                    {
                        param = stateMachine.GetPrameter(this.Reference);
                        if (param == null)
                            param = GlobalParameterCollection.GetParameter(this.Reference);
                    }

                    if (param != null)
                    {
                        if (getterDelegate == null)
                            getterDelegate = param.CreatePropertyGetterDelegate<System.Func<CatHotel.CatActionType>>("Value");

                        if (getterDelegate != null)
                            return getterDelegate();
                    }
                }

                // Reached for constants, and also when no target is found or no getter could be
                // built.
                return value;
            }
            set
            {
                // The local value is written first even when forwarding, so a later failed lookup
                // still returns it.
                this.value = value;

                if (!IsConstant)
                {
                    if (param == null)
                    {
                        param = stateMachine.GetPrameter(this.Reference);
                        if (param == null)
                            param = GlobalParameterCollection.GetParameter(this.Reference);
                    }

                    if (param != null)
                    {
                        (param as CatActionTypeParameter).value = value;
                    }
                }
            }
        }

        /// <summary>
        /// Exposes the enum's underlying number, e.g. for integer comparisons.
        /// </summary>
        public static implicit operator int(CatActionTypeParameter parameter)
        {
            return (int)parameter.Value;
        }
    }
}
namespace StateMachine
{
    using System;

    using UnityEngine;

    [AttributeUsage(AttributeTargets.All)]
    public sealed class TooltipAttribute : Attribute
    {
        /// <summary>
        /// Stores fixed description text; the attribute can be placed on any kind of target.
        /// </summary>
        public TooltipAttribute(string text)
        {
            this.text = text;
        }

        private readonly string text;
        public string Text { get { return text; } }
    }
}
namespace StateMachine
{
    using System;
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RequiredFieldAttribute : Attribute
    {
        /// <summary>
        /// The shorter constructors fill the omitted flags with true, and the parameterless one
        /// uses DefaultReference.Required as the default reference.
        /// </summary>
        public RequiredFieldAttribute(DefaultReference defaultReference, bool allowConstant, bool allowBindedConstant)
        {
            this.defaultReference = defaultReference;
            this.allowConstant = allowConstant;
            this.allowBindedConstant = allowBindedConstant;
        }

        public RequiredFieldAttribute(DefaultReference defaultReference, bool allowConstant)
        {
            this.defaultReference = defaultReference;
            this.allowConstant = allowConstant;
            this.allowBindedConstant = true;
        }

        public RequiredFieldAttribute(DefaultReference defaultReference)
        {
            this.defaultReference = defaultReference;
            this.allowConstant = true;
            this.allowBindedConstant = true;
        }

        public RequiredFieldAttribute()
        {
            this.defaultReference = DefaultReference.Required;
            this.allowConstant = true;
            this.allowBindedConstant = true;
        }

        private readonly DefaultReference defaultReference;
        public DefaultReference DefaultReference { get { return defaultReference; } }


        private readonly bool allowConstant;
        public bool AllowConstant { get { return allowConstant; } }


        private readonly bool allowBindedConstant;
        public bool AllowBindedConstant { get { return allowBindedConstant; } }
    }
}
namespace StateMachine
{
    using System;

    using UnityEngine;

    [Serializable]
    public class BoolParameter : NamedParameter
    {
        [SerializeField]
        private bool value = default(bool);
        public bool Value
        {
            // Unlike the other parameter types here, this looks up the referenced parameter on
            // every access instead of caching it, and casts the result directly, so the referenced
            // parameter must be a BoolParameter.
            get {
                if (!this.IsConstant)
                {
                    BoolParameter param = (BoolParameter)stateMachine.GetPrameter(this.Reference);

                    if (param == null)
                        param = (BoolParameter)GlobalParameterCollection.GetParameter(this.Reference);

                    if (param != null)
                        return param.value;
                }

                return value;
            }
            set {
                this.value = value;

                if (!this.IsConstant)
                {
                    BoolParameter param = (BoolParameter)stateMachine.GetPrameter(this.Reference);

                    if (param == null)
                        param = (BoolParameter)GlobalParameterCollection.GetParameter(this.Reference);

                    if (param != null)
                        param.value = value;
                }

            }
        }
        /// <summary>
        /// Lets the parameter be used wherever a bool is expected, reading through Value and
        /// therefore through any reference.
        /// </summary>
        public static implicit operator bool (BoolParameter value) { return value.Value; }
    }
}
namespace StateMachine
{
    using System;

    using UnityEngine;

    [Serializable]
    public class ObjectParameter : NamedParameter
    {
        /// <summary>
        /// Only stored and exposed by this class; nothing here reads it.
        /// </summary>
        [SerializeField]
        private bool fromSceneInstance = false;
        public bool FromSceneInstance {
            get { return fromSceneInstance; }
            set { fromSceneInstance = value; }
        }


        [SerializeField]
        private UnityEngine.Object value = default(UnityEngine.Object);
        public UnityEngine.Object Value
        {
            get
            {
                // Uses the same resolve-and-cache order as CatActionTypeParameter, but reads the
                // target's field directly, so it goes only one hop.
                if (IsConstant == false)
                {
                    if (param == null)
                    {
                        param = (ObjectParameter)stateMachine.GetPrameter(this.Reference);
                        if (param == null)
                            param = (ObjectParameter)GlobalParameterCollection.GetParameter(this.Reference);
                    }

                    if (param != null)
                        return param.value;
                }

                return value;
            }
            set
            {
                this.value = value;

                if (IsConstant == false)
                {
                    if (param == null)
                    {
                        param = (ObjectParameter)stateMachine.GetPrameter(this.Reference);
                        if (param == null)
                            param = (ObjectParameter)GlobalParameterCollection.GetParameter(this.Reference);
                    }

                    if (param != null)
                        param.value = value;
                }
            }
        }

        /// <summary>
        /// Cached target for forwarding; it stays null after a failed lookup, and the lookup is
        /// retried on the next access.
        /// </summary>
        private ObjectParameter param;
    }
}
