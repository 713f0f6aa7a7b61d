/*
 * Singleton base whose instance is not kept across scene loads.
 */
using UnityEngine;

public class WeakMonoBehaviourSingleton<T> : MonoBehaviourSingleton<T> where T : MonoBehaviour, ISingleton
{
	protected override bool DoNotDestroyOnLoad { get { return false; } }
}
