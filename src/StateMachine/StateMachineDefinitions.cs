/*
 * State machine option sets: where a default reference comes from, supported element value types,
 * and which members reflection covers.
 */
namespace StateMachine
{
    public enum DefaultReference
    {
        None,
        Owner,
        Required,
    }

    public enum ElementType
    {
        Int,
        Float,
        String,
        Object,
        Vector2,
        Vector3,
        Bool,
        Color,
        SystemObject,
    }

    public enum ReflectionType
    {
        Fields,
        Properties,
        FieldsAndProperties,
        Methods,
    }
}
