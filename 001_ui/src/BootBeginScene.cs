/*
 * Boot scene that shows the connect indicator and its text, plays the indicator's animation in
 * Awake, then hides the indicator in Start and loads the DebugLogin scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BootBeginScene : MonoBehaviour
{
	public GameObject connect;

	public GameObject tex;

	private void Awake()
	{
		if (connect != null)
		{
			if (!connect.activeSelf)
			{
				connect.SetActive(value: true);
				tex.SetActive(value: true);
			}
			Animation animation = connect.GetComponent<Animation>();
			animation.Play();
		}
	}

	private IEnumerator Start()
	{
		// connect is checked for null here, as in Awake.
		if (connect != null)
		{
			connect.SetActive(value: false);
		}
		// Loading in single mode replaces this scene, so Update never gets a meaningful turn here.
		SceneManager.LoadScene("DebugLogin");
		yield break;
	}

	private void Update()
	{
	}
}
