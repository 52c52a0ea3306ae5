using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Moves the window to the serialized position on its first frame.
/// </summary>
public class NaviWindow : INSMonoBehaviour
{
	[SerializeField]
	public Transform window;

	[SerializeField]
	public Vector3 pos;

	// Start is called before the first frame update
	void Start()
	{
		window.localPosition = pos;
	}

	// Update is called once per frame
	void Update()
	{

	}
}
