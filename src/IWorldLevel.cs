using UnityEngine;

/// <summary>
/// This is a level within a world, which is of TWorld.
/// </summary>
public interface IWorldLevel<TLevel, TWorld> : ILevel where TLevel : ILevel where TWorld : IWorld<TLevel>
{
    /// <summary>
    /// Settable back-reference from a level to its world; the constraints keep the world's levels
    /// of type TLevel.
    /// </summary>
    TWorld World { get; set; }
}
