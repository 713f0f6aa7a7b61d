/*
 * Checks that a touch tap seen by the UI camera runs the yes/no dialog's accept callback and
 * starts hiding it, but only when the tap lands on the accept button. Each test rebuilds the
 * engine in a fresh temporary folder. The menu and dialog singletons have their statics cleared
 * before and after each test, so set-up from one test never leaks into another. Tap needs two
 * engine steps because the touch's Began and Ended phases must arrive in separate frames.
 */
using System;
using System.IO;
using System.Reflection;
using CatHotel.UI;
using UnityEngine;
using Xunit;

public class UIWidgetTests : IDisposable
{
	public UIWidgetTests()
	{
		// Deletes any folder left by an earlier run, so Engine.Reset starts from an empty
		// directory.
		string path = Path.Combine(Path.GetTempPath(), "UIWidgetTests");
		if (Directory.Exists(path))
		{
			Directory.Delete(path, true);
		}
		Engine.Reset(path);
		// Singletons keep their first instance's set-up in statics; the test starts without one.
		ResetSingleton<MenuManager>();
		ResetSingleton<UIMessageBoxYesNo>();
	}

	// Leaves no set-up singleton behind for the tests that come after.
	public void Dispose()
	{
		ResetSingleton<MenuManager>();
		ResetSingleton<UIMessageBoxYesNo>();
	}

	private static void ResetSingleton<T>() where T : MonoBehaviour, ISingleton
	{
		// The statics sit on the generic base closed over T, so each singleton type has its own
		// pair to clear.
		Type type = typeof(MonoBehaviourSingleton<T>);
		type.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		type.GetProperty("IsInitialized", BindingFlags.Static | BindingFlags.Public).SetValue(null, false);
	}

	private static void SetField(object target, string name, object value)
	{
		target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
	}

	// A finger goes down at the screen point in one frame and is lifted in the next.
	private static void Tap(Vector3 screenPoint)
	{
		Vector2 position = new Vector2(screenPoint.x, screenPoint.y);
		Input.SetTouches(new Touch { fingerId = 0, position = position, phase = TouchPhase.Began });
		Engine.Step();
		Input.SetTouches(new Touch { fingerId = 0, position = position, phase = TouchPhase.Ended });
		Engine.Step();
	}

	[Fact]
	public void TapOnTheAcceptButtonThroughTheUICameraRunsTheDialogsClickHandler()
	{
		int uiLayer = LayerMask.NameToLayer("UI");
		var cameraObject = new GameObject("UICamera");
		cameraObject.transform.position = new Vector3(0f, 0f, -10f);
		UICamera uiCamera = cameraObject.AddComponent<UICamera>();
		Camera cam = uiCamera.cachedCamera;
		cam.orthographic = true;
		cam.orthographicSize = 1f;
		// Only the UI layer is rendered by this camera; the dialog and its button are put on that
		// same layer below.
		cam.cullingMask = 1 << uiLayer;

		new GameObject("MenuManager").AddComponent<MenuManager>();

		// The dialog wires its accept button in Awake.
		var dialogObject = new GameObject("MessageBoxYesNo");
		dialogObject.layer = uiLayer;
		// Kept inactive so Awake waits until acceptButton is assigned; SetActive(true) then runs
		// it with the button in place.
		dialogObject.SetActive(false);
		UIMessageBoxYesNo dialog = dialogObject.AddComponent<UIMessageBoxYesNo>();
		var accept = new GameObject("AcceptButton");
		accept.layer = uiLayer;
		accept.transform.parent = dialogObject.transform;
		accept.transform.localPosition = new Vector3(0.5f, -0.5f, 0f);
		accept.transform.localScale = new Vector3(0.4f, 0.2f, 0.1f);
		accept.AddComponent<Collider>();
		SetField(dialog, "acceptButton", accept);
		dialogObject.SetActive(true);

		bool accepted = false;
		// The step lets the dialog finish showing before any tap arrives.
		dialog.Show("headline", "text", MessageBoxButtons.Yes, () => accepted = true, null, false);
		Engine.Step();

		// Beside the button nothing is hit.
		Tap(cam.WorldToScreenPoint(new Vector3(-0.5f, 0.5f, 0f)));
		Assert.False(accepted);

		Tap(cam.WorldToScreenPoint(accept.transform.position));
		Assert.True(accepted);
		// Clicking accept also starts the dialog's hide.
		Assert.True(dialog.IsHiding);
		Assert.Empty(Engine.Exceptions);
	}
}
