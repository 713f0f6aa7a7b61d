/*
 * Keeps a registry of world objects, keyed by StaticID for static objects and by Unity instance ID
 * for dynamic ones, and drives them through the day cycle and resets. OnStart registers the
 * objects found under this object, starts the ambient sounds and plays music. Saving builds
 * WorldObjectData by scanning the scene. Loading matches saved ids against the registry from a
 * coroutine, so it can run only after OnStart has filled the registry.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CatHotel
{
	public class World : WeakMonoBehaviourSingleton<World>, IDayCycleReceiver, IReset
	{
		#region Nested Types
		/// <summary>
		/// Pairs an audio object with the transform it plays under, and keeps the handle of the
		/// current playback so it can be stopped.
		/// </summary>
		[System.Serializable]
		public class AmbientSound
		{
			public Transform parent;
			public AudioObject audioObject;

			private AudioObjectComponent audioInstance;

			public void Play()
			{
				// Stopping first means repeated Play calls leave at most one live instance per
				// entry.
				Stop();

				audioInstance = AudioManager.Play(audioObject, parent);
			}

			public void Stop()
			{
				// Unity object truth test: false when the handle is null or already destroyed.
				if(audioInstance)
				{
					audioInstance.Destroy();
					audioInstance = null;
				}
			}
		}
		#endregion

		#region Fields
		[SerializeField]
		private Transform uiRoot = null;
		[SerializeField]
		private Transform objectRoot = null;
		public Rect bounds;
		[UnityEngine.HeaderAttribute("Sound")]
		[SerializeField]
		private AmbientSound[] ambientSounds = null;

		[SerializeField]
		private AudioObject music;
		[UnityEngine.HeaderAttribute("Attach Nodes")]
		[SerializeField]
		public GameObject[] catBoxAttachNodes = null;

		/// <summary>
		/// Static and dynamic objects share this one dictionary. RegisterWorldObject adds to it,
		/// and RemoveWorldObject takes out only dynamic entries.
		/// </summary>
		private Dictionary<int, WorldObject> worldObjects = new Dictionary<int, WorldObject>();
		#endregion

		#region Properties
		public Transform UIRoot { get { return uiRoot; } }
		#endregion

		#region Protected Methods
		protected override void OnStart()
		{
			base.OnStart();

			// Falls back to this object's own transform when no root is assigned.
			if(!objectRoot)
			{
				objectRoot = cachedTransform;
			}

			// Register each world object in children.
			foreach(var worldObject in GetComponentsInChildren<WorldObject>(true))
			{
				// Passing true also finds inactive children. A key that is already present is
				// skipped, so the first object with that key stays registered.
				RegisterWorldObject(worldObject);
			}

			EnableAmbientSounds(true);

			if(music)
			{
				// The returned handle is not kept, so EnableAmbientSounds(false) in OnDestroy does
				// not touch this playback.
				AudioManager.Play(music, null);
			}
		}

		protected override void OnDestroy()
		{
			EnableAmbientSounds(false);

			base.OnDestroy();
		}

		protected override void OnApplicationQuit ()
		{
			// RemovePendingCats runs before SavePlayer, so the save reflects the player after that
			// removal.
			LocalPlayer.Instance.RemovePendingCats();
			LocalPlayer.Instance.SavePlayer();
			base.OnApplicationQuit ();
		}

        private void EnableAmbientSounds(bool enable)
        {
            // The serialized array must be assigned. Null entries are skipped.
            for (int i = 0, iMax = ambientSounds.Length; i < iMax; ++i)
            {
                if (ambientSounds[i] != null)
                {
                    if (enable)
                    {
                        ambientSounds[i].Play();
                    }
                    else
                    {
                        ambientSounds[i].Stop();
                    }
                }
            }
        }
		#endregion

		#region Public Methods

		/// <summary>
		/// Returns true as soon as the coroutine is created, before any data has been applied.
		/// </summary>
		public bool LoadWorldData(WorldData worldData)
		{
			Coroutine.Create(LoadStaticFromWorldData(worldData.staticWorldObjects), true);

			return true;
		}

		public IEnumerator LoadStaticFromWorldData(WorldObjectData[] worldObjectDataArray)
		{
			// Yields once before touching the array, so the data is applied on a later step of the
			// coroutine runner.
			yield return null;

			int iMax = worldObjectDataArray.Length;

			for(int i = 0; i < iMax; ++i)
			{
				var worldObjectData = worldObjectDataArray[i];

				if(null == worldObjectData || worldObjectData.instanceId == WorldObjectData.InvalidInstanceId)
				{
					continue;
				}

				WorldObject worldObject = null;
				// Saved ids are StaticIDs written by GenerateStaticWorldObjectData. For example,
				// an entry with id 42 is applied to the object registered under key 42.
				if(worldObjects.TryGetValue(worldObjectData.instanceId, out worldObject))
				{
					// A match that is dynamic or has ShouldSave off is skipped silently. Otherwise
					// UpdateData runs after ReadUserData.
					if(!worldObject.IsDynamic && worldObject.ShouldSave)
					{
						worldObject.ReadUserData(worldObjectData.userData);
						worldObject.UpdateData();
					}
				}
				else
				{
					Debug.LogWarning("failed to load object: " + worldObjectData.instanceId);
				}
			}
		}

		public WorldData GenerateWorldData()
		{
			var result = new WorldData();

			result.staticWorldObjects = GenerateStaticWorldObjectData();

			return result;
		}

		public WorldObjectData[] GenerateCatWorldObjectData()
		{
			var result = new List<WorldObjectData>();

			// Scans the scene rather than the registry. instanceId is left at its default, and
			// only position, rotation and user data are recorded.
			var catObjects = GameObject.FindObjectsOfType<CatAgent>();
			foreach(var catObject in catObjects)
			{
				var catObjectData = new WorldObjectData();
				catObjectData.Position = catObject.transform.position;
				catObjectData.Rotation = catObject.transform.rotation;
				catObjectData.userData = new WorldObjectUserData();
				catObject.WriteUserData(ref catObjectData.userData);
				result.Add(catObjectData);
			}

			return result.ToArray();
		}

		public WorldObjectData[] GenerateStaticWorldObjectData()
		{
			var result = new List<WorldObjectData>();

			// This local hides the registry field. Scene objects are saved even if they are
			// unregistered, each under its StaticID.
			var worldObjects = GameObject.FindObjectsOfType<WorldObject>();
			foreach(var worldObject in worldObjects)
			{
				// Skip dynamic.
				var worldObjectData = new WorldObjectData();

				if(!worldObject.IsDynamic && worldObject.ShouldSave)
				{
					worldObjectData.instanceId = worldObject.StaticID;
					worldObjectData.userData = new WorldObjectUserData();
					worldObject.WriteUserData(ref worldObjectData.userData);
					result.Add(worldObjectData);
				}
			}

			return result.ToArray();
		}

		/// <summary>
		/// Linear scan of the registry, in dictionary enumeration order. Returns an empty array
		/// when nothing matches.
		/// </summary>
		public T[] GetWorldObjects<T>() where T : WorldObject
		{
			var result = new List<T>();

			foreach(var value in worldObjects.Values)
			{
				if(value is T)
				{
					result.Add(value as T);
				}
			}

			return result.ToArray();
		}

		/// <summary>
		/// Returns the first match in enumeration order, or null.
		/// </summary>
		public T GetWorldObject<T>() where T : WorldObject
		{
			foreach(var value in worldObjects.Values)
			{
				if(value is T)
				{
					return value as T;
				}
			}

			return null;
		}

		public bool RegisterWorldObject(WorldObject worldObject)
		{
			// If the key is already taken, this returns false and OnAddedToWorld is not called.
			if(worldObject.IsDynamic)
			{
				if(!worldObjects.ContainsKey(worldObject.GetInstanceID()))
				{
					worldObjects[worldObject.GetInstanceID()] = worldObject;
					worldObject.OnAddedToWorld(this);
					return true;
				}
			}
			else
			{
				if(!worldObjects.ContainsKey(worldObject.StaticID))
				{
					worldObjects[worldObject.StaticID] = worldObject;
					worldObject.OnAddedToWorld(this);
					return true;
				}
			}

			return false;
		}

		public bool RemoveWorldObject(WorldObject worldObject)
		{
			// Acts only on dynamic objects whose World is this one. The object is unregistered and
			// notified, then its GameObject is destroyed immediately.
			if(worldObject.World == this && worldObject.IsDynamic && worldObjects.Remove(worldObject.GetInstanceID()))
			{
				worldObject.OnRemovedFromWorld(this);
				ELBEROTools.DestroyImmediate(worldObject.gameObject, false);
				return true;
			}

			return false;
		}

		#region IDayCycleReceiver Implementation
		public void OnDayStarted()
		{
			// Snapshotting the values lets callbacks add or remove objects without changing the
			// dictionary during enumeration. The loop runs from the last element to the first.
			var worldObjectsArray = worldObjects.Values.ToArray();
			int i = worldObjectsArray.Length;
			while(0 <= --i)
			{
				var worldObject = worldObjectsArray[i];
				worldObject.OnDayStarted();
			}
		}

		public void OnDayEnded()
		{
			var worldObjectsArray = worldObjects.Values.ToArray();
			int i = worldObjectsArray.Length;
			while(0 <= --i)
			{
				var worldObject = worldObjectsArray[i];
				worldObject.OnDayEnded();
			}
		}
		#endregion

		public void DoReset()
		{
			// The snapshot is required here because RemoveWorldObject deletes dictionary entries
			// inside the loop.
			var worldObjectsArray = worldObjects.Values.ToArray();
			int i = worldObjectsArray.Length;
			while(0 <= --i)
			{
				var worldObject = worldObjectsArray[i];
				// Dynamic objects are destroyed, while static ones are reset in place.
				if(worldObject.IsDynamic)
				{
					RemoveWorldObject(worldObject);
				}
				else
				{
					worldObject.DoReset();
				}
			}
		}
		#endregion
	}
}
