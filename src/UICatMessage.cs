/*
 * A floating message with a label and an icon. Bounce waits for the given delay, fades every child
 * widget to transparent and moves the root to a fixed local height over 0.5s. It then calls the
 * callback and returns the object to the pool. OnReturnedToPool puts back the starting position
 * and full alpha.
 */
using UnityEngine;
using CatHotel;

public class UICatMessage : AnchorTransform {

    [SerializeField]
	private Transform root;
    [SerializeField]
    private UILabel label;
    [SerializeField]
	private UISprite image;
	
	/// <summary>
	/// Starts as an empty array so setting Alpha before Awake runs does not throw.
	/// </summary>
	private UIWidget[] widgets = new UIWidget[0];
	private float alpha = 1f;
	
	#region Properties
	
	/// <summary>
	/// Setting Alpha pushes the value to every cached widget. The fade tween relies on this.
	/// </summary>
	public float Alpha {
		get { return this.alpha; }
		set {
			alpha = value;
			foreach (UIWidget widget in widgets) {
				widget.alpha = alpha;
			}
		}
	}

	#endregion
	
	#region Mono Functions

    private Vector3? initialTextPosition;

    protected override void Awake () {
        base.Awake ();
        if (!initialTextPosition.HasValue)
            initialTextPosition = root.localPosition;
        // Passing true also collects widgets on inactive children.
        widgets = GetComponentsInChildren<UIWidget>(true);
		
		Alpha = 1f;
    }
	
	#endregion
	
	#region Public Functions
	
	public void UpdateData (string message, SerializedSprite icon) {
        label.text = message;
        // A null icon keeps the previously shown sprite.
        if (icon != null)
		    image.ApplySerializedSprite(icon);
	}
	
	public void Bounce (float time, System.Action onCompleted = null) {
        // floatProp drives the Alpha property by name, so each tween step goes through its setter.
        Go.to(this, 0.5f, new GoTweenConfig().floatProp("Alpha", 0f, false).setDelay(time));
        // The target is absolute: local (0,100,0), not 100 units above the starting position.
        Go.to(root, 0.5f, new GoTweenConfig().localPosition(Vector3.up * 100, isRelative: false)
		    .setDelay(time)
            .onComplete(t => {
                if (onCompleted != null)
                    onCompleted();
                // The callback runs before the object goes back to the pool.
                cachedGameObject.ReturnToPool();
            }));
	}
	
	#endregion

    private void OnReturnedToPool () {
        if (initialTextPosition.HasValue)
            root.localPosition = initialTextPosition.Value;
		Alpha = 1f;
    }

}
