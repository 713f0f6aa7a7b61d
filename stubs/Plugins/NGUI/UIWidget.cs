// Stand-in for the UI widget library: UIWidget, the base of everything drawn (here nothing is drawn; the values are kept).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	Transform mTrans;
	GameObject mGo;

	public Transform cachedTransform
	{
		get
		{
			if (mTrans == null)
				mTrans = transform;
			return mTrans;
		}
	}

	public GameObject cachedGameObject
	{
		get
		{
			if (mGo == null)
				mGo = gameObject;
			return mGo;
		}
	}

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public float alpha
	{
		get { return mColor.a; }
		set
		{
			Color c = mColor;
			c.a = value;
			mColor = c;
		}
	}

	public int width
	{
		get { return mWidth; }
		set { mWidth = value; }
	}

	public int height
	{
		get { return mHeight; }
		set { mHeight = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set { mPivot = value; }
	}

	/// <summary>
	/// Where the pivot sits inside the widget: (0,0) bottom left, (1,1) top right.
	/// </summary>
	public Vector2 pivotOffset
	{
		get
		{
			int column = (int)mPivot % 3;
			int row = (int)mPivot / 3;
			return new Vector2(column * 0.5f, 1f - row * 0.5f);
		}
	}

	/// <summary>
	/// Active, enabled and not faded out (its own and its panel's alpha).
	/// </summary>
	public bool isVisible
	{
		get
		{
			if (!isActiveAndEnabled)
				return false;
			UIPanel panel = UIPanel.Find(cachedTransform);
			float a = mColor.a * (panel != null ? panel.alpha : 1f);
			return a > 0.001f;
		}
	}

	/// <summary>
	/// The widget's four corners in its own transform's space: bottom left, top left, top right, bottom right.
	/// </summary>
	internal Vector3[] localCorners
	{
		get
		{
			Vector2 po = pivotOffset;
			float x0 = -po.x * mWidth;
			float y0 = -po.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			return new Vector3[] { new Vector3(x0, y0, 0f), new Vector3(x0, y1, 0f), new Vector3(x1, y1, 0f), new Vector3(x1, y0, 0f) };
		}
	}

	/// <summary>
	/// Snaps the widget to whole pixels: rounds its local position and resets its scale to one.
	/// </summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = cachedTransform.localPosition;
		cachedTransform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), pos.z);
		cachedTransform.localScale = Vector3.one;
	}

	public Vector3 worldCenter
	{
		get
		{
			Vector2 po = pivotOffset;
			return cachedTransform.TransformPoint(new Vector3((0.5f - po.x) * mWidth, (0.5f - po.y) * mHeight, 0f));
		}
	}
}
