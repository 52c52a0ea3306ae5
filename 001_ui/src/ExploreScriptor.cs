/*
 * Adds explore-specific commands to the Scriptor script engine. Each command pops its arguments
 * from m_script, finds or creates a UI object and binds it to a script variable name through
 * setValue, wrapped in the matching ScriptorVariable type. Handled commands return 1 and bad
 * arguments or failures return -1. Async creations call onCreateObject in their completion
 * callback. Unknown commands fall through to the base class.
 */
using Explore;
using System;
using ui.common;
using UnityEngine;

public class ExploreScriptor : Scriptor {
	protected override int execFunctionCommand(string command)
	{
		if (command.CompareTo("Explore_Talk") == 0)
		{
			string name = this.m_script.popString(string.Empty);
			string windowName = "Explore_ChrWindow";
			if (name == null)
			{
				return -1;
			}
			GameObject talkWindow = null;
			// Prefers the stage's NPC window, then an object found by name, and creates the window
			// only when neither exists.
			if (TSceneBaseBehaviourSingleton<Explore_StageAction>.instance != null)
			{
				talkWindow = TSceneBaseBehaviourSingleton<Explore_StageAction>.instance.m_NPCMsgWindow.gameObject;
			}
			else
			{
				talkWindow = GameObject.Find(windowName);
			}
			if (talkWindow == null)
			{
				// On this path 1 is returned at once and the name is bound later in the callback;
				// the flag passed is true for a new object and false for an existing one.
				base.create2DObject("Explore_ChrWindow", Global.getAnchor(Global.ANCHOR.LB).transform, delegate(GameObject obj)
				{
					this.onCreateObject();
					if (obj == null)
					{
						return;
					}
					this.setValue(name, new ScriptorVariableExploreTalk(obj, true));
					obj.gameObject.SetActive(false);
				});
			}
			else
			{
				if (!this.setValue(name, new ScriptorVariableExploreTalk(talkWindow, false)))
				{
					return -1;
				}
				talkWindow.gameObject.SetActive(false);
			}
			return 1;
		}
		if (command.CompareTo("Explore_Treasure") == 0)
		{
			string treasureName = "Treasure Box";
			string name = this.m_script.popString(string.Empty);
			// Arguments are popped as the name first, then an optional number; when the number is
			// missing the rank becomes 0.
			ScriptorVariableNumber scriptorVariableNumber = this.popScriptValue<ScriptorVariableNumber>();
			if (name == null)
			{
				return -1;
			}
			int rank = 0;
			if (scriptorVariableNumber != null)
			{
				rank = scriptorVariableNumber.getInt();
			}
			GameObject treasure = new GameObject(treasureName);
			Explore_Treasure explore_Treasure = treasure.AddComponent<Explore_Treasure>();
			// onCreateObject is called both in the success callback and on the failure path below.
			base.addWaitAsync();
			if (!explore_Treasure.Create((EXPLORE_TREASURE_RANK)rank, delegate(GameObject obj)
			{
				this.onCreateObject();
				this.setValue(name, new ScriptorVariableExploreTreasure(treasure, true));
			}))
			{
				this.onCreateObject();
				return -1;
			}
			return 1;
		}
		else if (command.CompareTo("Explore_CardGet") == 0)
		{
			string name = this.m_script.popString(string.Empty);
			if (name == null)
			{
				return -1;
			}
			// Card and sphere prefabs attach under the center anchor's Link_Card child, and the
			// renderer is created only after the name is bound.
			base.create2DObject("Card/Card10_00", Global.getAnchor(Global.ANCHOR.C).transform.Find("Link_Card"), delegate(GameObject obj)
			{
				this.onCreateObject();
				this.setValue(name, new ScriptorVariableExploreCardGet(obj, true));
				CardImage cardImage = null;
				cardImage = obj.GetComponent<CardImage>();
				if (cardImage != null)
				{
					cardImage.CreateRenderer(null);
				}
			});
			return 1;
		}
		else if (command.CompareTo("Explore_SphereGet") == 0)
		{
			string name = this.m_script.popString(string.Empty);
			if (name == null)
			{
				return -1;
			}
			base.create2DObject("Sphere/Sphere10_00", Global.getAnchor(Global.ANCHOR.C).transform.Find("Link_Card"), delegate(GameObject obj)
			{
				this.onCreateObject();
				this.setValue(name, new ScriptorVariableExploreSphereGet(obj, true));
				CardImage cardImage = null;
				cardImage = obj.GetComponent<CardImage>();
				if (cardImage != null)
				{
					cardImage.CreateRenderer(null);
				}
			});
			return 1;
		}
		else if (command.CompareTo("Explore_CrystalGet") == 0)
		{
			string name = this.m_script.popString(string.Empty);
			if (name == null)
			{
				return -1;
			}
			// Crystal and item commands share the same prefab and variable type.
			base.create2DObject("Item/Item10_00", Global.getAnchor(Global.ANCHOR.C).transform.Find("Link_Item"), delegate(GameObject obj)
			{
				this.onCreateObject();
				this.setValue(name, new ScriptorVariableExploreItemGet(obj, true));
			});
			return 1;
		}
		else if (command.CompareTo("Explore_ItemGet") == 0)
		{
			string name = this.m_script.popString(string.Empty);
			if (name == null)
			{
				return -1;
			}
			base.create2DObject("Item/Item10_00", Global.getAnchor(Global.ANCHOR.C).transform.Find("Link_Item"), delegate(GameObject obj)
			{
				this.onCreateObject();
				this.setValue(name, new ScriptorVariableExploreItemGet(obj, true));
			});
			return 1;
		}
		else if (command.CompareTo("Explore_ItemGetNum") == 0)
		{
			string name = this.m_script.popString(string.Empty);
			if (name == null)
			{
				return -1;
			}
			base.create2DObject("Explore_GetItemNum", Global.getAnchor(Global.ANCHOR.C).transform, delegate(GameObject obj)
			{
				this.onCreateObject();
				this.setValue(name, new ScriptorVariableExploreGetItemNum(obj, true));
			});
			return 1;
		}
		else
		{
			if (command.CompareTo("Explore_GetItemSet") == 0)
			{
				// Requires the stage action and its get_item_set panel. "In" calls uiInOut(true),
				// "Out" calls uiInOut(false) and "Update" calls update(true); any other value, or
				// none, returns -1.
				Explore_StageAction stageAction = TSceneBaseBehaviourSingleton<Explore_StageAction>.instance;
				if (stageAction == null)
				{
					return -1;
				}
				if (stageAction.get_item_set == null)
				{
					return -1;
				}
				string action = this.m_script.popString(string.Empty);
				if (action != null)
				{
					if (!(action == "In"))
					{
						if (!(action == "Out"))
						{
							if (!(action == "Update"))
							{
								return -1;
							}
							stageAction.get_item_set.update(true);
							return 1;
						}
						else
						{
							stageAction.get_item_set.uiInOut(false);
						}
					}
					else
					{
						stageAction.get_item_set.uiInOut(true);
					}
					return 1;
				}
				return -1;
			}
			// Commands not listed here are handled by the base Scriptor.
			return base.execFunctionCommand(command);
		}
	}
}
