// Stand-in for the UI kit's slider (NGUI UISlider); keeps a 0..1 value and sends functionName with it to eventReceiver on change.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	[SerializeField] GameObject eventReceiver;
	[SerializeField] string functionName = "";

	[SerializeField] float rawValue = 1f;

	public float sliderValue
	{
		get { return rawValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (Mathf.Approximately(rawValue, v)) return;
			rawValue = v;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			{
				eventReceiver.SendMessage(functionName, rawValue, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
