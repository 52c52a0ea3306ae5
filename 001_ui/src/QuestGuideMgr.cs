/*
 * Places tutorial pointer effects on screen objects for the player's current quest and exposes the
 * flags those guides carry. SetupGuide asks QuestGuideContainer for the guides that match the
 * quest id, progress, page and scene name, attaches a pointer under each target it finds and
 * collects their flags. update, run per frame, then shows the pointer of at most one guide at a
 * time. ClearGuide, used by both setup and release, destroys old pointers and empties the flags,
 * so HasFlag reflects only the last setup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using proto;

public class QuestGuideMgr : TSingleton<QuestGuideMgr>
{
	/// <summary>
	/// Pairs a pointer GameObject, created as a child of its target, with its guide, and tracks
	/// when that target turns active.
	/// </summary>
	class GUideObject
	{
		public GameObject pointer;
		public QuestGuide guide;

		//　フォーカス消失直後はすぐに見えなくせず、フォーカスが戻ってくる可能性を見て非表示にする処理をする時間
		static readonly float FeverTime = 1f;

		// ポインターの表示切替
		public void EffectVisible(bool _active)
		{
			foreach(Transform child in pointer.transform)
			{
				child.gameObject.SetActive(_active);
			}
		}
		public Transform TargetRect
		{
			get
			{
				return pointer.transform.parent; 
			}
		}

		public float feverTime = 0f;
		public bool before = true;
		bool _visible = false;
		/// <summary>
		/// When the target's activeInHierarchy changes from false to true, opens a one-second
		/// real-time window (FeverTime) during which visibleTimeout stays true.
		/// </summary>
		public void Update()
		{
			bool current = TargetRect.gameObject.activeInHierarchy;
			if(current != _visible)
			{
				if(current)
				{
					feverTime = Time.realtimeSinceStartup + FeverTime;
				}
			}

			_visible = current;
		}
		public bool visiblePointer
		{
			get
			{
				return _visible;
			}
			private set
			{
				_visible = value;
			}
		}

		public bool visibleTimeout
		{
			get
			{
				return feverTime >= Time.realtimeSinceStartup;
			}
		}
	}

	/// <summary>
	/// The first quest in the home notification info, or null when there is none; QuestID then
	/// reads 0 and Progress reads RECEIVE.
	/// </summary>
	private proto.QuestProgress CurrentQuest
	{
		get
		{
			proto.HomeNotificationInfo result = TSingleton<GameMgr>.Instance.NotificationInfo;
			if (result == null || result.quest_progress == null) {
				return null;
			}
			return result.quest_progress.ElementAtOrDefault(0);
		}
	}
	
	public int QuestID
	{
		get
		{
			if (CurrentQuest != null) {
				return CurrentQuest.questid;
			}
			return 0;
		}
	}

	public QUEST_PROGRESS_TYPE Progress
	{
		get
		{
			if (CurrentQuest != null) {
				return (QUEST_PROGRESS_TYPE)CurrentQuest.progress;
			}
			return QUEST_PROGRESS_TYPE.RECEIVE;
		}
	}

	private List<QuestGuide.Flags> flags = new List<QuestGuide.Flags>();

	public bool HasFlag(QuestGuide.Flags flag)
	{
		return flags.Contains(flag);
	}
	
	List<GUideObject> pointers = new List<GUideObject>();

	public bool initialize()
	{
		release();

		return true;
	}
	
	public void release()
	{
		ClearGuide();
		camera = null;
	}

	UnityEngine.Camera camera;

	/// <summary>
	/// The pointer is an empty child named after the target with "_pointer" appended, holding the
	/// finger and tap effects at the guide's offsets; an effect is skipped if its creation returns
	/// null.
	/// </summary>
	GUideObject CreatePointerObject(QuestGuide guide, GameObject target)
	{
		GUideObject result = new GUideObject();
		
		GameObject guideObject = new GameObject(target.name + "_pointer");
		guideObject.transform.SetParent(target.transform, false);

		// 指アイコン
		var finger = TSingleton<EffectMgr>.Instance.create2DAsync(
				"ef_Cmn_TutorialTap00", guideObject.transform);
		if(finger != null)
		{
			finger.transform.localPosition = new Vector3(
					guide.fingerOffset.x, guide.fingerOffset.y,
					Global.getLayerZ(Global.LAYER.N_FX_TUTORIAL));
			finger.transform.SetParent(guideObject.transform, false);
		}

		// タッチエフェクト
		var tap = TSingleton<EffectMgr>.Instance.create2DAsync(
				"ef_Cmn_TutorialTap01", guideObject.transform);
		if(tap != null)
		{
			tap.transform.localPosition = new Vector3(
					guide.touchOffset.x, guide.touchOffset.y,
					Global.getLayerZ(Global.LAYER.N_FX_TUTORIAL));
			tap.transform.SetParent(guideObject.transform, false);
		}
		
		result.pointer = guideObject;
		result.guide = guide;
		return result;
	}

	private void ClearGuide()
	{
		foreach (var i in pointers)
		{
			UnityEngine.Object.Destroy(i.pointer);
		}
		pointers.Clear();
		flags.Clear();
	}

	/// <summary>
	/// True when the container yields at least one guide for the current quest, progress, page and
	/// scene.
	/// </summary>
	public bool HasGuide(int page = 0)
	{
		bool res = false;
		var sceneName = scene.SimpleSceneMgr.SCENE_NAME[
			TSingleton<scene.SimpleSceneMgr>.Instance.nowSceneID];
		TSingleton<QuestGuideContainer>.Instance.EachQuestGuide(QuestID, Progress, page, sceneName,
		(QuestGuide data) =>
		{
			res = true;
			return;
		});
		return res;
	}

	public void SetupGuide(int page = 0)
	{
		if (TSingleton<QuestGuideContainer>.Instance == null)
		{
			return;
		}
		
		ClearGuide();
		
		var sceneName = scene.SimpleSceneMgr.SCENE_NAME.ElementAtOrDefault(
			TSingleton<scene.SimpleSceneMgr>.Instance.nowSceneID);
		TSingleton<QuestGuideContainer>.Instance.EachQuestGuide(QuestID, Progress, page, sceneName,
		(QuestGuide data) =>
		{
			// A guide with no target name, or whose target is not found, adds no pointer but still
			// adds its flag.
			if(!string.IsNullOrEmpty(data.target))
			{
				var target = GameObject.Find(data.target);
				if (target != null)
				{
					pointers.Add(CreatePointerObject(data, target));
				}
			}
			if(data.flag != null)
			{
				flags.Add(data.flag.Value);
			}
			return;
		});
		// Sorted by descending priority, so update reaches the highest-priority pointer first.
		pointers.Sort((a, b) => 
		{
			return b.guide.priority.CompareTo(a.guide.priority);
		});
	}
	

	public void update()
	{
		// Fetched lazily and dropped by release, so the UI camera is looked up again after
		// reinitialization.
		if(camera == null)
		{
			camera = Global.getUICamera();
		}

		// 削除
		pointers.RemoveAll(currentObj => currentObj.pointer == null);

		// 画面ないやつ
		Rect screenRect = new Rect(Vector2.zero, new Vector2(Global.SCREEN_W, Global.SCREEN_H));
		bool first = true;
		foreach(GUideObject current in pointers)
		{
			current.Update();
			
			Vector3 pos = camera.WorldToScreenPoint(current.TargetRect.position);

			// Only the first qualifying entry is shown; later entries still inside their
			// one-second window enter this branch with first already false and are hidden. With
			// priorities 5 and 3 both on screen, 5 is shown and 3 hidden; if 5's target is
			// inactive and outside its window, 3 is shown instead.
			if(current.visibleTimeout || (current.visiblePointer && first && screenRect.Contains(pos)))
			{
				current.EffectVisible(first);
				first = false;
			}
			else
			{
				current.EffectVisible(false);
			}
		}
	}

	public static void setState(int questId, QUEST_PROGRESS_TYPE progress)
	{
	}
}
