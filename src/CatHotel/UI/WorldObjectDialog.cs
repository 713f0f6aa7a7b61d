/*
 * Keeps a dialog pinned over a world object. Each LateUpdate projects the object's overlay target
 * through the main camera to viewport space, maps that into the UI camera's world space, moves the
 * root there, then clamps it inside the enclosing panel. Nothing moves while CurrentWorldObject or
 * the UI camera is missing.
 */
using UnityEngine;

namespace CatHotel.UI
{
	[AddComponentMenu("")]
	public abstract class WorldObjectDialog<DialogType, WorldObjectType> : AbstractDialog<DialogType>
			where DialogType : CachedMonoBehaviour, ISingleton
			where WorldObjectType : WorldObject
	{
		protected UICamera uiCamera;
		private UIWidget[] widgets;
		public WorldObjectType CurrentWorldObject { get; protected set; }
		private UIPanel panel;
		
		public abstract void Show(WorldObjectType worldObject, System.Action onHide, System.Action onCompleted);

		#region my MonoBehaviour functions
		
		protected override void OnAwake()
		{
			base.OnAwake();

			uiCamera = UICamera.FindCameraForLayer(cachedGameObject.layer);
		}
		
		protected void LateUpdate()
		{
			UpdatePosition();
		}
		
		public override void UpdateData()
		{
			// Inactive children are skipped.
			widgets = GetComponentsInChildren<UIWidget>(false);
		}
		
		#endregion
		
		#region functions
		
		protected virtual void UpdatePosition()
		{
			if (CurrentWorldObject && uiCamera)
			{
				Vector3 viewportPoint = Camera.main.WorldToViewportPoint(CurrentWorldObject.OverlayTarget.position);
				// Keeps the dialog's current depth, so only x and y follow the projected point.
				viewportPoint.z = cachedTransform.position.z;
				
				Vector3 worldPoint = uiCamera.camera.ViewportToWorldPoint(viewportPoint);
				
				root.transform.position = worldPoint;
				
				CheckBounds();
			}			
		}
		
		protected void CheckBounds()
		{
			if (! panel)
			{
				// Looked up once from root's parent and cached for later frames.
				panel = UIPanel.Find(root.parent);
			}
			
			if (panel)
			{
				Bounds b = NGUIMath.CalculateRelativeWidgetBounds(cachedTransform, root);
				panel.ConstrainTargetToBounds(root, ref b, true);
			}
		}
		
		#endregion
	}
}
