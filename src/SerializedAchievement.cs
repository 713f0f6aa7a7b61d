/*
 * Asset with an achievement's fixed data, plus progress and a pending-report flag persisted
 * through PlayerPrefsManager under keys built from the achievement id.
 */
using UnityEngine;

public class SerializedAchievement : ScriptableObject, IReset
{
  [SerializeField]
  private string id;
  [SerializeField]
  private string title;
  [SerializeField]
  private string description;
  [SerializeField]
  private string gameServicesId;
  [SerializeField]
  private SerializedSprite image;
  [SerializeField]
  private bool localize = true;

  public string Id { get { return id; } }
  public string Title { get { return title; } }
  public string Description { get { return description; } }
  public string GameServicesId { get { return gameServicesId; } }
  public bool Localize { get { return localize; } }
  public SerializedSprite Image { get { return image; } }

  /// <summary>
  /// The key is the prefix joined with the id, e.g. id "PlayToys" gives
  /// "AchievementReportedPlayToys".
  /// </summary>
  public bool IsReportPending
  {
    get { return PlayerPrefsManager.GetBool(string.Concat("AchievementReported", id)); }
    set { PlayerPrefsManager.SetBool(string.Concat("AchievementReported", id), value); }
  }

  public float Progress
  {
    get { return PlayerPrefsManager.GetFloat("AchievementProgress" + id); }
    set { PlayerPrefsManager.SetFloat("AchievementProgress" + id, value); }
  }

  /// <summary>
  /// Deletes the keys directly through PlayerPrefs, including an "Achievement" plus id key that
  /// neither property here reads or writes.
  /// </summary>
  public void DoReset()
  {
    PlayerPrefs.DeleteKey(string.Concat("AchievementProgress", id));
    PlayerPrefs.DeleteKey(string.Concat("AchievementReported", id));
    PlayerPrefs.DeleteKey(string.Concat("Achievement", id));
  }
}
