/*
 * Shows postcards one at a time and queues requests that arrive while one is open. IsReady gates
 * this: Show calls ShowInternal at once when ready and otherwise enqueues a closure; ShowInternal
 * clears IsReady, and Hide's completion either runs the next queued show or sets IsReady back to
 * true. UpdateData fills the labels from localized postcard text, inserting a cat name or level
 * depending on the postcard type. The share button is tinted grey while the network is
 * unreachable, both on enable and on reachability events; that listener is added in OnAwake and
 * removed in OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace CatHotel.UI
{
  public class UIPostcardDialog : AbstractDialog<UIPostcardDialog>
  {
    public static readonly string ShareMessage = "Postcard.Dialog.Share";
    public static readonly string ShareButtonMessage = "Postcard.Dialog.Button.Share";

    [Header("Dynamic Data")]
    [SerializeField]
    UITexture postcardImage;
    [SerializeField]
    UILabel messageLabel;
    [SerializeField]
    UILabel titleLabel;
    [SerializeField]
    UILabel shareLabel;
    [SerializeField]
    UILabel shareButtonLabel;

    [Header("Buttons")]
    [SerializeField]
    GameObject shareButton;

    /// <summary>
    /// True while no postcard is shown; set in OnAwake and again when the queue runs empty on hide.
    /// </summary>
    public bool IsReady { get; private set; }
    private Action<bool> onAccepted = null;
    private Queue<Action> postcardQueue;
    private Postcard postcard;
    private string catName;
    private int currentLevel;
    private Coroutine loginCoroutine;

    public override bool HideCurrentMenu { get; set; }

    protected override void OnAwake()
    {
      base.OnAwake();

      EventSystem.Instance.AddListener<NetworkReachabilityEvent>(HandleNetworkReachabilityEvent);

      if (shareButton)
      {
        UIEventListener.Get(shareButton).onClick = HandleShareButtonClickEvent;
      }

      HideCurrentMenu = false;
      postcardQueue = new Queue<Action>();
      IsReady = true;
    }

    protected override void OnDestroy()
    {
      EventSystem.Instance.RemoveListener<NetworkReachabilityEvent>(HandleNetworkReachabilityEvent);
      base.OnDestroy();
    }

    protected override void OnEnable()
    {
      base.OnEnable();

      if (shareButton)
      {
        SetButtonColor(shareButton, Application.internetReachability == NetworkReachability.NotReachable ? Color.grey : Color.white);
      }
    }

    /// <summary>
    /// Stops a running login coroutine so it does not outlive the hidden dialog.
    /// </summary>
    private void OnDisable()
    {
      if (loginCoroutine != null)
      {
        loginCoroutine.KillCoroutine();
        loginCoroutine = null;
      }
    }

    public void Show(Postcard postcard, int? currentLevel = null, string catname = null, Action onHide = null, Action onCompleted = null)
    {
      if (IsReady)
      {
        ShowInternal(postcard, currentLevel, catname, onHide, onCompleted);
        return;
      }

      // The closure captures the arguments, so each queued postcard keeps its own level and cat
      // name.
      postcardQueue.Enqueue(() => ShowInternal(postcard, currentLevel, catname, onHide, onCompleted));
    }

    private void ShowInternal(Postcard postcard, int? currentLevel = null, string catname = null, Action onHide = null, Action onCompleted = null)
    {
      this.postcard = postcard;
      // Without a name the placeholder "<CATNAME>" is stored and later passed through
      // Localizer.Get like a real name.
      this.catName = catname == null ? "<CATNAME>" : catname;
      // A null level falls back to the player's current level.
      this.currentLevel = currentLevel ?? LocalPlayer.Instance.Record.Level;

      Show(onHide, onCompleted);
      IsReady = false;
    }

    public override void Hide(Action onComplete = null)
    {
      // One queued postcard is shown per hide, so with two queued, IsReady stays false until the
      // second is hidden. The caller's onComplete runs after the next postcard has been started.
      base.Hide(() =>
      {
        if (postcardQueue.Count > 0)
        {
          postcardQueue.Dequeue()();
        }
        else
        {
          IsReady = true;
        }

        if (onComplete != null)
        {
          onComplete();
        }
      });
    }

    public override void UpdateData()
    {
      string message = Localizer.Get(postcard.dialogMessage);

      if (postcard.type == PostcardType.Mission)
      {
        message = message.Substitute("{CAT_NAME}", Localizer.Get(catName));
      }

      // A level of -1 leaves the "{CURRENT_LEVEL}" token unreplaced.
      if (postcard.type == PostcardType.LevelUp && currentLevel != -1)
      {
        message = message.Substitute("{CURRENT_LEVEL}", currentLevel.ToString());
      }

      messageLabel.text = message;

      titleLabel.text = Localizer.Get(postcard.dialogTitle);
      shareLabel.text = Localizer.Get(ShareMessage);
      shareButtonLabel.text = Localizer.Get(ShareButtonMessage).ToUpper();

      postcardImage.mainTexture = postcard.postcard;
    }

    private void HandleShareButtonClickEvent(GameObject go)
    {
    }

    private void SetButtonColor(GameObject button, Color color)
    {
      // Inactive children are included so hidden parts of the button get the same tint.
      UIWidget[] widgets = button.GetComponentsInChildren<UIWidget>(includeInactive: true);
      for (int i = 0, count = widgets.Length; i < count; i++)
      {
        widgets[i].color = color;
      }
    }

    public void HandleNetworkReachabilityEvent(NetworkReachabilityEvent ev)
    {
      if (shareButton)
      {
        SetButtonColor(shareButton, ev.Reachability == NetworkReachability.NotReachable ? Color.grey : Color.white);
      }
    }
  }
}
