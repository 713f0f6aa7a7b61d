using UnityEngine;

public static class ComponentExtension
{
	/// <summary>
	/// The component of type T on the same object; when includeInactive is false, only while the
	/// object is active in the hierarchy.
	/// </summary>
	public static T GetComponent<T>(this Component component, bool includeInactive) where T : Component
	{
		if (!includeInactive && !component.gameObject.activeInHierarchy)
			return null;

		return component.GetComponent<T>();
	}

	/// <summary>
	/// The components of type T on the same object; when includeInactive is false, only while the
	/// object is active in the hierarchy.
	/// </summary>
	public static T[] GetComponents<T>(this Component component, bool includeInactive) where T : Component
	{
		if (!includeInactive && !component.gameObject.activeInHierarchy)
			return new T[0];

		return component.GetComponents<T>();
	}
}
