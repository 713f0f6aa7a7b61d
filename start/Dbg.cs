using CatHotel;
using CatHotel.MiniGames;
using UnityEngine;
namespace GameStart
{
	public static class Dbg
	{
		public static void Print(System.IO.TextWriter o)
		{
			o.WriteLine("step " + TutorialManager.Instance.CurrentTutorialStep + " minigame " + (MiniGameManager.Instance.CurrentMiniGame == null ? "none" : MiniGameManager.Instance.CurrentMiniGame.GetType().Name));
			Camera cam = Camera.main;
			o.WriteLine("main cam " + cam.name + " pos " + cam.transform.position + " fwd " + cam.transform.forward + " enabled " + cam.isActiveAndEnabled);
			foreach (CatAgent c in Object.FindObjectsOfType<CatAgent>())
			{
				Vector3 s = cam.WorldToScreenPoint(c.transform.position);
				Collider col = c.GetComponent<Collider>();
				o.WriteLine("collider " + (col ? col.enabled + " " + col.bounds.center + " " + col.bounds.size + " layer " + c.gameObject.layer + " active " + c.gameObject.activeInHierarchy : "none"));
				RaycastHit h;
				o.WriteLine("ray hit " + (Physics.Raycast(cam.ScreenPointToRay(s), out h, 1000f, -1) ? SceneKit.PathOf(h.collider.transform) : "nothing"));
				o.WriteLine("cat " + SceneKit.PathOf(c.transform) + " at " + c.transform.position + " screen " + s + " state " + c.CurrentCatState);
			}
			UICamera ui = UICamera.FindCameraForLayer(5);
			Camera uc = ui.cachedCamera;
			o.WriteLine("ui cam " + uc.transform.position + " fwd " + uc.transform.forward + " ortho " + uc.orthographic + " size " + uc.orthographicSize + " rect " + uc.pixelRect + " active " + ui.isActiveAndEnabled);
			Ray r = uc.ScreenPointToRay(new Vector3(640, 360, 0));
			o.WriteLine("ui ray " + r.origin + " " + r.direction);
			foreach (RaycastHit hh in Physics.RaycastAll(r, 1000f, 1 << 5)) o.WriteLine("  ui hit " + SceneKit.PathOf(hh.collider.transform));
			o.WriteLine("fallThrough " + (UICamera.fallThrough ? UICamera.fallThrough.name : "null"));
			o.WriteLine("helper paused " + (UIWorldInputHelper.Current ? UIWorldInputHelper.Current.IsPaused.ToString() : "none"));
			foreach (System.Exception e in Engine.Exceptions) o.WriteLine("EXC " + e.GetType().Name + " " + e.Message);
		}
	}
}
