using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Code.Components.Interface.InputControl;
using TeamUtility.IO;
using UnityEngine;
using Xunit;

namespace Tests.Client
{
	/// <summary>
	/// The galaxy map camera driven by input: the pointer at a screen edge and the zoom axis bound
	/// through the camera's input context, frames run by the engine stand-in.
	/// </summary>
	[Collection("Engine")]
	public class CameraTests
	{
		/// <summary>
		/// Sets a field the scene would have serialized.
		/// </summary>
		private static void Wire(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
		}

		private static void Frames(int count)
		{
			for (var i = 0; i < count; i++)
			{
				EnginePlayer.Frame(0.02f);
			}
		}

		[Fact]
		public void ThePointerAtTheTopEdgeMovesTheCameraAndTheZoomAxisZoomsItOnlyUpToItsBounds()
		{
			var input = new GameObject("Input");
			var manager = input.AddComponent<InputEventManager>();
			var controller = input.AddComponent<InputController>();
			Wire(controller, "_inputEventManager", manager);
			Frames(1);

			var cameraObject = new GameObject("Camera");
			var camera = cameraObject.AddComponent<RtsCamera>();
			var control = cameraObject.GetComponent<RtsCameraControl>();
			camera.MainCam = cameraObject.AddComponent<Camera>();
			camera.MinDistance = 10;
			camera.MaxDistance = 50;
			camera.Distance = 30;
			camera.UseLimits = true;
			camera.MinBounds = new Vector3(-5, 0, -5);
			camera.MaxBounds = new Vector3(5, 0, 5);
			camera.MaxTilt = 90;
			control.AllowScreenEdgeMove = true;
			control.ScreenEdgeBorderWidth = 10;
			control.MoveSpeedClose = control.MoveSpeedFar = 100;
			control.AllowZoom = true;
			control.ZoomSpeedClose = control.ZoomSpeedFar = 1;
			var zoom = new InputEvent("Zoom") { eventType = InputEventType.Axis, axisName = "Mouse ScrollWheel", onAxis = new InputEvent.AxisEvent() };
			zoom.onAxis.AddListener(control.MouseZoom);
			control.InputContext = cameraObject.AddComponent<InputContext>();
			Wire(control.InputContext, "_inputEvents", new List<InputEvent> { zoom });
			var pointer = Input.mousePosition;
			try
			{
				Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height - 1, 0);
				Frames(10);

				// It moves forward and stops at its bounds.
				Assert.Equal(5f, camera.LookAt.z);
				Assert.Equal(0f, camera.LookAt.x, 3);

				Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
				// The wheel turns far in: the manager holds the camera's zoom event once its
				// context is assigned.
				manager.InputEvents.Single(e => e.name == "Zoom").onAxis.Invoke(100);
				Frames(1);

				Assert.Equal(10f, camera.Distance);
				Assert.Equal(10f, Vector3.Distance(camera.transform.position, camera.LookAt), 3);
			}
			finally
			{
				Input.mousePosition = pointer;
				Object.DestroyImmediate(cameraObject);
				Object.DestroyImmediate(input);
			}
		}
	}
}
