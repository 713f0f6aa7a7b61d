/*
 * Hidden persistent component that runs queued actions on Unity's main thread and starts
 * background threads. Any thread calls QueueOnMainThread, which puts immediate actions into a
 * locked list and delayed or named ones into a locked delayed list. Update drains up to 4000
 * immediate actions per frame into a reused buffer, then runs delayed items whose time has come,
 * logging exceptions so one failure does not stop the rest. Queuing is ignored until an instance
 * has been initialized through Instance or Awake.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

[AddComponentMenu("")]
public class Threading : CachedMonoBehaviour
{
  private static Threading instance = null;
  public static Threading Instance
  {
    get
    {
      // Creates a hidden, unsaved GameObject holding the component on first access.
      if (!instance)
      {
        instance = new GameObject("_Threading") { hideFlags = HideFlags.HideAndDontSave }.AddComponent<Threading>();
        isInitialized = true;
      }

      return instance;
    }
  }

  private static bool isInitialized;

  /// <summary>
  /// Keeps the first instance and destroys later duplicates before they are marked persistent.
  /// </summary>
  protected override void Awake()
  {
    base.Awake();
    
    if (instance == null)
    {
      instance = this;
      isInitialized = true;
    }
    else if (instance != this)
    {
      Destroy(cachedGameObject);
      return;
    }

    DontDestroyOnLoad(cachedGameObject);
  }

  private List<Action> actions = new List<Action>();

  public class DelayedQueueItem
  {
    public float time;
    public Action action;
    public string name;
  }

  private List<DelayedQueueItem> delayed = new List<DelayedQueueItem>();
  /// <summary>
  /// Shared by both passes of Update and sized to the per-frame cap.
  /// </summary>
  readonly Action[] currentActions = new Action[4000];

  void OnDestroy()
  {
    actions.Clear();
    delayed.Clear();

    if (instance == this)
    {
      instance = null;
    }
  }

  void Update()
  {
    if(!Application.isPlaying)
    {
      actions.Clear();
      delayed.Clear();
      return;
    }

    // Example: with 4500 queued, 4000 run this frame and 500 stay for the next.
    int count = Mathf.Min(actions.Count, 4000);

    // Copying under the lock and running afterwards lets actions queue more work without blocking;
    // that work runs on a later frame.
    lock (actions)
    {
      actions.CopyTo(0, currentActions, 0, count);
      if (count == actions.Count)
        actions.Clear();
      else
        actions.RemoveRange(0, count);
    }

    for (int i = 0; i < count; ++i)
    {
      try
      {
        currentActions[i]();
      }
      catch (Exception ex)
      {
        Debug.LogException(ex);
      }
    }

    lock (delayed)
    {
      count = 0;
      // Walking backwards keeps RemoveAt from skipping items, so due items run newest first.
      for (int i = delayed.Count; --i >= 0; )
      {
        if (delayed[i].time > Time.time)
          continue;

        currentActions[count++] = delayed[i].action;
        delayed.RemoveAt(i);
      }
    }

    for (int i = 0; i < count; ++i)
    {
      try
      {
        currentActions[i]();
      }
      catch (Exception ex)
      {
        Debug.LogException(ex);
      }
    }
  }

  public static void QueueOnMainThread(Action action, float time = 0f, string name = null)
  {
    if (!isInitialized) return;

    // A non-zero delay or a name routes to the delayed list. If a named item is already queued
    // only its time is pushed back and the new action is dropped, e.g. queuing "save" twice with 2
    // seconds runs the first action once, 2 seconds after the second call.
    if (Mathf.Abs(time) > float.Epsilon || !string.IsNullOrEmpty(name))
    {
      lock (instance.delayed)
      {
        DelayedQueueItem queuedAction = null;
        if (!string.IsNullOrEmpty(name))
        {
          for (int count = Instance.delayed.Count, i = 0; i < count; i++)
          {
            if (name.Equals(Instance.delayed[i].name))
            {
              queuedAction = Instance.delayed[i];
              break;
            }
          }
        }

        if (queuedAction != null)
        {
          queuedAction.time = Time.time + time;
        }
        else
        {
          Instance.delayed.Add(new DelayedQueueItem { name = name, time = Time.time + time, action = action });
        }
      }
    }
    else
    {
      lock (instance.actions)
      {
        instance.actions.Add(action);
      }
    }
  }

  public static void RunAsync(Action action)
  {
    // Creates the instance on the first call in play mode so later main-thread queuing is not
    // ignored.
    if(!isInitialized && Application.isPlaying)
    {
      Threading threading = Instance;
    }

    // Each call starts its own new thread instead of using a pool.
    Thread asyncThread = new Thread(RunAction) { Priority = System.Threading.ThreadPriority.Normal };
    asyncThread.Start(action);
  }

  private static void RunAction(object action)
  {
    ((Action)action)();
  }
}
