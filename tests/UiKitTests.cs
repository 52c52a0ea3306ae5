using UnityEngine;
using Xunit;

namespace Tests
{
	[Collection("Engine")]
	public class UiKitTests
	{
		// Stands where the inspector points a ButtonEvents notify entry.
		public class ClickReceiver : MonoBehaviour
		{
			public GameObject sender;
			void onButtonClicked(GameObject go) { sender = go; }
		}

		[Fact]
		public void ClickOnButtonEventsReachesItsNotifyTarget()
		{
			var button = new GameObject("button");
			var events = button.AddComponent<ui.common.ButtonEvents>();
			var receiver = new GameObject("receiver").AddComponent<ClickReceiver>();
			events.click_evt = new ui.common.ButtonEvents.EventData();
			events.click_evt.notify_list.Add(new ui.common.ButtonEvents.EventData.Notify { target = receiver.gameObject, func_name = "onButtonClicked" });

			// The first frame runs ButtonEvents.Start, which wires its UIButtonMessages.
			EngineLoop.Step(0.016f);
			Assert.Equal(6, button.GetComponents<UIButtonMessage>().Length);

			// What the event camera sends to the object under a released tap.
			button.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);

			Assert.Same(button, receiver.sender);
		}
	}
}
