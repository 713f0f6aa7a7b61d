using System;
using System.IO;
using CatHotel;
using UnityEngine;
using Xunit;

public class TouchAndAdTests : IDisposable
{
	public TouchAndAdTests()
	{
		Engine.Reset(Path.Combine(Path.GetTempPath(), "TouchAndAdTests"));
	}

	// Leaves no object of its bare scene behind for the tests that come after.
	public void Dispose()
	{
		Engine.Reset();
	}

	// One finger goes down in the middle of the screen, moves dx pixels sideways over four frames
	// and lifts; then the camera's momentum runs out.
	static void Pan(float dx)
	{
		var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
		Input.SetTouches(new Touch { fingerId = 0, position = centre, phase = TouchPhase.Began });
		Engine.Step();
		for (int i = 1; i <= 4; i++)
		{
			Input.SetTouches(new Touch { fingerId = 0, position = centre + new Vector2(dx * i / 4f, 0f), deltaPosition = new Vector2(dx / 4f, 0f), phase = TouchPhase.Moved });
			Engine.Step();
		}
		Input.SetTouches(new Touch { fingerId = 0, position = centre + new Vector2(dx, 0f), phase = TouchPhase.Ended });
		Engine.Step();
		Engine.Run(1f);
	}

	[Fact]
	public void OneFingerPanMovesTheCameraUntilTheWorldBounds()
	{
		var world = new GameObject("World").AddComponent<World>();
		world.bounds = new Rect(-30f, -30f, 60f, 60f);
		var cameraObject = new GameObject("Main Camera");
		cameraObject.AddComponent<Camera>();
		cameraObject.transform.position = new Vector3(0f, 10f, -10f);
		cameraObject.AddComponent<IsometricCamera>();
		var uiCamera = new GameObject("UI Camera");
		uiCamera.AddComponent<Camera>();
		uiCamera.AddComponent<UICamera>();
		var worldInput = new GameObject("World Input");
		worldInput.AddComponent<Collider>();
		worldInput.AddComponent<UIWorldInputHelper>();
		worldInput.AddComponent<UICameraInputHelper>();
		Engine.Step();
		Transform camera = cameraObject.transform;
		Vector3 start = camera.position;

		// Dragging the floor to the left moves the view to the right.
		Pan(-200f);
		Assert.True(camera.position.x > start.x + 1f);
		Assert.Equal(start.z, camera.position.z, 3);

		for (int i = 0; i < 10; i++)
			Pan(-200f);
		float atEdge = camera.position.x;
		Pan(-200f);
		Assert.Equal(atEdge, camera.position.x, 3);
		Assert.True(atEdge < world.bounds.xMax);
	}
}
