using rhyme;
using UnityEngine;
using Xunit;

namespace Tests
{
	// The engine stand-in keeps its objects and frame loop in static state, so its tests run one at a time.
	[CollectionDefinition("Engine", DisableParallelization = true)]
	public class EngineCollection { }

	[Collection("Engine")]
	public class EngineLoopTests
	{
		[Fact]
		public void TransformZShiftFollowsTheMainCameraThroughTheLoop()
		{
			GameObject cam = new GameObject("EngineLoopTests camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			cam.transform.position = new Vector3(0f, 0f, -10f);

			GameObject parent = new GameObject("EngineLoopTests parent");
			parent.transform.position = new Vector3(0f, 0f, 0f);
			GameObject go = new GameObject("EngineLoopTests shifted");
			go.transform.SetParent(parent.transform, false);
			go.transform.localPosition = new Vector3(1f, 0f, 0f);

			// Awake and OnEnable run on AddComponent: the shift is applied at once.
			TransformZShift shift = go.AddComponent<TransformZShift>();
			Assert.Same(cam.GetComponent<Camera>(), shift.targetCamera);
			Assert.Equal(new Vector3(1f, 0f, 0f), shift.basePosition);
			Vector3 expected = new Vector3(1f, 0f, 0f) + (new Vector3(-1f, 0f, -10f)).normalized * 0.25f;
			Assert.True(Vector3.Distance(expected, go.transform.localPosition) < 1e-4f);

			// Update keeps it pointed at the camera while the camera moves.
			cam.transform.position = new Vector3(0f, 10f, 1f);
			EngineLoop.Step(1f / 60f);
			expected = new Vector3(1f, 0f, 0f) + (new Vector3(-1f, 10f, 1f)).normalized * 0.25f;
			Assert.True(Vector3.Distance(expected, go.transform.localPosition) < 1e-4f);

			// Deactivating the parent runs OnDisable, which puts the object back and drops the camera.
			parent.SetActive(false);
			Assert.Equal(new Vector3(1f, 0f, 0f), go.transform.localPosition);
			Assert.Null(shift.targetCamera);
			EngineScenes.Clear();
		}
	}
}
