/*
 * Adds GameObject helpers for walking a hierarchy, toggling colliders and layers, finding children
 * by name or type, broadcasting messages and playing sound, plus a static WorldToViewport that
 * maps a world point into UI coordinates. Most lookups use GetComponentsInChildren with inactive
 * objects included, and those results contain the object itself as well as its descendants. The
 * methods keep no state between calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameObjectExtension
    {
        /// <summary>
        /// Callback type taken by ForEach; SetLayer passes a lambda through it.
        /// </summary>
        public delegate void GameObjectDelegate(GameObject gameObject);

        /// <summary>
        /// Affects the object's own colliders and those on inactive descendants as well.
        /// </summary>
        public static void EnableColliders(this GameObject gameObject, bool enable)
        {
            Collider[] colliders = gameObject.GetComponentsInChildren<Collider>(true);

            foreach (Collider collider in colliders)
            {
                collider.enabled = enable;
            }
        }

        public static void SetLayer(this GameObject gameObject, int layer, bool includeChildren = true)
        {
            gameObject.layer = layer;
            
            if(includeChildren)
            {
                // ForEach also visits the object itself, so its layer is set a second time here
                // with the same value.
                gameObject.ForEach(g => { g.layer = layer; });
            }
        }

        /// <summary>
        /// Calls the delegate once on the object and once on each descendant, active or not.
        /// </summary>
        public static void ForEach(this GameObject gameObject, GameObjectDelegate gameObjectDelegate)
        {
            gameObjectDelegate(gameObject);

            foreach (Transform child in gameObject.GetComponentsInChildren<Transform>(true))
            {
                // The lookup includes the object itself, which was visited above.
                if (child.gameObject != gameObject)
                    gameObjectDelegate(child.gameObject);
            }
        }

        public static void ForEachComponent<T>(this GameObject gameObject, Action<T> callback) where T : Component
        {
            T[] components = gameObject.GetComponentsInChildren<T>(true);
            foreach (T component in components)
            {
                callback(component);
            }
        }

        /// <summary>
        /// Returns the first object whose whole name matches, ignoring case by default. The object
        /// itself is checked too, so it is returned when its own name matches. Returns null when
        /// nothing matches.
        /// </summary>
        public static GameObject FindChildWithName(this GameObject gameObject, string name,
            StringComparison comparison = StringComparison.OrdinalIgnoreCase)

        {
            foreach (Transform child in gameObject.GetComponentsInChildren<Transform>(true))
            {
                if (child.gameObject.name.Equals(name, comparison))
                {
                    return child.gameObject;
                }
            }

            return null;
        }

        /// <summary>
        /// Unlike FindChildWithName, this matches on a substring and collects every hit: with the
        /// default comparison, "Paw" matches both "FrontPaw" and "pawprint". No match gives an
        /// empty array, not null.
        /// </summary>
        public static GameObject[] FindChilds(this GameObject gameObject, string name,
            StringComparison comparison = StringComparison.OrdinalIgnoreCase)
        {
            List<GameObject> resultList = new List<GameObject>();
            
            foreach (Transform child in gameObject.GetComponentsInChildren<Transform>(true))
            {
                if (child.gameObject.name.Contains(name, comparison))
                {
                    resultList.Add(child.gameObject);
                }
            }

            return resultList.ToArray();
        }

        /// <summary>
        /// Sends to each T in the hierarchy, inactive ones included. Component.SendMessage reaches
        /// every MonoBehaviour on that component's GameObject, so a GameObject holding two T
        /// components receives the message twice. DontRequireReceiver keeps a missing method from
        /// logging an error.
        /// </summary>
        public static void SendMessage<T>(this GameObject gameObject, string message, object param = null)
            where T : MonoBehaviour
        {
            T[] components = gameObject.GetComponentsInChildren<T>(true);

            foreach (T component in components)
            {
                // A null param selects the overload with no argument, so the receiving method is
                // called without a parameter.
                if (param != null)
                {
                    component.SendMessage(message, param, SendMessageOptions.DontRequireReceiver );
                }
                else
                {
                    component.SendMessage(message, SendMessageOptions.DontRequireReceiver );
                }
            }
            
        }

        /// <summary>
        /// Checks the object first, then walks up one parent at a time and stops at the first
        /// match; returns null when no ancestor has one.
        /// </summary>
        public static T GetComponentInParents<T>(this GameObject gameObject) where T : Component
        {
            T t = gameObject.GetComponent<T>();

            if(t == null)
            {
                Transform trans = gameObject.transform.parent;
            
                while(trans != null && t == null)
                {
                    t = trans.gameObject.GetComponent<T>();
                    trans = trans.parent;
                }
            }
            
            return t;
        }
        
        /// <summary>
        /// With includeInactive false this defers to Unity's own lookup. Otherwise it searches
        /// breadth first: the object itself, then its direct children, then grandchildren. A match
        /// nearer the root is therefore returned before a deeper one.
        /// </summary>
        public  static T    GetComponentInChildren<T> ( this GameObject gameObject,bool includeInactive)  where T : Component
        {
            if(!includeInactive)
                return gameObject.GetComponentInChildren<T>();
            Queue<Transform> queue = new Queue<Transform>();
            queue.Enqueue(gameObject.transform);
            while(queue.Count > 0)
            {
                Transform t = queue.Dequeue();
                T component = t.GetComponent<T>( true );

                if (component)
                    return component;

                for (int i = 0; i < t.childCount; i++)
                    queue.Enqueue(t.GetChild(i));
            }
            return default(T);
        }

        /// <summary>
        /// Uses the given source, else the object's own AudioSource, else adds one. A volume of
        /// zero or below, including the default -1, keeps the source's current volume. Returns the
        /// source used so the caller can adjust or stop it.
        /// </summary>
        public static AudioSource PlaySound(this GameObject gameObject, AudioClip clip, AudioSource source=null, float volume=-1     , bool loop = false)
        {
            AudioSource audio = source;

            if (!source)
            {
                audio = gameObject.GetComponent<AudioSource>( );
                // Unity's null check, not ??, so a missing component that the editor returns as
                // a fake null object still gets a new source.
                if (!audio)
                    audio = gameObject.AddComponent<AudioSource>( );
            }
            
            if(audio)
            {
                audio.clip = clip;
                audio.loop = loop;
                
                if(volume > 0.0f)
                {
                    audio.volume = volume;
                }

                // Play is skipped on a disabled source or one already playing; the clip and loop
                // settings are still assigned in that case.
                if(audio.enabled && !audio.isPlaying)
                {
                    audio.Play();
                }
            }

            return audio;
        }

        /// <summary>
        /// Stops only the AudioSource on this object itself, not a source passed to PlaySound from
        /// elsewhere.
        /// </summary>
        public  static  void    StopSound( this GameObject gameObject )
        {
            AudioSource audio = gameObject.GetComponent<AudioSource>( );

            if ( audio )
                audio.Stop( );
        }

        // place the world pos in ui space
        public static Vector3 WorldToViewport(Vector3 worldPosition, Camera camera = null)
        {
            if( camera == null )
                camera = Camera.main;
            
            // Viewport coordinates run from 0 to 1; doubling and subtracting one maps them to -1
            // to 1 around the screen centre, and scaling by half the UI width and height turns
            // that into UI units. With activeHeight 720 on a 1920 by 1080 screen, uiWidth is 720 ×
            // 1.78 × 0.5 = 640 and uiHeight is 360, so viewport (0.75, 0.5) becomes (0.5, 0) and
            // then (320, 0).
            float uiWidth = UIBase.Root.activeHeight * ( (float)Screen.width / (float)Screen.height ) * 0.5f;
            float uiHeight = UIBase.Root.activeHeight * 0.5f;
            
            Vector3 viewportWorldPosition = camera.WorldToViewportPoint ( worldPosition );
            viewportWorldPosition = ( viewportWorldPosition * 2.0f ) - Vector3.one;
            // Depth is dropped so the result lies flat in the UI plane.
            viewportWorldPosition.z = 0;
            viewportWorldPosition.x *= uiWidth;
            viewportWorldPosition.y *= uiHeight;
            
            return viewportWorldPosition;
        }

        /// <summary>
        /// False when this object or any of its parents is inactive.
        /// </summary>
        public static bool IsActive(this GameObject gameObject)
        {
            return gameObject.activeInHierarchy;
        }

        /// <summary>
        /// The Type-based lookup accepts interface types, which a generic Component constraint
        /// would not. Each result is cast to T, and the array keeps the same length. This overload
        /// leaves out inactive objects; the next one lets the caller choose.
        /// </summary>
        public static T[] GetInterfacesInChildren<T>(this GameObject go) where T : class
        {
            Component[] components = go.GetComponentsInChildren(typeof(T));
            int count = components.Length;
            
            T[] arr = new T[count];
            for(int i=0; i<count; i++)
            {
                arr[i] = components[i] as T;
            }

            return arr;
        }

        public static T[] GetInterfacesInChildren<T>(this GameObject go, bool includeInactive) where	T : class
        {
            Component[] components = go.GetComponentsInChildren(typeof(T), includeInactive);
            int count = components.Length;

            T[] arr = new T[count];
            for(int i=0; i<count; i++)
            {
                arr[i] = components[i] as T;
            }
            
            return arr;
        }
        
    }
