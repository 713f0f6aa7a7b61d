using System.IO;
using System.Reflection;
using CatHotel;
using GameStart;
using UnityEngine;
using Xunit;

/// <summary>
/// The world camera's turns and reset, and the world input's touch recognizers, on the start's scene.
/// </summary>
public class CameraAndInputTests
{
	private static FieldInfo Private(System.Type type, string name)
	{
		return type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
	}

	// A camera set up at a yaw of 45 turns left onto -45, the next step of its grid.
	[Fact]
	public void RotatingLeftBelowZero_EndsOnTheNextYawOfTheGrid()
	{
		DayAndProgressTests.StartAfterTutorial(new StringWriter());
		IsometricCamera camera = IsometricCamera.Instance;
		Private(typeof(IsometricCamera), "defaultRotationY").SetValue(camera, 45f);
		camera.TargetRotation = new Vector3(45f, 45f, 0f);

		camera.RotateCamera(-1);
		Engine.Run(1f);

		Assert.Equal(-45f, camera.TargetRotation.y, 3);
		Assert.Equal(315f, camera.transform.eulerAngles.y, 1);
		Engine.Quit();
	}

	// The night's reset during a zoom brings a turned camera back to its first view, with no tween left.
	[Fact]
	public void Reset_AfterATurnAndDuringAZoom_RestoresTheFirstViewAndEndsTweening()
	{
		DayAndProgressTests.StartAfterTutorial(new StringWriter());
		IsometricCamera camera = IsometricCamera.Instance;
		Quaternion first = camera.transform.rotation;
		camera.RotateCamera(1);
		Engine.Run(1f);
		camera.ZoomTo(camera.MinDistance);
		Engine.Step();

		camera.DoReset();
		Engine.Step();

		Assert.False(camera.IsTweening);
		Assert.True(Quaternion.Angle(first, camera.transform.rotation) < 0.1f);
		Engine.Quit();
	}

	// The world input object going with its scene takes its pan and pinch off the touch library.
	[Fact]
	public void DestroyingTheWorldInput_RemovesItsRecognizers()
	{
		Game game = DayAndProgressTests.StartAfterTutorial(new StringWriter());
		UICameraInputHelper helper = UICameraInputHelper.Instance;
		TKPanRecognizer pan = (TKPanRecognizer)Private(typeof(UICameraInputHelper), "panRecognizer").GetValue(helper);
		TKPinchRecognizer pinch = (TKPinchRecognizer)Private(typeof(UICameraInputHelper), "pinchRecognizer").GetValue(helper);

		Object.Destroy(helper.gameObject);
		game.Run("wait 1");
		game.Run("swipe left");
		game.Run("pinch out");

		Assert.False(TouchKit.instance.ContainsRecognizer(pan));
		Assert.False(TouchKit.instance.ContainsRecognizer(pinch));
		Assert.Empty(Engine.Exceptions);
		Engine.Quit();
	}
}
