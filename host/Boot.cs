// The engine's part at start-up: scenes by name, blank placeholders for the references no asset fills, the boot scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
	public static class Boot
	{
		public const string BootScene = "Boot";
		// Scenes whose root component has another name than the scene.
		static readonly Dictionary<string, string> Roots = new Dictionary<string, string>
		{
			{ "SphereInfo", "SphrInfoScene" }, { "BuddyInfo", "BuddyInfoScene" }, { "CardInfo", "CardDetail" },
			{ "CardInve", "CardInventory" }, { "Fusion", "ExpFusion" }, { "FusionEv", "EvoFusion" },
			{ "FusionRe", "FusionResult" }, { "GachaRe", "GachaResult" }, { "ItemInve", "ItemInventory" },
			{ "TeamRm", "TeamRoom" }, { "Explore", "Explore_StageAction" }, { "Download", "Download_Wait" },
			// TeamBtUI has no class: it holds the input timer that the team and online PvP battles find by name.
			{ "TeamBtUI", "InputTimeCounter" },
		};
		// Scenes whose root the code finds by the name a prefab gives a scene's root (Profile.cs:111: "Instance", Friend's root or its own scene's).
		static readonly Dictionary<string, string> RootNames = new Dictionary<string, string> { { "ProfileBG", "Instance" } };
		// Prefabs whose component has another name than the prefab.
		static readonly Dictionary<string, string> Prefabs = new Dictionary<string, string> { { "CardInfoWindowLoyalty", "CardLoveUpWindow" }, { "StoryMsg", "StoryMessageWindow" }, { "CmnWindowPicker", "CmnTextPickerWindow" }, { "CmnBelt", "CmnBeltWindow" },
			// (a shop set's icons: ShopSetItemDetailListItem.cs:23-31; the stage info's reward window, StageInfoInfo.cs:63)
			{ "Item1000", "ItemIcon10_00" }, { "Chat00", "ChatSelectIcon" }, { "StageRewardWindow", "StageInfoRewardWindow" }, { "HomeTutorialWindow", "TutorialWindow" },
			// (a script's navi window: a tutorial's talk, ScriptorVariableMsgWindow.cs:60)
			{ "CmnNaviWindow", "CmnWindowNavi" },
			// (the deck's skill list, DeckSl.cs:1938: built as a prefab, its list wakes before its row and turns it off, so the row's
			// copies carry no icon of its, SkillListItem.cs:74)
			{ "DeckWindowSkill", "ui.decksl.SkillListWindow" } };
		// Prefabs whose animation plays on its own as they show, its clip this long in seconds (a belt shows while it plays, CmnBeltWindow.cs:66).
		static readonly Dictionary<string, float> Plays = new Dictionary<string, float> { { "CmnBeltWindow", 2f } };
		// A debug scene's objects beside its root: the simulator's parameters and its command overlay.
		static readonly Dictionary<string, string[]> Parts = new Dictionary<string, string[]>
		{
			{ "BattleSimulatorRoot", new[] { "BattleSimulatorParameter", "Instance=BattleSimulatorCommand" } },
			// The team UI that online PvP loads also holds the arthur-select timer it finds by name.
			{ "TeamBtUI", new[] { "Cmn_Time=TimeCounter" } },
			// The card box holds its auto-select button (its choice goes on in the sell screen).
			{ "CardInve", new[] { "AutoFusionSelectButton" } },
			// The evolution screen holds its base slot (EvoFusionBaseSlot.cs: it sends EvoFusion its click).
			{ "FusionEv", new[] { "EvoFusionBaseSlot", "EvoFusionMaterialSlot" } },
			// The card collection holds its page-jump button and its home button (no field of CardCl refers to them).
			{ "CardCl", new[] { "CardClPageJumpBtn", "CardClBackHomeBtn" } },
			// The card info add-scene holds its window from the scene's start (its Start closes its panels before a caller opens them).
			{ "CardInfo", new[] { "CardInfoWindow" } },
			// The card exchange holds its own card info window (it loads no card info add-scene; CardExchange.cs:218 opens it).
			{ "CardExchange", new[] { "CardInfoWindow" } },
			// The deck screen holds its room setup button (shown in a team's deck, DeckSlRmSetupBtn.cs).
			{ "DeckSl", new[] { "DeckSlRmSetupBtn=ui.decksl.DeckSlRmSetupBtn" } },
			// The result's member window holds a member panel per room member (TeamBattleMemberWindow.cs:70 finds them).
			{ "ResultWindow01", new[] { "Member1=Member", "Member2=Member", "Member3=Member", "Member4=Member" } },
			// The story scene holds its log (StoryMessageWindow.cs:161 opens it).
			{ "Story", new[] { "StoryLog=ui.story.StoryLog" } },
		};
		// Parts whose prefab holds their own parts under them: the story log its list, which its close hides (StoryLog.cs:38);
		// the arthur pick's title and info panels their texts, which their Out hides (IntroSlPl.cs:276, 300-302); the card
		// exchange's card info window its panels, which its open and close show and hide (CardExchange.cs OnOpenInfoWindow).
		static readonly string[] Whole = { "StoryLog=ui.story.StoryLog", "IntroSlPl=IntroSlPl", "CardInfoWindow" };
		static Assembly s_Game;
		static bool s_Registered;
		static bool s_Log;

		// Registers the scenes and the client settings, then loads the boot scene (or another scene first, as the engine's
		// build settings may start: a scene of the game's component of that name). log: print scene changes.
		public static void Start(string clientSettings, bool log, string first = null, IEnumerable<string> values = null)
		{
			Load();
			s_Log = log;
			s_Values = values ?? new string[0];
			if (!s_Registered)
			{
				s_Registered = true;
				AssetRegistry.RegisterScene(BootScene, () => Fill(Add(new GameObject(BootScene), Find("AppInit")), 0));
				foreach (string name in SceneNames())
				{
					Type root = Find(Roots.ContainsKey(name) ? Roots[name] : name);
					AssetRegistry.RegisterScene(name, () => Build(name, root));
				}
				string last = "(start)";
				SceneManager.activeSceneChanged += (from, to) => { if (s_Log) Console.WriteLine("[host] scene: " + last + " -> " + to.name); last = to.name; LeaveScene(); };
			}
			// The game's own data files (001_ui/Resources, copied beside the host) answer Resources loads.
			AssetRegistry.ResourcesFolder = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
			AssetRegistry.BlankComponent = OnBlankComponent;
			// A scene's root holds its own scene class only: asked for another scene's (Profile's Friend, on whichever root is "Instance") it has none.
			// A window's prefab holds its one window class: asked for another kind of window (WindowMgr trying CmnWindowBase on a popup's), it has none;
			// nor has a prefab that its own animation shows (Plays: a belt, WindowMgr.cs:183-205 shows it as an object).
			// A deck slot's card image is its card icon's: an empty slot hides its icon and has none (DeckListCardSlot.cs:623); so is a
			// skill row's hold control's (a buddy row's icon is none, SkillListCardControl.cs:131).
			AssetRegistry.Grows = (go, t) => !(typeof(SceneBaseBehaviour).IsAssignableFrom(t) && go.GetComponents<SceneBaseBehaviour>().Length > 0)
				&& !(typeof(ui.WindowBase).IsAssignableFrom(t) && go.GetComponents<MonoBehaviour>().Any(c => c is ui.WindowBase || Plays.ContainsKey(c.GetType().Name)))
				&& !(t == typeof(ui.common.CardImage) && (go.GetComponents<ui.decksl.DeckListCardSlot>().Length > 0 || go.GetComponents<ui.decksl.SkillListCardControl>().Length > 0));
			// A prefab nobody registered holds the game's component of its name (Cmn_Window01 -> CmnWindow01).
			AssetRegistry.PlaceholderPrefab = (path, root) =>
			{
				if (path.StartsWith("scenes/")) { AddScene(path.Substring(7), root); return; }
				string name = path.Substring(path.LastIndexOf('/') + 1).Replace("_", "");
				if (Prefabs.ContainsKey(name)) name = Prefabs[name];
				Type t = s_Game.GetTypes().FirstOrDefault(c => (string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase) || c.FullName == name) && !c.IsAbstract && typeof(MonoBehaviour).IsAssignableFrom(c));
				if (t != null) Fill(Add(root, t), 0, true);
				if (t != null && Plays.TryGetValue(t.Name, out float length)) root.AddComponent<Animation>().clip = new AnimationClip { name = root.name, length = length };
				ScenePartsOf(name, root.transform);
			};
			// A clip played by name on a placeholder's animation (a blank one, over at once) poses its part (Played); a
			// window's clips are its open and close.
			AssetRegistry.PlaysOnPlaceholder = (a, clip) =>
			{
				if (a.GetComponents<ui.WindowBase>().Length == 0) Played.On(a, clip);
				return new AnimationClip { name = clip };
			};
			// settings/settings.cfg points the login at the server stand-in on this machine.
			AssetRegistry.RegisterText("settings/settings.cfg", clientSettings);
			if (first != null && !SceneNames().Contains(first) && Find(first) is Type t) AssetRegistry.RegisterScene(first, () => Build(first, t));
			SceneManager.LoadScene(first ?? BootScene);
		}

		// The player's part at the title: once the title is up, press its start button (it sends OnStartLogin).
		// True when pressed.
		public static bool PressStart()
		{
			Type title = Find("Title");
			var t = UnityEngine.Object.FindObjectOfType(title) as MonoBehaviour;
			if (t == null || !(bool)title.GetProperty("IsInitialized").GetValue(t)) return false;
			t.SendMessage("OnStartLogin");
			return true;
		}

		// A returning player's device: its first download was done on an earlier run, as its saved flag says, and it
		// saved the uuid that holds the server stand-in's user (data/user.json) and the file list that download fetched
		// (the stand-in's cpk_file.csv, where CPKMgr reads it), with the intro's movies it fetched (the list's MOVIE
		// rows) and their versions (cpk_patch.txt's lines for them).
		public static void FirstDownloadDone()
		{
			Load();
			MethodInfo enc = s_Game.GetType("AES2").GetMethod("EncryptRJ256");
			PlayerPrefs.SetInt((string)enc.Invoke(null, new object[] { "init_dl_complete" }), 1);
			PlayerPrefs.SetString((string)enc.Invoke(null, new object[] { "uuid" }), (string)enc.Invoke(null, new object[] { GameServer.GameState.ReturningDevice }));
			string cpk = (string)s_Game.GetType("CPKAssetbundle.CPKAssetbundleConst").GetField("cpk_install_directory").GetValue(null);
			System.IO.Directory.CreateDirectory(cpk);
			string res = System.IO.Path.Combine(GameServer.GameState.DefaultDataDir, "res", "cpk", "CPK");
			System.IO.File.Copy(System.IO.Path.Combine(res, "cpk_file.csv"), System.IO.Path.Combine(cpk, "cpk_file.csv"), true);
			var movies = System.IO.File.ReadAllLines(System.IO.Path.Combine(res, "cpk_file.csv")).Select(l => l.Split(',')).Where(c => c.Length > 1 && c[1] == "MOVIE").Select(c => c[0]).ToList();
			foreach (string m in movies) System.IO.File.Copy(System.IO.Path.Combine(res, m), System.IO.Path.Combine(cpk, m), true);
			// (the lines the device already holds kept: a full sound download's bgm_full.cpk)
			string patch = System.IO.Path.Combine(cpk, "cpk_patch.txt");
			var held = System.IO.File.Exists(patch) ? System.IO.File.ReadAllLines(patch).Where(l => !movies.Contains(l.Split(',')[0])) : new string[0];
			System.IO.File.WriteAllLines(patch, held.Concat(System.IO.File.ReadAllLines(System.IO.Path.Combine(res, "cpk_patch.txt")).Where(l => movies.Contains(l.Split(',')[0]))).ToArray());
			// (and the user's invite id, which its earlier login saved, SaveDataMgr.cs:1235-1248, and the title shows, Title.cs:192-207)
			string save = System.IO.Path.Combine((string)s_Game.GetType("StorageUtil").GetProperty("installTargetPath").GetValue(null), "save");
			System.IO.Directory.CreateDirectory(save);
			int userid = (int)System.Text.Json.Nodes.JsonNode.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(GameServer.GameState.DefaultDataDir, "user.json")))["userid"];
			System.IO.File.WriteAllText(System.IO.Path.Combine(save, "id.txt"), (string)enc.Invoke(null, new object[] { "{\"inviteid\":\"" + GameServer.GameState.InviteId(userid) + "\"}" }));
		}

		// The names the game loads: SimpleSceneMgr's table, and every scene root class.
		static IEnumerable<string> SceneNames()
		{
			var names = new List<string>((string[])s_Game.GetType("scene.SimpleSceneMgr").GetField("SCENE_NAME", BindingFlags.Public | BindingFlags.Static).GetValue(null));
			Type sceneBase = s_Game.GetType("SceneBaseBehaviour");
			names.AddRange(s_Game.GetTypes().Where(t => !t.IsAbstract && sceneBase.IsAssignableFrom(t) && t.Namespace == null).Select(t => t.Name));
			return names.Distinct();
		}

		static void Load() { if (s_Game == null) s_Game = Assembly.Load("Game"); }

		static Type Find(string name)
		{
			return s_Game.GetTypes().FirstOrDefault(t => t.Name == name && !t.IsAbstract && typeof(MonoBehaviour).IsAssignableFrom(t));
		}

		// A component class of the game by its full name (menu.Menu_HomeItem) or its short name.
		public static Type GameType(string name)
		{
			Load();
			Type t = s_Game.GetType(name);
			// The web view's page is tapped on the plug-in's object (WebViewObject: its messages and links).
			return t != null && typeof(MonoBehaviour).IsAssignableFrom(t) ? t : Find(name) ?? (name == nameof(WebViewObject) ? typeof(WebViewObject) : null);
		}

		// A scene: the UI root with its camera and anchors that every scene holds (kept across scenes once made),
		// the main camera, and one object holding the scene's root component, its references filled. A scene
		// loaded beside the running one brings its own UI root, its root object under that UI camera.
		static void Build(string name, Type root)
		{
			bool overlay = SceneManager.GetActiveScene().name != name;
			GameObject uiCamera = null;
			if (overlay || GameObject.Find("UI Root (2D)") == null)
			{
				GameObject uiRoot = new GameObject("UI Root (2D)");
				uiRoot.AddComponent<UIRoot>();
				uiCamera = new GameObject("Camera");
				uiCamera.transform.SetParent(uiRoot.transform, false);
				uiCamera.AddComponent<Camera>();
				uiCamera.AddComponent<UICamera>();
				foreach (FieldInfo f in s_Game.GetType("Global").GetFields().Where(f => f.Name.StartsWith("UI_ANCHOR_")))
				{
					GameObject anchor = new GameObject((string)f.GetValue(null));
					anchor.transform.SetParent(uiCamera.transform, false);
					anchor.AddComponent<UIAnchor>();
				}
			}
			if (GameObject.Find("Main Camera") == null)
			{
				GameObject main = new GameObject("Main Camera");
				main.tag = "MainCamera";
				main.AddComponent<Camera>();
			}
			if (root == null) return;
			ScenePartsOf(name, null);
			GameObject go = new GameObject(FoundName(root) ?? (RootNames.TryGetValue(name, out string n) ? n : name));
			AssetRegistry.MarkPlaceholder(go);
			if (overlay) go.transform.SetParent(uiCamera.transform, false);
			Component made = Add(go, root);
			Fill(made, 0, Whole.Contains(name + "=" + root.FullName));
			ChildrenOf(made);
		}

		// An add-scene's prefab: its UI root holding the UI camera, and under that the object holding the scene's root
		// component, its references filled (as children, so that they are copied with the prefab).
		static void AddScene(string name, GameObject uiRoot)
		{
			uiRoot.AddComponent<UIRoot>();
			GameObject camera = new GameObject("Camera");
			camera.transform.SetParent(uiRoot.transform, false);
			camera.AddComponent<Camera>();
			camera.AddComponent<UICamera>();
			Type root = Find(Roots.ContainsKey(name) ? Roots[name] : name);
			GameObject go = new GameObject(root != null ? FoundName(root) ?? name : name);
			AssetRegistry.MarkPlaceholder(go);
			go.transform.SetParent(camera.transform, false);
			if (root != null) Fill(Add(go, root), 0, true);
			ScenePartsOf(name, camera.transform);
		}

		// Objects the scene holds beside its root ("Name=Class": named as the code finds them); in an add-scene's
		// prefab under its UI camera.
		static void ScenePartsOf(string name, Transform parent)
		{
			foreach (string part in Parts.TryGetValue(name, out string[] parts) ? parts : new string[0])
			{
				GameObject o = new GameObject(part.Split('=')[0]);
				AssetRegistry.MarkPlaceholder(o);
				if (parent != null) o.transform.SetParent(parent, false);
				Fill(Set(Add(o, GameType(part.Split('=').Last()))), 0, parent != null || Whole.Contains(part));
			}
		}

		// A scene object's serialized values as the scene file gives them (--set Class.field[.field]=value: the
		// simulator's parameter inputs).
		static IEnumerable<string> s_Values = new string[0];
		static Component Set(Component c)
		{
			foreach (string v in s_Values.Where(v => v.StartsWith(c.GetType().Name + ".")))
			{
				string[] path = v.Substring(0, v.IndexOf('=')).Split('.');
				object on = c;
				const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				for (int i = 1; i < path.Length - 1; i++) on = on.GetType().GetField(path[i], all).GetValue(on);
				FieldInfo f = on.GetType().GetField(path[path.Length - 1], all);
				string value = v.Substring(v.IndexOf('=') + 1);
				f.SetValue(on, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, value) : Convert.ChangeType(value, f.FieldType, System.Globalization.CultureInfo.InvariantCulture));
			}
			return c;
		}

		// Adds the component that the caller fills itself (as a scene's root, its parts beside it, not under it); what
		// grows as it wakes (a row's icon it loads) is filled as any placeholder's part.
		static Component Add(GameObject go, Type t)
		{
			s_Adding = t;
			try { Component c = go.AddComponent(t); InOutClips(c); return c; }
			finally { s_Adding = null; }
		}
		static Type s_Adding;

		// Serialized references ([SerializeField] and public fields) that no asset fills get blank placeholders,
		// each under a root object of the scene being built, as a reference to another object of the scene would be
		// (children: objects under the owner's, as in a prefab). Serializable classes and structs inside are filled
		// the same way, and arrays that the code made with empty slots get their elements.
		public static void Fill(object owner, int depth, bool children = false, GameObject host = null)
		{
			if (owner == null || depth > MaxDepth) return;
			string holder = s_Holder;   // the owner's field that holds this part
			bool was = s_Filling;
			s_Filling = true;
			try
			{
				if (owner is Component self) host = self.gameObject;
				var under = new List<Tuple<Transform, FieldInfo, int>>();
				for (Type t = owner.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
						object cur = f.GetValue(owner);
						GameObject parent = children ? (Beside.Contains(owner.GetType().FullName) ? host.transform.parent?.gameObject : host) : null;
						if (cur is Array a && a.Length > 0)
						{
							for (int i = 0; i < a.Length; i++)
								if (a.GetValue(i) == null || a.GetValue(i) is UnityEngine.Object o && o == null) a.SetValue(Placeholder(a.GetType().GetElementType(), f.Name + "_" + (i + 1).ToString("D2"), parent, host, depth), i);
						}
						else if (cur is System.Collections.IList l && l.Count == 0 && f.FieldType.IsGenericType && f.FieldType.GetGenericArguments()[0] is Type e && typeof(Component).IsAssignableFrom(e) && e.Assembly == s_Game)
						{
							// A list of the game's parts (the race's panels of the other room, a panel per member) holds them as an array of parts does.
							for (int i = 0; i < Length(f, holder); i++) l.Add(Placeholder(e, f.Name + "_" + (i + 1).ToString("D2"), parent, host, depth));
						}
						else if (cur != null && !(cur is UnityEngine.Object o && o == null) && !(cur is Array))
						{
							// A serializable class or struct of the game's holds fields of its own (a struct boxed).
							if (!Plain(cur.GetType()) && !(cur.GetType().IsValueType && cur.GetType().Assembly == s_Game && cur.GetType().IsSerializable && !cur.GetType().IsEnum)) continue;
							Fill(cur, depth + 1, children, host);
							if (cur.GetType().IsValueType) f.SetValue(owner, cur);
							// A group's parts (those not under another of its parts) sit under the object the prefab puts the group under.
							if (Under.TryGetValue(f.DeclaringType.Name + "." + f.Name, out string grp))
							{
								Transform[] own = cur.GetType().GetFields().Select(x => x.GetValue(cur)).Select(x => x is Component gc && gc != null ? gc.transform : (x as GameObject)?.transform).Where(x => x != null).ToArray();
								// ("field[N]": element N of that list)
								int gn = grp.Contains('[') ? int.Parse(grp.Split('[', ']')[1]) : 0;
								foreach (Transform p in own.Where(p => !own.Contains(p.parent))) under.Add(Tuple.Create(p, t.GetField(grp.Split('[')[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), gn));
							}
						}
						else
						{
							// Part data (serializable entries) is made only for a class that picks its parts by name (below).
							bool data = f.FieldType.IsArray && Plain(f.FieldType.GetElementType()) && Contained(owner.GetType()) == null && !Counts.ContainsKey(f.DeclaringType.Name + "." + f.Name);
							// A part the prefab puts under another object of its owner (Under; "Class.*": each of its parts) sits there: made
							// there where that is made already (a row that finds its list by its place finds it as it wakes), else once that is made.
							// (a group's entry is of the groups of that name holding that part)
							bool isUnder = (Under.TryGetValue(f.DeclaringType.Name + "." + f.Name, out string above) || Under.TryGetValue(f.DeclaringType.Name + ".*", out above) && above != f.Name)
								&& t.GetField(above.Split('[')[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null;
							// ("field[N]": element N of that list)
							int nth = isUnder && above.Contains('[') ? int.Parse(above.Split('[', ']')[1]) : 0;
							if (isUnder) above = above.Split('[')[0];
							object over = isUnder ? t.GetField(above, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner) : null;
							GameObject at = over is Component oc && oc != null ? oc.gameObject : over as GameObject;
							s_Name = Named.TryGetValue(f.DeclaringType.Name + "." + f.Name, out string nm) ? nm : f.Name == "m_main_link" && Badges.TryGetValue(holder?.Split('.').Last() ?? "", out string kind)
								? "Pop_" + ((int)Enum.Parse(s_Game.GetType("menu.Menu_Pop+TYPE"), kind)).ToString("D2") : null;
							s_Holder = owner.GetType().Name + "." + f.Name;
							object made = Same.TryGetValue(f.DeclaringType.Name + "." + f.Name, out string same) ? SameAs(t.GetField(same.Split('.')[0], BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner) as Component, same)
								: Placeholder(Kinds.TryGetValue(f.DeclaringType.Name + "." + f.Name, out string derived) ? s_Game.GetType(derived) : f.FieldType, f.Name, at ?? parent, host, depth, f.FieldType.IsArray && !data ? Length(f, holder, owner.GetType().Name) : 0);
							s_Name = null;
							s_Holder = holder;
							if (made != null) f.SetValue(owner, made);
							// A menu tab's sub-menu (a part of OffScreen; "field[N]": element N) stays off the screen until the tab opens it (its In).
							if (made != null) foreach (var (off, i) in (made as Array ?? new[] { made }).Cast<object>().Select(x => x is GameObject g ? g.transform : x).OfType<Component>().Select((c, i) => (c, i)))
								if (OffScreen.Contains(owner.GetType().Name + "." + f.Name) || OffScreen.Contains(owner.GetType().Name + "." + f.Name + "[" + i + "]")) Played.Off(off);
							// (a list of parts named there: each of them)
							if (isUnder && at == null) foreach (object one in made is Array all && Under.ContainsKey(f.DeclaringType.Name + "." + f.Name) ? all : new[] { made })
								if (one is Component || one is GameObject)
									under.Add(Tuple.Create(one is Component mc ? mc.transform : ((GameObject)one).transform, t.GetField(above, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic), nth));
						}
						// The prefab's value of a field of each part the field holds, in order (Counts: "field=A,B,..."): the arthur buttons' types.
						if (Counts.TryGetValue(f.DeclaringType.Name + "." + f.Name, out string v) && v.Contains('=') && f.GetValue(owner) is object held)
						{
							Array pa = held as Array ?? new[] { held };
							foreach (string[] set in v.Split(';').Select(x => x.Split('=')))
								for (int i = 0; i < pa.Length; i++)
								{
									// ("part.f=A": a field of a part the held part holds)
									object po = pa.GetValue(i);
									foreach (string pn in set[0].Split('.').SkipLast(1)) po = po.GetType().GetField(pn, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(po);
									FieldInfo pf = po.GetType().GetField(set[0].Split('.').Last(), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic); string pv = set[1].Split(',')[i]; pf.SetValue(po, pf.FieldType.IsEnum ? Enum.Parse(pf.FieldType, pv) : Convert.ChangeType(pv, pf.FieldType));
								}
						}
						// The part a prefab's object holds and the list of values it holds (Holds: "Class.field=A,B"): the present box's; or the part alone.
						if (Holds.TryGetValue(f.DeclaringType.Name + "." + f.Name, out string hv) && f.GetValue(owner) is GameObject go)
						{
							string[] h = hv.Split('.', '=');
							Component part = Add(go, Find(h[0]));
							if (h.Length < 3) { Blank(part, depth + 1, true); continue; }
							FieldInfo list = part.GetType().GetField(h[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
							Array values = Array.CreateInstance(list.FieldType.GetElementType(), h[2].Split(',').Length);
							Array.Copy(h[2].Split(',').Select(x => Enum.Parse(values.GetType().GetElementType(), x)).ToArray(), values, values.Length);
							list.SetValue(part, values);
						}
					}
				foreach (Tuple<Transform, FieldInfo, int> u in under)
				{
					object top = u.Item2.GetValue(owner) is Array tops && tops.Length > u.Item3 ? tops.GetValue(u.Item3) : u.Item2.GetValue(owner);
					Transform at = top is Component tc && tc != null ? tc.transform : (top as GameObject)?.transform;
					if (at != null) u.Item1.SetParent(at, false);
				}
				// A list of parts that the class picks by a word in their names (obj.name.Contains("Hand")) holds a part of
				// each word: objects named so, or part data whose name makes them so.
				if (owner is Component && Contained(owner.GetType()) is List<string> words) NameParts(owner, words, depth, host);
				// A text's width limit (textMaxWidht, that a label shrinks to fit) is its label's width, as a prefab sets it.
				FieldInfo[] fs = owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				foreach (FieldInfo f in fs.Where(x => x.FieldType == typeof(float) && x.Name.IndexOf("MaxWid", StringComparison.OrdinalIgnoreCase) >= 0 && (float)x.GetValue(owner) == 0f))
					if (owner is Component && fs.Select(x => x.GetValue(owner)).OfType<UILabel>().FirstOrDefault(x => x != null) is UILabel text) f.SetValue(owner, (float)text.width);
				// An input in a part of a class with a label shows its text on that label (the share code window's fields), as the prefab links them.
				if (!(owner is Component) && fs.Select(x => x.GetValue(owner)).OfType<UIInput>().FirstOrDefault(x => x != null) is UIInput shown) shown.label = fs.Select(x => x.GetValue(owner)).OfType<UILabel>().FirstOrDefault(x => x != null) ?? shown.label;
				// A slider of Sends sends its handler to its owner's object as it moves, as the prefab links them (UISlider.eventReceiver, functionName).
				if (owner is Component me) foreach (KeyValuePair<string, string> send in Sends.Where(x => x.Key.StartsWith(owner.GetType().Name + ".")))
					if (owner.GetType().GetField(send.Key.Substring(owner.GetType().Name.Length + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(owner) is UISlider slider && slider != null)
					{
						typeof(UISlider).GetField("eventReceiver", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(slider, me.gameObject);
						typeof(UISlider).GetField("functionName", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(slider, send.Value);
					}
			}
			finally { s_Filling = was; }
		}
		// A word that names the slot of a list the class sizes itself (SelectCard -> m_selectcards = new T[5]) has a
		// part for each slot, numbered (SelectCard0..SelectCard4); any other word has one part.
		static void NameParts(object owner, List<string> words, int depth, GameObject host)
		{
			var names = new List<string>();
			foreach (string w in words)
			{
				int slots = 0;
				for (Type t = owner.GetType(); t != null && t != typeof(MonoBehaviour) && slots == 0; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (f.GetValue(owner) is Array own && typeof(Component).IsAssignableFrom(own.GetType().GetElementType()) && f.Name.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0)
							slots = own.Length;
				if (slots == 0) names.Add(w + "_00");
				for (int k = 0; k < slots; k++) names.Add(w + k);
			}
			for (Type t = owner.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!(f.GetValue(owner) is Array a) || a.Length == 0) continue;
					Type e = a.GetType().GetElementType();
					FieldInfo named = Plain(e) ? e.GetField("name") : null;
					if (e != typeof(GameObject) && (named == null || named.FieldType != typeof(string))) continue;
					if (!(a.GetValue(0) is object first) || (first is GameObject g0 && !AssetRegistry.IsPlaceholder(g0))) continue;
					Array parts = Array.CreateInstance(e, names.Count);
					for (int i = 0; i < names.Count; i++)
					{
						object part = i < a.Length ? a.GetValue(i) : Placeholder(e, names[i], host, host, depth);
						if (part is GameObject go) go.name = names[i];
						else if (part != null) named.SetValue(part, names[i]);
						parts.SetValue(part, i);
					}
					f.SetValue(owner, parts);
				}
		}
		// Parts whose linked objects are beside them in the prefab, not under them: a menu badge (its own object hidden,
		// its icons on the buttons it marks); the battle's auto button (hidden while its window is open, AutoBtn.cs:75).
		static readonly string[] Beside = { "menu.Menu_Pop", "ui.battle.AutoBtn" };
		// Lists ("Class.field") whose rows all stand in one line, side by side: the card group filter's category tabs (as many
		// across as there are, CardGroupFilterWindow.cs:159; the window never scrolls them to the one it selects); the beginner
		// login bonus's days (all across, BeginnerLoginBonusWindow.cs:181; its arrows hidden while they all show, :113-129); the
		// gacha check window's gifts (GachaCheckWindow.cs:256, its arrows hidden while they all show, GachaGiftList.cs:19-24).
		static readonly string[] Wide = { "CardGroupFilterWindow.m_category_list", "BeginnerLoginBonusWindow.bonusList", "GachaCheckWindow.giftList" };
		static bool s_Filling;
		static string s_Holder;
		// How deep references are followed: a scene's parts, their parts, and so on.
		const int MaxDepth = 6;

		// A serializable struct of the game's (a prefab's part data: the tower's lose marks) is filled the same way.
		static bool PlainStruct(Type type)
		{
			return type.IsValueType && !type.IsEnum && !type.IsPrimitive && type.Assembly == s_Game && type.IsSerializable;
		}

		static bool Plain(Type type)
		{
			return type.IsClass && type.Assembly == s_Game && type.IsSerializable && !type.IsAbstract && !typeof(UnityEngine.Object).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null;
		}

		// The sprite names the host makes up: the blank sprite's (its digits and state as the game's code set them: img_0003_01)
		// and a blank list of names' (a button's per state: spriteNames_01).
		static readonly HashSet<string> s_MadeUpNames = new HashSet<string>();
		static string Made(string name) { s_MadeUpNames.Add(name); return name; }
		internal static bool MadeUp(string sprite) { return System.Text.RegularExpressions.Regex.IsMatch(sprite, @"^img_\d{4}_\d\d$") || s_MadeUpNames.Contains(sprite); }

		// A component made or grown blank: the game's get their references filled, a sprite gets a blank atlas and
		// a sprite name of the form the game's code cuts (a two-digit state suffix), a renderer a blank material.
		static void Blank(Component c, int depth, bool children, GameObject owner = null)
		{
			PickerTemplate(c, owner, depth);
			ListTemplate(c, depth);
			// A blank list row has a size, as a prefab's row has (the UI kit's default widget size), so its list steps a row at a time (a page jump).
			if (c is ui.common.CtrlClipItem row && row.size == Vector3.zero) row.size = new Vector3(100, 100);
			// A blank list's panel is as tall as the screen's layout: it shows as many rows as fit there (a carousel, its rows side by side, one);
			// a list of Wide is as wide as the layout too.
			if (c is ui.common.CtrlClip clip && clip.size == Vector2.zero) typeof(ui.common.CtrlClip).GetField("m_size", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(clip, new Vector2(Wide.Contains(s_Holder) ? Global.VALUE_CARDINFO_WIDTH : 0, Global.VALUE_CARDINFO_HEIGHT));
			// A blank picker scrolls its rows up and down, as a picker's prefab does: the row picked scrolls to its centre, where the picker selects it.
			if (c is ui.common.DynamicPicker picker && picker.scroll == ui.common.CtrlClip.SCROLL.NONE) typeof(ui.common.CtrlClip).GetField("m_scroll", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(picker, ui.common.CtrlClip.SCROLL.V);
			// A blank banner list is a carousel, its banners side by side (BannerList.SetItemCount gives a list that scrolls no way no rows).
			if (c is ui.common.BannerList banners && banners.scroll == ui.common.CtrlClip.SCROLL.NONE) typeof(ui.common.CtrlClip).GetField("m_scroll", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(banners, ui.common.CtrlClip.SCROLL.H);
			if (c is UISprite sprite && sprite.atlas == null)
			{
				sprite.atlas = Shared<UIAtlas>("blank/atlas");
				// Digits where the code reads a number, a two-digit state at the end.
				if (sprite.spriteName == "") sprite.spriteName = "img_0000_00";
			}
			if (c is UILabel label && label.font == null) label.font = Shared<UIFont>("blank/font");
			if (c is Renderer renderer && renderer.sharedMaterial == null) renderer.sharedMaterial = new Material((Shader)null) { name = "blank" };
			if (c is UIInput input && input.label == null && (input.label = input.GetComponentInChildren<UILabel>()) != null) Blank(input.label, depth, children);
			// A part is filled once: a reference inside it to its own class is the part itself (references that go round).
			// (The UI kit's own references stay empty: there an empty one means the part's own object.)
			if (c.GetType().Assembly == s_Game && s_Chain.TryAdd(c.GetType(), c))
			{
				try { Fill(c, depth, children); }
				finally { s_Chain.Remove(c.GetType()); }
				ChildrenOf(c);
			}
		}
		static void ChildrenOf(Component c)
		{
			foreach (string[] child in (Children.TryGetValue(c.GetType().Name, out string[] named) ? named : new string[0]).Select(x => x.Split('/', '=')))
			{
				Transform at = child.Length > 2 ? ((GameObject)c.GetType().GetField(child[0], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(c)).transform : c.transform;
				GameObject go = new GameObject(child[child.Length - 2]);
				AssetRegistry.MarkPlaceholder(go);
				go.transform.SetParent(at, false);
				go.AddComponent(typeof(UILabel).Assembly.GetType(child.Last()) ?? s_Game.GetType(child.Last()));
			}
		}
		static readonly Dictionary<Type, Component> s_Chain = new Dictionary<Type, Component>();
		static Tuple<Type, int, bool, GameObject> s_Pending;

		// An in/out part's prefab plays its In and Out clips (UI_InOut names its states by them), a window's prefab the open
		// and close clips the window names, so it shows and hides; they take a quarter second, as a prefab's do (the tower's
		// result effect runs once its home button's In has played; the sale's belt waits for its confirm window's close).
		static void InOutClips(Component c)
		{
			Type inout = s_Game.GetType("UI_InOut");
			ui.WindowBase w = c as ui.WindowBase;
			if (w == null && !inout.IsAssignableFrom(c.GetType())) return;
			Animation a = c.GetComponents<Animation>().FirstOrDefault() ?? c.gameObject.AddComponent<Animation>();
			if (a.GetClipCount() > 0) return;
			foreach (string n in w != null ? new[] { w.InAnimationName(), w.OutAnimationName() }.Where(n => !string.IsNullOrEmpty(n))
				: Enum.GetNames(inout.GetNestedType("ANIMATION")).Where(n => n != "None").Select(n => c.gameObject.name + "_" + n))
				a.AddClip(new AnimationClip { name = n, length = 0.25f }, n);
			if (w == null) c.gameObject.AddComponent<Played>();
		}
		// The pose an in/out part's clip leaves: its Out takes it off the screen until its In plays (an info screen's panels
		// stay active, CardInfo_InOut.cs:96); a clip that the game plays by name on a part's animation poses it the same way
		// (SideLayout's Cmn_Std_Out02_00 slides the sale's Sell button out): a name ending in Out (numbers after it) takes it
		// off, one ending in In brings it back. Labels under such a part do not show.
		public sealed class Played : MonoBehaviour
		{
			[SerializeField] bool m_Out;   // (kept in a copy of the prefab)
			static readonly System.Text.RegularExpressions.Regex Pose = new System.Text.RegularExpressions.Regex("_(In|Out)[0-9]*(_[0-9]+)?$");
			void LateUpdate() { foreach (AnimationState s in GetComponents<Animation>().SelectMany(a => a.Cast<AnimationState>()).Where(s => s.enabled)) Saw(s.name); }
			void Saw(string clip) { System.Text.RegularExpressions.Match m = Pose.Match(clip); if (m.Success && !(m_Out = m.Groups[1].Value == "Out")) m_In = Time.frameCount; }
			public static bool Away(Transform t) { return t != null && (t.gameObject.GetComponents<Played>().Any(p => p.m_Out) || Away(t.parent)); }
			// The last frame an In played on a part holding it, or a singleton part holding it was made on its own object (the
			// card info's buttons, made as it opens); -1: none.
			int m_In = -1;
			public static int InAt(Transform t) { return t == null ? -1 : Math.Max(t.gameObject.GetComponents<Played>().Select(p => p.m_In).Append(s_Made.TryGetValue(t.gameObject, out object f) ? (int)f : -1).Max(), InAt(t.parent)); }
			// A clip played by name on a part's animation: the part keeps the pose it leaves.
			public static void On(Animation a, string clip) { (a.GetComponents<Played>().FirstOrDefault() ?? a.gameObject.AddComponent<Played>()).Saw(clip); }
			// A part that its prefab holds off the screen until its In plays (one not awake yet: its own pose).
			public static void Off(Component c) { Played[] ps = c.GetComponents<Played>(); foreach (Played p in ps.Length > 0 ? ps : new[] { c.gameObject.AddComponent<Played>() }) p.m_Out = true; }
		}

		// A screen's pickers whose rows PickerTemplate's guesses would take from its other lists: the story menu's chapters
		// and their stories (StoryMenu.cs:712-739), its events and theirs, by the picker's field (its other lists' guesses
		// take none of these); or lists whose rows no guess finds: the chat's categories, the chat editor's stamps, the
		// text picker window's texts.
		static readonly Dictionary<string, string> PickerRows = new Dictionary<string, string>
		{
			{ "StoryMenu.mainChapterListPicker_", "ui.story.MainStoryListItem" }, { "StoryMenu.mainEpisodeListPicker_", "ui.story.MainStorySubListItem" },
			{ "StoryMenu.eventSelectList_", "StEventSl_EventListItem" }, { "StoryMenu.eventStorySelectList_", "StEventSl_EventStoryListItem" },
			{ "ChatWindow.m_category_list_", "ChatCategoryListItem" }, { "ChatSelectInfo.m_list_", "ChatSelectStampItem" }, { "CmnTextPickerWindow.picker_", "ui.cmn.CmnTextPickerItem" },
			// (and lists of any kind: the result's dropped items, the story menu's character sections and their stories, the side
			// story select's sections, the deck's skill, sphere and buddy windows)
			{ "ArthurResultSet.m_dropitem_list_", "ui.result.GetItemListItem" }, { "StoryMenu.DynamicPicker", "StSubSl_ChrListItem" },
			{ "StoryMenu.charaStorySelectList_", "StSubSl_SubListItem" }, { "StSubSl.StSubSlChrList_/DynamicPicker", "StSubSl_ChrListItem" }, { "StSubSl.StSubSlSubList_/DynamicPicker", "StSubSl_SubListItem" },
			{ "SkillListWindow.skillList_", "ui.decksl.SkillListItem" },
			{ "DeckSlSphereWindow.m_sphere_list_", "ui.decksl.DeckSlSphereWindowItem" }, { "BuddySkillListWindow.skillList_", "ui.decksl.BuddySkillListItem" },
			// (the honor window's normal and special lists, the evolution's sphere list, a card info's group and honor lists)
			{ "Profile_DetailWindow.honorList_", "profile.Profile_HonorLineupListItem" }, { "Profile_DetailWindow.specialHonorList_", "profile.Profile_HonorLineupListItem" },
			{ "EvoFusion.evoSphereList_", "EvoSphereListItem" }, { "EvoFusion.evoList_", "EvoListItem" }, { "EvoFusion.evoBuddyList_", "EvoBuddyListItem" },
			{ "EvoMaterialCardUpdater.sphereMaterialList_", "EvoMaterialSphereUpdaterListItem" }, { "EvoMaterialCardUpdater.buddyMaterialList_", "EvoMaterialBuddyUpdaterListItem" },
			{ "CardInfoProfile.btn_list_", "ui.cardinfo.CardInfoGroupListItem" }, { "CardInfoProfile.honor_list_", "ui.cardinfo.CardInfoHonorListItem" },
			// (the gacha check window's picked lineup, the lineup select's lineup and picks)
			{ "GachaCheckWindow.lineup_list_", "ui.gacha.GachaCheckWindowListItem" },
			{ "LineupSelectWindow.m_select_lineup_list_", "ui.gacha.LineupSelectListItem" }, { "LineupSelectWindow.m_confirm_lineup_list_", "ui.gacha.LineupConfirmListItem" },
			// (the stage info's reward cards: the window fills the rows' list, TeamSlStDropInfoWindow.cs:106)
			{ "TeamSlStDropInfoWindow.m_card_list_", "TeamSlStDropItem" },
			// (the stage info's reward window: a deck list, whose own row is the deck's, holds the window's reward rows, StageInfoRewardWindow.cs:74)
			{ "StageInfoRewardWindow.m_reward_list_", "StageInfoRewardWindowListItem" },
			// (the race page's rewards: the row reads them from the race screen, RaceSlRewardListItem.cs:17-24)
			{ "RaceInfo.m_reward_list_", "ui.pvp.RaceSlRewardListItem" },
			// (the card collection's page list, of its own kind, Kinds: its pages)
			{ "CardCl.list_", "ui.cardcl.CardClPageListItem" },
		};
		// A row's children that its code finds by name (Transform.FindChild), "field/Name=Class": under the object of its field;
		// a scene root's too: the side story select's story list (StSubSl.cs:199), made with the scene, whose objects wake as they
		// were made: the list first, which turns off its row before the row wakes; only the row's copies wake, once the stories
		// its Awake reads are there (StSubSl_SubListItem.cs:42-52).
		static readonly Dictionary<string, string[]> Children = new Dictionary<string, string[]>
		{
			{ "StSubSl", new[] { "StSubSlSubList/DynamicPicker=ui.common.DynamicPicker" } },
			{ "StSubSl_ChrListItem", new[] { "Label_ChrName=UILabel", "Base=UISprite" }.Concat(Enumerable.Range(1, 10).Select(i => "m_story_slot/Slot" + i.ToString("D2") + "=UISprite")).ToArray() },
		};
		// A picker's prefab holds its item template (the picker clones it for each shown item): the game's picker
		// item class that refers back to a part of the picker's owner (a field of its class, or its code naming the
		// class: the row reading its screen), that part filled in. A picker grown on a placeholder has the owner that
		// placeholder was made for. A row class that only names its screen is the row of one of the screen's lists.
		static void PickerTemplate(Component picker, GameObject owner, int depth)
		{
			// A list (DynamicList) clones its DynamicListItem the same way.
			Type itemBase = s_Game.GetType(picker.GetType().FullName + "Item");
			for (Transform t = picker.transform; owner == null && t != null; t = t.parent) s_Owners.TryGetValue(t.gameObject, out owner);
			// A list whose row the table names holds that row, whatever kind of list it is (a VariableList's VariableListItem).
			string cut = picker.name.Substring(0, picker.name.LastIndexOf('_') + 1);
			// (one its screen's code finds by name under a part, "DynamicPicker", by that part too: StSubSl's lists)
			string under = picker.transform.parent is Transform up ? up.name.Substring(0, up.name.LastIndexOf('_') + 1) + "/" : "";
			if (owner != null && picker is ui.common.CtrlClip && owner.GetComponents<Component>().Select(p => PickerRows.TryGetValue(p.GetType().Name + "." + under + picker.name, out string r)
				|| PickerRows.TryGetValue(p.GetType().Name + "." + (cut.Length > 0 ? cut : picker.name), out r) ? s_Game.GetType(r) : null).FirstOrDefault(r => r != null) is Type listed)
			{
				if (picker.GetComponentsInChildren(listed, true).Length > 0) return;
				s_Rows.GetOrCreateValue(owner).Add(listed);
				GameObject row = new GameObject(listed.Name);
				AssetRegistry.MarkPlaceholder(row);
				row.transform.SetParent(picker.transform, false);
				// (its reference back to the screen whose list it is, as the prefab links it: the reward row's window, StageInfoRewardWindowListItem.cs:10;
				// and to the list, one of its own folder: the collection's page list, CardClCardControl.cs:19)
				List<Component> held = owner.GetComponents<Component>().Concat(picker.GetType().Namespace == listed.Namespace ? new[] { picker } : new Component[0])
					.Where(x => x.GetType().Assembly == s_Game && s_Chain.TryAdd(x.GetType(), x)).ToList();
				s_Pending = Tuple.Create(listed, depth + 1, true, (GameObject)null);
				try { row.AddComponent(listed); }
				finally { s_Pending = null; held.ForEach(x => s_Chain.Remove(x.GetType())); }
				return;
			}
			if (owner == null || itemBase == null || picker.GetType() != s_Game.GetType("ui.common.DynamicPicker") && picker.GetType() != s_Game.GetType("ui.common.DynamicList")) return;
			HashSet<Type> used = s_Rows.GetOrCreateValue(owner);
			foreach (Component part in owner.GetComponents<Component>().Where(x => x.GetType().Assembly == s_Game))
			{
				used.UnionWith(PickerRows.Where(r => r.Key.StartsWith(part.GetType().Name + ".")).Select(r => s_Game.GetType(r.Value)));
				FieldInfo back = null;
				Type item = s_Game.GetTypes().FirstOrDefault(t => itemBase.IsAssignableFrom(t) && !t.IsAbstract
					&& (back = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(f => f.FieldType == part.GetType())) != null);
				// A row class named after its list (GachaLineupList: GachaLineupListItem) is that list's row; or, for another
				// list of the screen, a sibling of a row class already used (the box's rows, then the log's).
				Type named = item != null ? null : (PickerRows.TryGetValue(part.GetType().Name + "." + picker.name.Substring(0, picker.name.LastIndexOf('_') + 1), out string row) ? s_Game.GetType(row) : null)
					?? s_Game.GetTypes().FirstOrDefault(t => itemBase.IsAssignableFrom(t) && !t.IsAbstract && !used.Contains(t) && (t.Name == part.GetType().Name + "Item" || t.Name == part.GetType().Name + "ListItem"))
					// or one named after the screen that reads it (CardCl's pages: CardClPageListItem, not the card window's group rows)
					?? s_Game.GetTypes().FirstOrDefault(t => itemBase.IsAssignableFrom(t) && !t.IsAbstract && !used.Contains(t) && t != part.GetType() && t.Name.StartsWith(part.GetType().Name) && Names(t, part.GetType()))
					?? s_Game.GetTypes().FirstOrDefault(t => itemBase.IsAssignableFrom(t) && !t.IsAbstract && !used.Contains(t)
					&& (used.Any(u => u.BaseType == t.BaseType && t.BaseType != itemBase) || Names(t, part.GetType())))
					?? s_Game.GetTypes().FirstOrDefault(t => itemBase.IsAssignableFrom(t) && !t.IsAbstract && !used.Contains(t) && OwnRow(t, part.GetType()))
					// or the row class its holder names (the room's deck window hears its rows' taps)
					?? s_Game.GetTypes().FirstOrDefault(t => itemBase.IsAssignableFrom(t) && !t.IsAbstract && !used.Contains(t) && Names(part.GetType(), t))
					// or the row named after its window less "Window" (the ticket result's CmnGachaResultRewardListItem)
					?? s_Game.GetTypes().FirstOrDefault(t => itemBase.IsAssignableFrom(t) && !t.IsAbstract && !used.Contains(t) && part.GetType().Name.Contains("Window") && t.Name.StartsWith(part.GetType().Name.Replace("Window", "")));
				// (not a row that refers back to a list of another class: the chat's stamp pages are its MultiItemList's)
				if (named != null && named.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(f => f.FieldType != picker.GetType() && f.FieldType.IsSubclassOf(picker.GetType()))) named = null;
				if (item == null && named == null) continue;
				GameObject go = new GameObject((item ?? named).Name);
				AssetRegistry.MarkPlaceholder(go);
				go.transform.SetParent(picker.transform, false);
				if (named != null)
				{
					// Filled as it is added (OnBlankComponent), before it wakes.
					used.Add(named);
					s_Pending = Tuple.Create(named, depth + 1, true, (GameObject)null);
					try { go.AddComponent(named); }
					finally { s_Pending = null; }
					return;
				}
				Component template = Add(go, item);
				back.SetValue(template, part);
				Blank(template, depth, true);
				return;
			}
			// A list part of a screen whose own class has no row: the row named after the screen (TeamLo's room list: TeamLoListItem).
			if (s_Owners.TryGetValue(owner, out GameObject screen) && screen != owner
				&& screen.GetComponents<Component>().Any(p => s_Game.GetType(p.GetType().Name + "ListItem") is Type r && itemBase.IsAssignableFrom(r))) PickerTemplate(picker, screen, depth);
		}
		// A list's prefab holds its item template too (the list clones its first item child): the game's list item
		// class that refers back to that list's own class (DeckListItem.m_parentList, the chat's stamp pages), that
		// reference filled in; a screen's own clip list (not one of ui.common's) or a picker of its own (TeamRaceResultList)
		// holds the row class named after it (CardGroupList: CardGroupListItem), its reference back to the list filled in.
		static void ListTemplate(Component list, int depth)
		{
			Type itemBase = s_Game.GetType("ui.common.DynamicListItem"), own = s_Game.GetType(list.GetType().FullName + "Item");
			bool ownClip = own != null && (list.GetType().BaseType == s_Game.GetType("ui.common.CtrlClip") && list.GetType().Namespace != "ui.common" || list.GetType().BaseType == s_Game.GetType("ui.common.DynamicPicker"));
			if (ownClip) itemBase = own;
			if (!ownClip && !s_Game.GetType("ui.common.DynamicList").IsAssignableFrom(list.GetType()) || list.GetComponentsInChildren(itemBase, true).Length > 0) return;
			FieldInfo back = null;
			Type item = ownClip ? own : s_Game.GetTypes().FirstOrDefault(t => itemBase.IsAssignableFrom(t) && !t.IsAbstract
				&& (back = t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(f => f.FieldType == list.GetType())) != null)
				?? (own != null && itemBase.IsAssignableFrom(own) ? own : null);
			if (item == null) return;
			back = back ?? item.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).FirstOrDefault(f => f.FieldType == list.GetType());
			GameObject go = new GameObject(item.Name);
			AssetRegistry.MarkPlaceholder(go);
			go.transform.SetParent(list.transform, false);
			Component template;
			bool anchors = item.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Any(f => f.FieldType == typeof(Transform[]));
			if (back == null && !anchors)
			{
				// With no reference back to set first, filled as it is added (OnBlankComponent), before it wakes, as a prefab's item.
				s_Pending = Tuple.Create(item, depth, true, (GameObject)null);
				try { template = go.AddComponent(item); }
				finally { s_Pending = null; }
			}
			else template = Add(go, item);
			back?.SetValue(template, list);
			// Its anchors (lists of transforms) are plain objects, as the row loads its icons under them (four, or as many as Counts names).
			foreach (FieldInfo f in item.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Where(f => f.FieldType == typeof(Transform[])))
				f.SetValue(template, Enumerable.Range(1, Counts.ContainsKey(item.Name + "." + f.Name) ? Length(f, null, item.Name) : 4).Select(i => { var a = new GameObject(f.Name + "_" + i.ToString("D2")); a.transform.SetParent(go.transform, false); return a.transform; }).ToArray());
			if (back != null || anchors) Blank(template, depth, true);
		}
		static readonly System.Runtime.CompilerServices.ConditionalWeakTable<GameObject, GameObject> s_Owners = new System.Runtime.CompilerServices.ConditionalWeakTable<GameObject, GameObject>();
		static readonly System.Runtime.CompilerServices.ConditionalWeakTable<GameObject, HashSet<Type>> s_Rows = new System.Runtime.CompilerServices.ConditionalWeakTable<GameObject, HashSet<Type>>();

		// A row of a screen's folder (its namespace) that names no other screen: the row reads the screen's data (a ranking).
		static bool OwnRow(Type row, Type screen)
		{
			Type sceneBase = s_Game.GetType("SceneBaseBehaviour");
			return row.Namespace != null && row.Namespace == screen.Namespace && row.Namespace != row.BaseType.Namespace && sceneBase.IsAssignableFrom(screen)
				&& !s_Game.GetTypes().Any(o => o != screen && !o.IsAbstract && sceneBase.IsAssignableFrom(o) && Names(row, o));
		}

		// Whether a class's own code names another class (a cast to it, a member of it, a generic made with it).
		static bool Names(Type t, Type other)
		{
			foreach (var (m, op, token) in Operands(t))
			{
				if (op.OperandType != OperandType.InlineType && op.OperandType != OperandType.InlineMethod && op.OperandType != OperandType.InlineField) continue;
				try
				{
					MemberInfo member = m.Module.ResolveMember(token, t.IsGenericType ? t.GetGenericArguments() : null, m.IsGenericMethod ? m.GetGenericArguments() : null);
					Type owner = member as Type ?? member.DeclaringType;
					if (owner == other || owner.IsGenericType && owner.GetGenericArguments().Contains(other)) return true;
				}
				catch (Exception) { }
			}
			return false;
		}

		// Each instruction of a class's own methods: the method, its op code and its token operand.
		static IEnumerable<(MethodBase, OpCode, int)> Operands(Type t)
		{
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			foreach (MethodBase m in t.GetMethods(all).Cast<MethodBase>().Concat(t.GetConstructors(all)))
			{
				byte[] il = m.GetMethodBody()?.GetILAsByteArray();
				for (int i = 0; il != null && i < il.Length;)
				{
					short code = il[i] == 0xFE ? (short)(0xFE00 | il[i + 1]) : il[i];
					i += il[i] == 0xFE ? 2 : 1;
					if (!s_Ops.TryGetValue(code, out OpCode op)) break;
					int token = i + 4 <= il.Length ? BitConverter.ToInt32(il, i) : 0;
					i += Operand(op.OperandType, il, i);
					yield return (m, op, token);
				}
			}
		}

		// The game's classes whose own code calls a method (Shop.ReturnHome: ShopHomeBtn, whose onClick is the button's handler).
		public static Type[] Callers(MethodInfo method)
		{
			if (s_Callers == null)
			{
				s_Callers = new Dictionary<int, HashSet<Type>>();
				foreach (Type t in s_Game.GetTypes())
					foreach (var (m, op, token) in Operands(t))
						if (op == OpCodes.Call || op == OpCodes.Callvirt)
							try
							{
								if (m.Module.ResolveMethod(token, t.IsGenericType ? t.GetGenericArguments() : null, m.IsGenericMethod ? m.GetGenericArguments() : null) is MethodBase c && c.Module == m.Module)
								{
									if (!s_Callers.TryGetValue(c.MetadataToken, out HashSet<Type> by)) s_Callers[c.MetadataToken] = by = new HashSet<Type>();
									Type o = t;
									while (o.DeclaringType != null && o.Name.StartsWith("<")) o = o.DeclaringType;   // (a lambda's: its class's)
									by.Add(o);
								}
							}
							catch (Exception) { }
			}
			return method.Module == s_Game.ManifestModule && s_Callers.TryGetValue(method.MetadataToken, out HashSet<Type> callers) ? callers.ToArray() : new Type[0];
		}
		static Dictionary<int, HashSet<Type>> s_Callers;

		// One blank asset of a kind, shared by every blank part that needs one (an atlas lists the names asked of it).
		static T Shared<T>(string path) where T : Component
		{
			if (!s_Shared.TryGetValue(path, out Component c) || c == null)
				s_Shared[path] = c = AssetRegistry.RegisterPrefab(path, root => { AssetRegistry.MarkPlaceholder(root); root.AddComponent<T>(); }).GetComponent<T>();
			return (T)c;
		}
		static readonly Dictionary<string, Component> s_Shared = new Dictionary<string, Component>();

		// What a placeholder grows, or a singleton makes on its own object, is filled as a placeholder is.
		static void OnBlankComponent(Component c)
		{
			if (s_Adding != null) { if (s_Adding == c.GetType()) s_Adding = null; return; }
			if (AssetRegistry.IsPlaceholder(c.gameObject)) InOutClips(c);
			Tuple<Type, int, bool, GameObject> p = s_Pending;
			if (p != null && p.Item1 == c.GetType())
			{
				s_Pending = null;
				Blank(c, p.Item2, p.Item3, p.Item4);
				return;
			}
			// While parts are being filled only what grows on a placeholder (a part asked of it as it wakes) is filled too.
			if (s_Filling && !AssetRegistry.IsPlaceholder(c.gameObject)) return;
			bool singleton = false;
			for (Type t = c.GetType(); t != null && !singleton; t = t.BaseType) singleton = t.IsGenericType && t.GetGenericTypeDefinition() == typeof(TMonoBehaviourSingleton<>);
			// A singleton made on its own object is a prefab's part no asset gives: its object grows what is asked of it too.
			if (singleton) { AssetRegistry.MarkPlaceholder(c.gameObject); s_Made.AddOrUpdate(c.gameObject, Time.frameCount); }
			// (one its prefab holds off the screen until its In plays: OffScreen's "Class")
			if (singleton && OffScreen.Contains(c.GetType().Name)) Played.Off(c);
			// A part of the game's UI (ui.*) is a part of the scene it is made in, and goes with it.
			if (singleton && (c.GetType().Namespace ?? "").Split('.')[0] == "ui") s_SceneParts.Add(c.gameObject);
			if (AssetRegistry.IsPlaceholder(c.gameObject) || singleton) Blank(c, 0, true);
			// (an info screen's side buttons, the singletons of its folder, once filled (it wakes as it moves), under its first in/out panel (Under's): hidden with it as it
			// closes, CardInfoWindow.cs:660, SphrInfoScene.cs:596, BuddyInfoScene.cs:731)
			if (singleton && InfoScreens.TryGetValue(c.GetType().Namespace ?? "", out Type info) && !info.IsInstanceOfType(c) && (SingletonOf(info) ?? UnityEngine.Object.FindObjectOfType(info) as Component) is Component screen
				&& info.GetField(Under[info.Name + ".*"], BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen) is Array io && io.Length > 0 && io.GetValue(0) is Component panel)
				c.transform.SetParent(panel.transform, false);
		}

		internal static readonly Dictionary<string, Type> InfoScreens = new Dictionary<string, Type> { { "ui.cardinfo", typeof(ui.cardinfo.CardInfoWindow) }, { "ui.sphrinfo", typeof(SphrInfoScene) }, { "ui.buddyinfo", typeof(BuddyInfoScene) } };
		static readonly List<GameObject> s_SceneParts = new List<GameObject>();
		static readonly System.Runtime.CompilerServices.ConditionalWeakTable<GameObject, object> s_Made = new System.Runtime.CompilerServices.ConditionalWeakTable<GameObject, object>();
		static void LeaveScene()
		{
			// Gone at once, as a scene's objects are when it is left (no update after the scene's end).
			foreach (GameObject go in s_SceneParts) if (go != null) { go.SetActive(false); UnityEngine.Object.Destroy(go); }
			s_SceneParts.Clear();
		}

		// parent: where a made object goes (null: under a root object named after its owner and the field).
		static object Placeholder(Type type, string name, GameObject parent, GameObject owner, int depth, int length = 4)
		{
			if (type == typeof(GameObject)) return Child(parent, owner, name);
			if (type == typeof(Transform)) return Child(parent, owner, name).transform;
			if (typeof(Component).IsAssignableFrom(type))
			{
				// An abstract part of the game's (a row's ToggleBase) is one of the kinds derived from it, the first.
				if (type.IsAbstract && type.Assembly == s_Game) type = s_Game.GetTypes().FirstOrDefault(t => t.BaseType == type && !t.IsAbstract && !t.ContainsGenericParameters) ?? type;
				if (type.IsAbstract || type.ContainsGenericParameters) return null;
				// A singleton part (TMonoBehaviourSingleton) is one part: a reference to it is the one already there.
				if (SingletonOf(type) is Component one) return one;
				// A scene's root part referred to from a part under it (the card box's rows' CardInventory) is that root, as the prefab links it.
				for (Transform above = owner != null && typeof(SceneBaseBehaviour).IsAssignableFrom(type) ? owner.transform.parent : null; above != null; above = above.parent)
					if (above.GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType) is Component root) return root;
				// A part's reference back to the part being filled that holds it (a list's button's list) is that part.
				if (s_Chain.TryGetValue(type, out Component up) && up != null) return up;
				// Filled as it is added (OnBlankComponent), before it wakes.
				// A window holds its parts and shows only once the game opens it (WindowBase.cs:118), as a prefab's does; so does a
				// part that the game opens as a window (Opens).
				bool window = typeof(ui.WindowBase).IsAssignableFrom(type) || Opens.Contains(type.FullName);
				s_Pending = Tuple.Create(type, depth + 1, parent != null || window || Holding.Contains(type.FullName), owner);
				try { Component made = Child(parent, owner, name, FoundName(type)).AddComponent(type); if (window) made.gameObject.SetActive(false); return made; }
				finally { s_Pending = null; }
			}
			if (type.IsArray)
			{
				// An array of objects holds blank elements, enough for the few indexes the code writes (four: a party's members); an array of
				// one of the game's component classes that others derive from holds one of each (a prefab's list of
				// parts: the menu's items), the others first and the rest of the first kind (the battle's panels: the player's own one first,
				// then the members' alike); an array of a class the game adds as a part itself keeps that class (the menu's in/out parts).
				Type e = type.GetElementType();
				bool objects = e == typeof(GameObject) || e == typeof(Transform) || typeof(Component).IsAssignableFrom(e);
				Type[] kinds = e.Assembly == s_Game && !Added(e) ? Ordered(e, s_Game.GetTypes().Where(t => t.BaseType == e && !t.IsAbstract && !t.ContainsGenericParameters).ToArray()) : new Type[0];
				// A list of the game's serializable part data (a prefab's parts to clone) holds blank entries too when asked, and an
				// array of names (a button's sprite names for its states) a name for each.
				Array a = Array.CreateInstance(e, kinds.Length > 0 ? Math.Max(length, kinds.Length) : ((objects || e == typeof(string)) && !e.IsAbstract) || Plain(e) || PlainStruct(e) ? length : 0);
				for (int i = 0; i < a.Length; i++) a.SetValue(e == typeof(string) ? Made(name + "_" + (i + 1).ToString("D2")) : Placeholder(kinds.Length > 0 ? kinds[a.Length <= kinds.Length ? i : i < kinds.Length - 1 ? i + 1 : 0] : e, name + "_" + (i + 1).ToString("D2"), parent, owner, depth), i);
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
			if (typeof(UnityEngine.Object).IsAssignableFrom(type))
			{
				if (type == typeof(Texture2D)) return new Texture2D(1, 1);
				return type.GetConstructor(Type.EmptyTypes) != null && !type.IsAbstract ? Activator.CreateInstance(type) : null;
			}
			if (Plain(type) || PlainStruct(type))
			{
				// (its parts under the object the prefab puts it under: a release window's material slots under their place)
				object v = Activator.CreateInstance(type);
				Fill(v, depth + 1, parent != null, parent ?? owner);
				return v;
			}
			return null;
		}

		// The kinds of a list of parts in the order of the enum of their folder that names all of them but one at most (the
		// menu's items: ITEM, which Menu_ItemMgr indexes them by, names seven of its eight), those it names first by its
		// values; else as the assembly lists them.
		static Type[] Ordered(Type e, Type[] kinds)
		{
			Func<Type, Type, int> at = (t, k) => Enum.GetNames(t).Where(n => k.Name.Contains("_" + n + "Item") || k.Name.EndsWith("_" + n)).Select(n => Convert.ToInt32(Enum.Parse(t, n))).DefaultIfEmpty(int.MaxValue).Min();
			Type order = kinds.Length < 2 ? null : s_Game.GetTypes().FirstOrDefault(t => t.IsEnum && t.Namespace == e.Namespace && t.Namespace != null && kinds.Count(k => at(t, k) == int.MaxValue) <= 1 && kinds.Count(k => at(t, k) < int.MaxValue) >= 2);
			return order == null ? kinds : kinds.OrderBy(k => at(order, k)).ToArray();
		}
		// Parts that the game opens itself (gameObject.SetActive(true) in their Open): the battle's card target belt (HandSlotSet.cs:1039);
		// the avatar parts list, its rows under it (AvatarEquipList.cs:61; its close hides them).
		static readonly string[] Opens = { "ui.battle.InfoBeltArthurChange", "AvatarEquipList" };
		// In/out parts whose prefab holds their parts under them, so their Out hides their rows: the avatar shop's list and its
		// old series list, each closed as the other opens (AvatarShop.cs changeShowType); the card exchange's shop list, closed
		// as a shop's lineup list and owned materials open, and these closed as it opens again (CardExchange.cs ShopController);
		// the gacha's kind and lineup lists, closed while the pick gacha's lineup select shows (Gacha.cs PlayCloseContentsAnimation);
		// the fusion's fame display, its labels under it, which a sphere or buddy base hides (ExpFusionUI.cs UpdateUI, fameUpdater).
		static readonly string[] Holding = { "AvatarShopList", "AvatarShopSeriesList", "CardExchangeProductList", "CardExchangeLineupList", "CardExchangePossMaterial",
			"ui.gacha.GachaKindList", "ui.gacha.GachaLineupList", "FameDisplayUpdater" };

		static Component SingletonOf(Type type)
		{
			for (Type t = type.BaseType; t != null; t = t.BaseType)
				if (t.IsGenericType && t.GetGenericTypeDefinition().Name == "TMonoBehaviourSingleton`1")
				{
					var c = t.GetProperty("instanceNoCreate", BindingFlags.Public | BindingFlags.Static)?.GetValue(null) as Component;
					return c != null && type.IsInstanceOfType(c) ? c : null;
				}
			return null;
		}

		static GameObject Child(GameObject parent, GameObject owner, string name, string found = null)
		{
			// Named as a prefab's parts are, ending in a two-digit number (the form the code cuts), unless the code
			// finds it by its name. The number is 01: the code's enums read 00 as none (Menu_Pop.TYPE), a part no
			// prefab has.
			if (found != null || (found = s_Name) != null) { name = found; s_Name = null; }
			else if (!System.Text.RegularExpressions.Regex.IsMatch(name, "_[0-9][0-9]$")) name += "_01";
			// A part outside its owner's object still has a parent of its own (the code reaches parts' parents).
			if (parent == null)
			{
				parent = new GameObject(owner != null ? owner.name + "." + name : name);
				AssetRegistry.MarkPlaceholder(parent);
			}
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			AssetRegistry.MarkPlaceholder(go);
			if (owner != null) s_Owners.AddOrUpdate(go, owner);
			return go;
		}

		// What the game's compiled code asks of the objects it reads: GameObject.Find("X") followed by
		// GetComponent<T>() names T's object "X"; field[N] with a constant N needs the array to hold N + 1. Other
		// arrays hold 4, as loops over a prefab's slots read (Profile_DetailWindow's 4 honor labels).
		static Dictionary<Type, string> s_Found;
		static Dictionary<FieldInfo, int> s_Indexes;
		static string FoundName(Type component) { Scan(); return s_Found.TryGetValue(component, out string n) ? n : null; }
		static bool Added(Type component) { Scan(); return s_Added.Contains(component); }
		static int Length(FieldInfo f, string holder = null, string owner = null)
		{
			Scan();
			// A menu badge's links on its buttons: one per value of its holder's enum that its field names (Menu_HomeItem.m_pop_lock:
			// LOCK, Menu_HomeItem.cs:39), none without one (the gacha's lock marks its tab alone, Menu_GachaItem.cs:33).
			if (f.DeclaringType.Name == "Menu_Pop" && holder != null) return Find(holder.Split('.')[0])?.GetNestedType(System.Text.RegularExpressions.Regex.Replace(holder.Split('.')[1], "^m_pop_|^pop", "").ToUpper(), BindingFlags.NonPublic) is Type kinds ? Enum.GetValues(kinds).Length : 0;
			if (Counts.TryGetValue(holder + "." + f.Name, out string c) || Counts.TryGetValue(owner + "." + f.Name, out c) || Counts.TryGetValue(f.DeclaringType.Name + "." + f.Name, out c)) return c.Contains('=') ? c.Split(',').Length : int.TryParse(c, out int k) ? k : s_Game.GetType(c) is Type en ? Enum.GetValues(en).Length : Convert.ToInt32(s_Game.GetType("Const").GetField(c).GetValue(null));
			// Names are a sprite's (a button's per state) only in a part showing a sprite; other lists of names (a
			// model's motions) stay empty, as a blank model has no clips to play.
			if (f.FieldType == typeof(string[]) && !f.DeclaringType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(x => typeof(UISprite).IsAssignableFrom(x.FieldType))) return 0;
			return s_Indexes.TryGetValue(f, out int n) ? Math.Max(4, n + 1) : 4;
		}
		// Lists of parts whose prefab holds as many as one of the game's constants (or a loop's bound) says: the team's
		// other members, an avatar shop row's slot icons (AvatarShopListItem.cs:119), a purchase row's price slots, the card
		// filter's toggles (FilterSortMenuWindow.cs:438), a toggle group's toggles (five for the card box's view tabs,
		// one per InventoryViewMode, InventryStateBase.cs:35; the card view window's, one per its ToggleType; other groups
		// use fewer), a buddy fusion result's skill rows (one per burst skill), a boss
		// row's rule icons (one per RULE_TYPE, whose count sizes the row's defaultPos), a room row's two rules, a collection page's cards,
		// the gacha lineup window's type buttons (one per arthur type and the mix, GachaLineupWindow.cs:429), the battle's hand slots (one a hand card), the deck's
		// sphere and buddy slots (a deck's sphr_uniqid, buddy_uniqid; a battle's chalice buttons, SphrSelectBtn.cs:96), the story release window's material slots, the rookie window's reward slots; or as
		// many as the values it sets on them, in their enum's order ("field=A,B,...": an avatar slot's type, AvatarEquipSlot.cs:15;
		// the intro's pick buttons' types; the avatar shop's sort buttons, All last, and its series window's parts), also on a
		// single part ("f=A;g=B": the deck's carousels, the arthurs four side by side as DeckSl.cs:502 counts them, both
		// scrolled sideways; the avatar purchase window's payment sets; the collection's pages, side by side, CardClCardList.cs:133).
		static readonly Dictionary<string, string> Counts = new Dictionary<string, string>
		{
			{ "TeamSlPlMember.m_member", "TEAMBATTLE_OTHER_MEMBER_MAX" }, { "AvatarShopListItem.m_equip_slot_icons", "7" },
			{ "AvatarShopPurchaseListItem.m_need_items", "AVATAR_SHOP_SALES_MAX" }, { "AvatarEquipListItem.m_slot_icon_sprite", "7" },
			{ "AvatarSelectArthur.m_btns", "m_arthur_type=MERCENARY,MILLIONAIRE,THIEF,SINGER" },
			{ "Equip.slots", "slot_type=HEAD,UPPERBODY,LOWERBODY,WEAPON" }, { "Accessory.slots", "slot_type=ACCHEAD,ACCBACK,ACCHIP" },
			{ "FilterSortMenuWindow.filterToggles", "18" }, { "ExpFusionResultBuddySkillDisp.skillNameLabel", "BURST_SKILL_MAX" },
			{ "ToggleGroup.toggles", "5" }, { "DeckSlCheckWindow.m_btngrp", "5" },
			{ "TeamSlStMItemPickerItem.rouleObj", "3" }, { "StageInfoDifficultyListItem.rouleObj", "3" },
			{ "TeamLoListItem.rouleObj", "2" }, { "CardClPageListItem.m_cardctrls", "CARD_COLLECTION_MAX_PER_PAGE" },
			{ "GachaLineupWindow.typeButtonObj", "5" }, { "GachaLineupWindow.typeButtonSprite", "5" },
			{ "DeckSl.arthurList", "m_item_count_x=4;m_scroll=H" }, { "DeckSl.deckList", "m_scroll=H" }, { "PAGELIST_GROUP.list", "m_scroll=H" },
			{ "HandSlotSet.m_handslots", "BATTLE5_CARD_HAND_MAX" }, { "DeckListSphereGroup.m_list", "DECK_SPHR_MAX" }, { "SphrSelectGroup.sphrBtns", "DECK_SPHR_MAX" }, { "DeckListBuddyGroup.buddyslots", "DECK_BUDDY_MAX" },
			{ "DeckListBuddyGroup.levelNumSprites", "DECK_BUDDY_MAX" }, { "DeckListBuddyGroup.levelBases", "DECK_BUDDY_MAX" },
			{ "StoryReleaseWindow.needItems", "STORY_UNLOCK_MATERIAL_KIND_MAX" }, { "IntroSlPl.m_chr", "m_arthur_type=MERCENARY,MILLIONAIRE,THIEF,SINGER" },
			{ "AvatarShopSeriesWindow.m_parts", "slot=HEAD,UPPERBODY,LOWERBODY,WEAPON,ACCHEAD,ACCBACK,ACCHIP" }, { "AvatarShopSeriesWindow.m_comp_reward", "3" }, { "RookieInfoWindow.m_reward_objs", "3" },
			{ "AvatarShopSortWindow.m_arthur_btns", "arthur=MERCENARY,MILLIONAIRE,THIEF,SINGER,ALL" },
			{ "AvatarShopSortWindow.m_slot_btns", "slot=HEAD,UPPERBODY,LOWERBODY,WEAPON,ACCHEAD,ACCBACK,ACCHIP,sizeof_AVATAR_PARTS_SLOT" },
			{ "AvatarShopPurchaseWindow.m_need_item_set_list", "m_scroll=H" },
			// (the room search's password input: as long as a room's password, Const.TEAMBATTLE_ROOM_PASSWORD_LEN, which
			// TeamLo_PassWindow.cs:221 checks it against; the race's setup sets it in code, TeamRaceBattleSetup.cs:72)
			{ "TeamLo_PassWindow.m_pass", "m_input.maxChars=4" },
			// (the card box's sphere filter window is the sphere kind, whose special toggles are level max, lock and EX,
			// FilterSortMenuWindow.cs:145, 836)
			{ "InventoryUI.sphrFilterSortWindow", "m_sort_type=SPHR" },
			// (Home's tab: its top panel, top page and story page, Menu_HomeItem.cs:322-336, which its selection hides)
			{ "Menu_HomeItem.m_sub_menu", "3" },
			// (a toggle group holds one toggle per kind its window names: "Class.group.toggles")
			{ "CardInveCardViewChangeWindow.m_filter_toggle.toggles", "ui.card_inve.CardInveCardViewChangeWindow+ToggleType" },
			// (the card box's sort window: a sort toggle per its SortType, an order toggle per its OrderType, CardInveSortSelectWindow.cs:89-90)
			{ "CardInveSortSelectWindow.m_sort_toggle.toggles", "ui.card.CardInveSortSelectWindow+SortType" },
			{ "CardInveSortSelectWindow.m_order_toggle.toggles", "ui.card.CardInveSortSelectWindow+OrderType" },
			// (the card view button's sprite names, CardViewImageChangeBtn's: one a view mode)
			{ "MultiImageChangeButton.spriteNames", "ui.common.CardIcon20_00+ViewMode" },
			// (the buddy evolution row's new marks and skill icons, one per burst skill, whose lengths bound its loops over the
			// skills, EvoBuddyListItem.cs:223-300)
			{ "EvoBuddyListItem.newImage", "BURST_SKILL_MAX" }, { "EvoBuddyListItem.skillIconImage", "BURST_SKILL_MAX" },
			// (a chat page's stamp slots and their touch controls: a page holds as many stamps as a stamp deck, ChatWindowListItem.cs:104, ChatWindow.cs:121)
			{ "ChatWindowListItem.m_link_chat_stamp", "STAMP_DECK_STAMP_MAX" }, { "ChatWindowListItem.m_touch_control", "STAMP_DECK_STAMP_MAX" },
		};
		// Objects whose prefab holds a part with a list of values: the present box's and log's in/out parts, each playing its own
		// tab (Present.cs:36-46 finds them in the scene; its box/log switch waits for their In); or a part: the story menu's story
		// image is the log image (its in/out part, StoryMenu.cs:249, as StMainSl's log image's, StMainSl.cs:135).
		static readonly Dictionary<string, string> Holds = new Dictionary<string, string>
		{
			{ "Present.m_present_box", "Present_InOut.inout_list=box" }, { "Present.m_present_log", "Present_InOut.inout_list=log" },
			{ "StoryMenu.StoryImg", "StMainSl_LogImgBase" },
		};
		// Parts under another object of their owner (a list: its first): the shop's empty-tab text under the object the game turns
		// off (Shop.cs:195-203); the story release window's button text and lock text under its button and lock view
		// (StoryReleaseWindow.cs:149, 229); the card box's view tabs under the group the sell state closes (SellSelectState.cs:15),
		// its list, count and hint under the objects its close closes (InventryStateBase.cs:64-65, 134), its money display, level and fame
		// change under the objects the states' close closes (SellSelectState.cs:40, InventryStateBase.cs:438-440);
		// an info screen's parts under its in/out panels, which its back button closes (SphrInfoScene.cs:597).
		static readonly Dictionary<string, string> Under = new Dictionary<string, string>
		{
			{ "Shop.m_empty_lbl", "m_empty_obj" }, { "StoryReleaseWindow.releaseBtnTextLabel", "btnObj" }, { "StoryReleaseWindow.lockTextLabel", "lockObj" },
			// (the avatar shop's empty-list text under the object its lists turn off when rows come, AvatarShopList.cs:221-248, AvatarShopSeriesList.cs:43-50)
			{ "AvatarShopList.m_empty_lbl", "m_empty_obj" }, { "AvatarShopSeriesList.m_empty_lbl", "m_empty_obj" },
			{ "InventoryUI.viewChangeToggleGroup", "viewChangeGroup" }, { "InventoryUI.numTitleLabel", "numLabelObject" }, { "InventoryUI.retentionLabel", "numLabelObject" },
			{ "InventoryUI.infoLabel", "infoLabelObject" }, { "InventoryUI.moneyUpdater", "moneyObject" }, { "InventoryUI.levelUpdater", "levelChangeObject" },
			{ "InventoryUI.fameUpdater", "fameObject" }, { "InventoryUI.listUpdater", "cardListBaseObject" }, { "SphrInfoScene.*", "UIInouts" }, { "BuddyInfoScene.*", "UIInouts" }, { "CardInfoWindow.*", "m_inouts" },
			// (the gacha check window's draw buttons under the group it shows, GachaCheckWindow.cs:462-474)
			{ "GachaCheckWindow.centerButton", "oneButtonGroup" }, { "GachaCheckWindow.leftButton", "twoButtonGroup" }, { "GachaCheckWindow.rightButton", "twoButtonGroup" },
			// (its odds button's text under the odds button, which it shows only for a gacha whose odds are shown, GachaCheckWindow.cs:342)
			{ "GachaCheckWindow.gachaOddBtnLbl", "gachaOddBtn" },
			// (the card exchange's confirm window: its exchange button's text under the button, which it hides where the
			// materials fall short, CmnExchangeConfirmWindow.cs:151)
			{ "CmnExchangeConfirmWindow.exchangeButtonText", "exchangeButton" },
			// (the gacha ticket's check window: its multi-use button's text under the multi-use button, which it hides for a
			// single ticket, CmnWindowGachaCheck.cs:69-71)
			{ "CmnWindowGachaCheck.m_multi_use_btn_lbl", "m_canUseMultiBtn" },
			// The missions' empty text under the object the game shows for no rows (Mission.cs:230); the story release window's
			// release view holds its button, texts, name and material slots' place, its lock view its name (StoryReleaseWindow.cs:148), that place
			// its slots (which it centers, StoryReleaseWindow.cs:170), a slot its icon and count (it hides an unused slot, StoryReleaseWindow.cs:176);
			// the ticket result's count under its use button; the special honor list under its mode's object; the story menu's lists
			// and names under their in/out objects (StoryMenu.cs:244-330; not its event and chapter lists, which it fills while their
			// pages are hidden, StoryMenu.cs:848-873, 712: there they would come back with no rows), its event button among its side
			// buttons (StoryMenu.cs:199, 265-291); an event page button's parts
			// under its own object (EventPageFunctionBtn.cs:31); a list window's blank label under its blank object
			// (SkillListWindow.cs:151); a mission row's action text under its button (MissionListItem.cs:127).
			{ "Mission.blankLabel", "blankObject" }, { "MissionListItem.actionLabel", "actionButton" }, { "StoryReleaseWindow.btnObj", "releaseObj" }, { "StoryReleaseWindow.releaseStoryNameLabel", "releaseObj" },
			{ "StoryReleaseWindow.releaseTextLabel", "releaseObj" }, { "StoryReleaseWindow.errTextLabel", "releaseObj" }, { "StoryReleaseWindow.itemListPos", "releaseObj" },
			{ "StoryReleaseWindow.lockStoryNameLabel", "lockObj" },
			// (a deck skill row's icon holder under its hold control, which finds the card's image under it, SkillListCardControl.cs:131)
			{ "SkillListItem.m_card_link_obj", "m_cardctrl" },
			{ "StoryReleaseWindow.needItems", "itemListPos" }, { "NeedItem.rewardIcon", "itemObj" }, { "NeedItem.possessionLabel", "itemObj" }, { "CmnWindowGachaResult.reUseCountLbl", "useItemBtn" },
			{ "Profile_DetailWindow.specialHonorList", "special" }, { "Profile_DetailWindow.honorList", "nomal" },
			// (the honor window's slot tabs under its normal mode's object, whose list their change refills: the special mode,
			// which hides it, takes slot S only, Profile_DetailWindow.cs:282-287, 337-345)
			{ "Profile_DetailWindow.toggleGroup", "nomal" },
			{ "StoryMenu.cardSelectList", "cardSelectObj" }, { "StoryMenu.charaSelectList", "charaSelectObj" }, { "StoryMenu.charaStorySelectList", "charaStorySelectObj" },
			{ "StoryMenu.eventStorySelectList", "eventStorySelectObj" }, { "StoryMenu.mainEpisodeListPicker", "storySubListObj" },
			{ "StoryMenu.eventName", "eventStorySelectObj" }, { "StoryMenu.cardName", "charaStorySelectObj" }, { "StoryMenu.eventStoryBtn", "sideBtnObj" },
			// (a chapter row's voice download bar and percentage under its download panel, which the download shows and its end
			// hides, MainStoryListItem.cs:218-219, 252-258)
			{ "MainStoryListItem.downloadBar", "downloadObject" }, { "MainStoryListItem.downloadPerLbl", "downloadObject" },
			// (a character row's count of new stories on its badge, which it shows only for one or more, CharStoryListItem.cs:47-49)
			{ "CharStoryListItem.arrival", "badge" },
			{ "FunctionBtn.*", "mainObj" }, { "BLANK_GROUP.lbl", "obj" },
			// (a battle's burst window message under the object it moves and hides, BuddySlotSet.cs:139, 196; a panel's hold
			// button text under its button, ArthurPanelBase.cs:705)
			{ "MSG_GROUP.lbl", "obj" }, { "SWITCHHOLDBTN_GROUP.lbl", "obj" },
			// (a deck support slot's lock and unlock panels under its overlay, which an open slot hides; its key, requirement icons
			// and texts under the lock panel, which the unlock panel and the cover hide, DeckListCardSlot.cs:738-791)
			{ "SUPPORTREQUIREMENT_GROUP.lock_obj", "obj" }, { "SUPPORTREQUIREMENT_GROUP.open_obj", "obj" }, { "SUPPORTREQUIREMENT_GROUP.key_icon", "lock_obj" },
			{ "SUPPORTREQUIREMENT_GROUP.req00_icon", "lock_obj" }, { "SUPPORTREQUIREMENT_GROUP.req01_icon", "lock_obj" }, { "SUPPORTREQUIREMENT_GROUP.req02_icon", "lock_obj" },
			{ "SUPPORTREQUIREMENT_GROUP.req00_lbl", "lock_obj" }, { "SUPPORTREQUIREMENT_GROUP.req01_lbl", "lock_obj" }, { "SUPPORTREQUIREMENT_GROUP.req02_lbl", "lock_obj" },
			// The status popup's labels under its popup (Menu_StatusInfoPopup.cs:81); the buddy info's groups' parts under their
			// rows, its profile groups under their object (BuddyInfoList.cs:140-141); the tower's all-clear texts under their object,
			// its ranking's error text under its in/out part, its ranking's list under the list's in/out part (TowerQuestRanking.cs:61,
			// 77: its back button's Out hides it); the tower's floor texts and first rewards under its challenge panel, its hint under
			// the hint's (TowerQuestSelect.cs:470-513: closed as the deck or the ranking opens), its lose limit with them (the challenge's
			// lose marks, ShowChallengeQuestLoseCount); its past floors' rank text and list under their panel (the list under its
			// in/out part, opened with the screen and closed while a rank is picked, TowerQuestSelect.cs:180, 697-723); the room
			// list's blank text under its blank object.
			{ "Menu_StatusInfoPopup.*", "m_popup" }, { "SKILL_GROUP.*", "clipItem" }, { "OTHER_GROUP.*", "clipItem" }, { "HONOR_GROUP.*", "clipItem" },
			{ "BACKGROUND_GROUP.*", "clipItem" }, { "BuddyInfoList.otherGrp", "profileAllGrp" }, { "BuddyInfoList.honorGrp", "profileAllGrp" },
			{ "BuddyInfoList.bgGrp", "profileAllGrp" }, { "BuddyInfoList.storyGrp", "profileAllGrp" }, { "TowerQuestSelect.labelFixAllClearText", "objCallangeAllClear" },
			{ "TowerQuestSelect.labelAllClearText", "objCallangeAllClear" }, { "TowerQuestRanking.errorLabelText", "errorLabel" }, { "TowerQuestRanking.rankerListPicker", "rankerList" },
			{ "TowerQuestSelect.labelTarget", "objChallenge" }, { "TowerQuestSelect.labelPlayItem", "objChallenge" }, { "TowerQuestSelect.labelPlayBtn", "objChallenge" },
			{ "TowerQuestSelect.listFirstReward", "objChallenge" }, { "TowerQuestSelect.labelNoFirstReward", "objChallenge" }, { "TowerQuestSelect.labelExplainPlay", "objChallenge" }, { "TowerQuestSelect.labelHint", "objHint" }, { "TeamLoRoomList.m_brank_lbl", "m_brank_obj" },
			// (a room deck row's attribute, skill and status numbers under the three panels it shows one of, TeamSlStDeckInfoListItem.cs:311-318)
			{ "TeamSlStDeckInfoListItem.m_attr_label", "m_deck_params[0]" }, { "TeamSlStDeckInfoListItem.m_skill_label", "m_deck_params[1]" },
			{ "TeamSlStDeckInfoListItem.m_param_label", "m_deck_params[2]" },
			{ "TowerQuestSelect.labelFloorBtn", "objPastQuest" }, { "TowerQuestSelect.listPastQuest", "objListPastQuest" }, { "TowerQuestSelect.objListPastQuest", "objPastQuest" },
			// (the card collection's blank text under its blank object, CardCl.cs:531)
			{ "PAGELIST_GROUP.brank_lbl", "brank_obj" },
			// (a card's how-to-get row: its two button lists under the objects it shows one of, CardInfoHowToGetCardListItem.cs:103)
			{ "CardInfoHowToGetCardListItem.evoTypeList", "evoTypeObj" }, { "CardInfoHowToGetCardListItem.getTypeList", "getTypeObj" },
			// (the gacha's lineup select window: its lists and count under its in/out panels, LineupSelectWindow.cs:52, 81, 104)
			{ "LineupSelectWindow.*", "m_inouts" },
			// (a card exchange row's voice actor text under its badge, which its Update shows only in the possession-only view,
			// CardExchangeLineupListItem.cs:57)
			{ "CardExchangeLineupListItem.m_cv_label", "m_cv" },
			// (the arthur pick's title text under its in/out title, which the name window's open closes, IntroSlPl.cs:300)
			{ "IntroSlPl.m_title_lbl", "m_title" },
			// (the options' avatar and arthur display toggles under its Model tab's panel, its sound toggles and sliders under its
			// Sound tab's, its push notice, hint and burst confirm toggles under its Base tab's: its tabs show one panel at a time,
			// OptionWindow.cs:485-491, in its Group's order)
			{ "OptionWindow.pushNoticeButtonGroup", "tabGroupParent[0]" }, { "OptionWindow.hintButtonGroup", "tabGroupParent[0]" }, { "OptionWindow.burstskillConfirmButtonGroup", "tabGroupParent[0]" },
			{ "OptionWindow.avatarButtonGroup", "tabGroupParent[1]" }, { "OptionWindow.arthurButtonGroup", "tabGroupParent[1]" }, { "OptionWindow.volumeButtonGroup", "tabGroupParent[2]" },
			{ "OptionWindow.seVolumeSlider", "tabGroupParent[2]" }, { "OptionWindow.voiceVolumeSlider", "tabGroupParent[2]" }, { "OptionWindow.bgmVolumeSlider", "tabGroupParent[2]" },
			// (the deck screen's arthur and deck lists under their in/out animations, DeckSl.cs:1225-1226, 1326-1327; the race's
			// info under its in/out object, which opens and closes with it, RaceSl.cs:55-58, 75)
			{ "DeckSl.arthurList", "arthurListSwipeAnimation" }, { "DeckSl.deckList", "deckListSwipeAnimation" }, { "RaceSl.m_race_info", "m_race_info_obj" },
			// (the menu's title: its image, texts and quest mark under its in/out part, which its Open and Close play, Menu_Title.cs:72, 89)
			{ "Menu_Title.*", "m_inout" },
			// (the main story's replay page: its chapter and story lists under their in/out objects, which its select and back
			// buttons show and hide, StMainSl.cs:340-345, 413, 423)
			{ "StMainSl.m_chapter_list", "m_logmain_obj" }, { "StMainSl.m_story_list", "m_logsub_obj" },
			// (a card icon's numbers under the badges the game shows and hides: its pick order, its stack's picked count and its
			// count as a material, CardIcon20_00.cs:384-385, 493-494, 557-558)
			{ "CardIcon20_00.m_count_label", "m_count_icon" }, { "CardIcon20_00.m_mat_select_lbl", "m_mat_select_obj" },
			{ "CardIcon20_00.m_change_to_mat_num_lbl", "m_change_to_mat_num_obj" },
			// (the evolution's card material slots, their counts and backs under the card materials' object, which a sphere or
			// buddy base hides for its own material list, EvoMaterialCardUpdater.cs:513-515)
			{ "EvoMaterialCardUpdater.materialLinkSlots", "cardMaterialObject" }, { "EvoMaterialCardUpdater.materialHaveLabels", "cardMaterialObject" },
			{ "EvoMaterialCardUpdater.materialBackObject", "cardMaterialObject" }, { "EvoMaterialCardUpdater.iconObjects", "cardMaterialObject" },
			// (a sphere's and a buddy icon's pick order under its badge, which the game shows and hides, Sphere20_00.cs:152-167,
			// BuddyIcon20_00.cs:367-378)
			{ "Sphere20_00.m_count_label", "m_count_icon" }, { "BuddyIcon20_00.countLabel", "countIcon" },
			// (the deck view's menu buttons under its menu panel, which its Close slides out as the card box opens, DeckSl.cs:21-50, 1328)
			{ "MenuUI.*", "menuObj" },
			// (the deck screen's OK under its side buttons, which only its deck select opens, and its partner select OK under the
			// partner buttons, which only its deck views open, DeckSl.cs:168-185, 707-718, 747-757)
			{ "DeckSl.ok_btn", "m_sidebtn_obj" }, { "DeckSl.partnerOkBtn", "partnerInfoBtnObj" },
			// (the sale's mode button under the animation that slides it out in the card box's other modes, CardSell.cs:142, 261-284)
			{ "CardSell.modeChangeButton", "modeChangeButtonAnimation" },
			// (the fusions' start button among their side buttons, which their Close slides out as the card box opens, FusionCommonUI.cs:43)
			{ "FusionCommonUI.fusionStartButton", "sideButtonAnimation" },
			// (the love-up window's skill level-up text under its message, which it shows only where the card's next support skill
			// is set, CardLoveUpWindow.cs:616-629)
			{ "CardLoveUpWindow.m_skill_up_lbl", "m_message_obj" },
			// (a love-up item row's picked count under its frame, which the row shows only while one is picked, CardLoveUpListItem.cs:209-213)
			{ "CardLoveUpListItem.m_select_lbl", "m_select_obj" },
			// (the card box's empty text under its empty object, which a list with rows hides, CardInventoryUpdater.cs:471)
			{ "CardInventoryUpdater.m_empty_label", "m_empty_obj" },
			// (a profile's exp bar and next-level exp under its exp group, which it shows only on the player's own, Profile_Info.cs:43, 58-62)
			{ "Profile_Info.m_exp_bar", "m_exp_group" }, { "Profile_Info.m_next_exp_num", "m_exp_group" },
		};
		// In/out parts that their prefab holds off the screen until their In plays ("Class.field": a part of that class): a menu
		// tab's sub-menus (the game hides them when the tab is deselected, Menu_Item.Hide; a tab never opened has never slid
		// them in), but Home's, on the screen as the menu lands on it (Menu_HomeItem.OpenMenu slides its first in only once
		// it has played), all but its story page (slid in by onClickStory); the menu's tabs themselves (Menu_ItemMgr.Open slides
		// them in: Home opens them, Home.cs:546, another scene's menu button, Menu.SwitchMenu); a battle's chalice switch button
		// (SphrSelectWindow.Open slides it in on an attack, SphrSelectWindow.cs:141).
		public static readonly string[] OffScreen = { "Menu_BattleItem.m_sub_menu", "Menu_ExploreItem.m_sub_menu", "Menu_KnightItem.m_sub_menu",
			"Menu_FriendItem.m_sub_menu", "Menu_ShopItem.m_sub_menu", "Menu_GachaItem.m_sub_menu", "Menu_StoryItem.m_sub_menu", "Menu_HomeItem.m_sub_menu[2]", "Menu.m_itemm_mgr",
			"SphrSelectWindow.switchWindowBtn",
			// (the deck screen's side buttons, slid in by its deck select only, and its partner buttons, by its deck views only:
			// DeckSl.cs:705-718; its menu panel, the chat, costume and skill list buttons, slid in by its Open, DeckSl.cs:35-38, 1227)
			"DeckSl.m_sidebtn_obj", "DeckSl.partnerInfoBtnObj", "MenuUI.menuObj",
			// (the side story select's start button, slid in by its story list and out on the way back, not by its section list
			// that the scene opens on: StSubSl.cs:331-342, 362, 420)
			"StSubSl.btn_StSubSlSideBtn",
			// (the tower ranking's error text, slid in only when the ranking fails: TowerQuestRanking.cs:64; the card box's batch
			// select button, slid in by the sell and move modes, not in the buddy view: SellSelectState.cs:24; its warehouse extension
			// button, slid in by the warehouse view: InventryStateBase.cs:89-92; its money display, slid in by the states that price
			// a pick, not by the plain box: SellSelectState.cs:16, InventryStateBase.cs:428; its level and fame change, slid in by the
			// fusions' states: InventryStateBase.cs:429-430, 609-610)
			"TowerQuestRanking.errorLabel", "InventoryUI.batchSelectButton", "InventoryUI.warehouseExtensionButton", "InventoryUI.moneyObject",
			"InventoryUI.levelChangeObject", "InventoryUI.fameObject",
			// (the card box's list, sort button, view tabs, decision and back buttons, count and hint, slid in by its Open where a
			// scene opens it: the deck's keeps them out until a slot's edit opens it, Deck.cs:315, InventryStateBase.cs:55-58, 77-83)
			"InventoryUI.cardListBaseObject", "InventoryUI.sortButton", "InventoryUI.viewChangeGroup", "InventoryUI.decisionButton",
			"InventoryUI.backButton", "InventoryUI.infoLabelObject", "InventoryUI.numLabelObject",
			// (its move buttons and the move mode's cancel, slid in by its menu where its state moves cards: InventryStateBase.cs:85-97,
			// CardMoveSelectState.cs:23, CardFusionModeStates.cs:21)
			"InventoryUI.toWarehouseButton", "InventoryUI.toInventoryButton", "InventoryUI.moveCancelButton",
			// (the card exchange's lineup switch button, slid in by a shop's pick and out on the way back to the shop list: CardExchange.cs:71, 80)
			"CardExchange.m_switch_lineup",
			// (the gacha's home and back buttons, one slid in as the gacha opens: the back button where a scene stacked it, else the home button, Gacha.cs:249-255)
			"Gacha.homeBackAnimation", "Gacha.backBtnAnimation",
			// (the menu's title, slid in only by its Open: none where SetupScene opens none, the item box's, Menu_Title.cs:170-174, 243; Home's opens with its menu, Menu.cs:182)
			"Menu_Title.m_inout",
			// (the battle's cancel button, shown only once a card is picked: it starts unseen and plays its In only on a change,
			// CancelBtn.cs:22-29, EndBtn.cs:312-332; its sphere button, which starts out and slides in only for a deck with
			// spheres, SphereBtn.cs:32, 219-229)
			"CancelBtn", "SphereBtn",
			// (the profile's name edit button, slid in only on the player's own profile: Profile.cs:195-197)
			"Profile.m_name_edit_btn",
			// (the party screen's rank, members, list, side, auto and back buttons, slid in by its Open once the deck's OK is pressed,
			// TeamSlPl.cs:352-363; the deck's back button, slid in by its select and views only, DeckSl.cs:711-726)
			"TeamSlPl.m_rank", "TeamSlPl.m_member", "TeamSlPl.m_list", "TeamSlPl.m_sidebtn", "TeamSlPl.m_auto_btn", "TeamSlPl.m_backbtn", "DeckSl.back_btn" };
		// The sub-menu pages holding a tab's buttons ("Class.handler": its class's SUB_MENU values, or m_sub_menu's index; the battle
		// tab's top page opens the quest and arena pages, Menu_BattleItem.cs:339-460, their buttons open the next pages or scenes;
		// Home's top page 1 opens its story page 2, Menu_HomeItem.cs:436-456).
		public static readonly Dictionary<string, string> SubPages = new Dictionary<string, string>
		{
			{ "Menu_BattleItem.onClickQuest", "TOP" }, { "Menu_BattleItem.onClickArena", "TOP" },
			{ "Menu_BattleItem.onClickOne", "QUEST_TOP" }, { "Menu_BattleItem.onClickEveryone", "QUEST_TOP" },
			{ "Menu_BattleItem.onClickRoomMake", "QUEST_MULTI" }, { "Menu_BattleItem.onClickRoomSearch", "QUEST_MULTI" },
			{ "Menu_BattleItem.onClickPvP", "ARENA_RACE_TOP,ARENA_TOWER_TOP" }, { "Menu_BattleItem.onClickTeamRace", "ARENA_RACE_TOP,ARENA_TOWER_TOP" },
			{ "Menu_BattleItem.onClickTower", "ARENA_TOWER_TOP" },
			{ "Menu_HomeItem.onClickStory", "1" }, { "Menu_HomeItem.OpenMainStory", "2" }, { "Menu_HomeItem.onClickMainStory", "2" },
			{ "Menu_HomeItem.onClikStoryMenu", "2" }, { "Menu_HomeItem.onClickSubStory", "2" }, { "Menu_HomeItem.onClickCardCl", "2" },
		};
		// Lists of buttons and the handlers their prefab links to them, in order ("Class.field"): the gacha lineup's type buttons
		// (button i the arthur type i + 1, GachaLineupWindow.cs:399), the avatar series window's parts and rewards, the event page's
		// shortcut and point slots (EventPageFunctionBtn.cs:154, EventPagePoint.cs:138); a single part's: its buttons (the event
		// page's quest pages, EventPageQuestBtn.cs:63).
		public static readonly Dictionary<string, string> Sends = new Dictionary<string, string>
		{
			{ "EventPageFunctionBtn.functionBtn", "OnClickFunction01,OnClickFunction02,OnClickFunction03,OnClickFunction04" },
			{ "EventPagePoint.point", "OnClickPoint01,OnClickPoint02,OnClickPoint03,OnClickPoint04" },
			{ "EventPageQuestBtn.page01", "OnClikSolo,OnClikMulti" }, { "EventPageQuestBtn.page02", "OnClikRoomCreate,OnClikRoomSearch,OnClikReturn" },
			{ "GachaLineupWindow.typeButtonObj", "OnClickMercenary,OnClickMillionaire,OnClickThief,OnClickSinger,OnClickTypeMix" },
			{ "AvatarShopSeriesWindow.m_parts", "onClickParts01,onClickParts02,onClickParts03,onClickParts04,onClickParts05,onClickParts06,onClickParts07" },
			{ "AvatarShopSeriesWindow.m_comp_reward", "onClickComp01,onClickComp02,onClickComp03" },
			// (the lineup select window's buttons, on its in/out panels: shown only while it is open)
			{ "LineupSelectWindow.m_inouts", "OnConfirmButton,OnAutoSelButton,OnLastTimeButton,OnCloseButton" },
			// (the deck check window's buttons in their groups, DeckSlCheckWindow.cs:25; a card info's story jump on its story row, CardInfoProfile.cs:394,
			// its collection jump on its collection row, CardInfoProfile.cs:371)
			{ "DeckSlCheckWindow.m_btngrp", "onClick01,onClick02,onClick03,onClick04,onClick05" }, { "CardInfoProfile.m_story_grp", "onClickJumpCharaStory" },
			// (a story row's lock mark, its unlock text's button, shown only on a locked row: StSubSl_SubListItem.cs:138-156,
			// StEventSl_EventStoryListItem.cs:108-120)
			{ "StSubSl_SubListItem.btn_LockInfoBtn", "onEdit" }, { "StEventSl_EventStoryListItem.btnLockInfoBtn", "onEdit" },
			{ "CardInfoProfile.m_cardcl_grp", "onClickJumpCardCollection" },
			// (a gacha row's buttons: its one-button group's draw, its two-button group's two, the one it shows, GachaLineupListItem.cs:307-345)
			{ "GachaLineupListItem.buttonOneGroup", "OnClickLeft" }, { "GachaLineupListItem.buttonTwoGroup", "OnClickLeft,OnClickRight" },
			// (a gift notice's information button, hidden where it shows a reward or a banner: PresentWindow.cs:95-117)
			{ "PresentWindow.m_infomation_button", "OnClickInformationButton" },
			// (a room's deck row's select button, turned off for a deck with a warning: TeamSlStDeckInfoListItem.cs:103)
			{ "TeamSlStDeckInfoListItem.m_select_btn", "OnClickButton" },
			// (the story menu's start button, shown only on its story list pages and hidden on the others, StoryMenu.cs:294-330)
			{ "StoryMenu.storyStartBtn", "onEnter" },
			// (its tabs, the side buttons shown only on its three top pages, StoryMenu.cs:265-291, hidden on their story lists and a character's sections;
			// the event tab its event button, shown only where an event list came back, StoryMenu.cs:199)
			{ "StoryMenu.sideBtnObj", "OnMainClick,OnCharClick" }, { "StoryMenu.eventStoryBtn", "OnEventClick" },
			// (the tower's challenge button, on its challenge panel, which the ranking and the past floors close, TowerQuestSelect.cs:341-372;
			// its rank button, labelFloorBtn, on the past floors' panel, which only the past button opens)
			{ "TowerQuestSelect.objChallenge", "OnClickNext" }, { "TowerQuestSelect.objPastQuest", "OnClickChangeRank" },
			// (the room search's type, group and quest buttons, in their order: a group waits for a type, a quest for a group, a
			// password turns all off, TeamLo_PassWindow.cs:123-130, 248-270, 370-402)
			{ "TeamLo_PassWindow.m_mode_btn_list", "onClickType,onClickGroup,onClickQuest" },
			// (the gacha check window's odds button, shown only where the gacha's odds are shown, GachaCheckWindow.cs:342)
			{ "GachaCheckWindow.gachaOddBtn", "OnOpenUnitRatioWindow" },
			// (the gacha ticket's check window's multi-use button, shown only for more than one ticket, CmnWindowGachaCheck.cs:69-71)
			{ "CmnWindowGachaCheck.m_canUseMultiBtn", "OnClickMultiUseBtn" },
			// (the options' volume sliders, on their Sound tab, each sending its handler as it moves, OptionWindow.cs:418-428)
			{ "OptionWindow.seVolumeSlider", "OnSEVolumeChange" }, { "OptionWindow.voiceVolumeSlider", "OnVoiceVolumeChange" }, { "OptionWindow.bgmVolumeSlider", "OnBGMVolumeChange" },
		};
		// Handlers whose only button is the effect the game makes for them and sends their click (the all-target marks,
		// EnemySet.cs:349, HandSlotSet.cs:594, ArthurPanelSet's; a panel's target mark, ArthurPanelBase.cs:2055, 1196; an
		// enemy's, Enemy.cs:648): none while the game shows none. (Handlers that only another handler calls have no button: the
		// stage info's challenge and limit-list confirms, which its one confirm button picks by the boss, TeamSlStDropInfoWindow.cs:227-238, 428-437.)
		public static readonly string[] MarkButtons = { "EnemySet.onClickAllTarget", "HandSlotSet.onClickAllTarget", "ArthurPanelSet.onClickAllTarget", "ArthurPanelBase.onClickTargetChangePlayer",
			"ArthurPanelBase.onClickTarget", "Enemy.onClickTarget", "TeamSlStDropInfoWindow.OnChallengeConfirmButton", "TeamSlStDropInfoWindow.OnDeckLimitCardListConfirmButton" };
		// Parts whose object the prefab names as the code finds it: the story menu's section list, the picker "DynamicPicker" under
		// "SubStory_ChrList" (StSubSl_ChrListItem.cs:363).
		static readonly Dictionary<string, string> Named = new Dictionary<string, string> { { "StoryMenu.cardSelectObj", "SubStory_ChrList" }, { "StoryMenu.cardSelectList", "DynamicPicker" } };
		// Parts whose prefab holds a class derived from the field's: the card collection's page list is its own list, whose page
		// arrows turn its pages (CardClCardList.cs:133-165) and which its cards' controls press and refresh (CardClCardControl.cs:19).
		static readonly Dictionary<string, string> Kinds = new Dictionary<string, string> { { "PAGELIST_GROUP.list", "ui.cardcl.CardClCardList" } };
		// A menu badge's link is named by its kind, the one its holding field names (Menu_Pop.cs:76 reads Menu_Pop.TYPE from
		// the name's last two digits: "Pop_05", a lock).
		static readonly Dictionary<string, string> Badges = new Dictionary<string, string> { { "m_pop_batch", "Batch" }, { "popBatch", "Batch" }, { "m_pop_new", "New" },
			{ "m_pop_emergency", "Emergency" }, { "m_pop_sale", "Sale" }, { "m_pop_lock", "Lock" }, { "m_pop_bonus", "Bonus" }, { "m_pop_pvp", "Rank" }, { "m_pop_teamrace", "Race" } };
		static string s_Name;
		// Parts that are a part of another of their owner's parts ("field.Class.field": the part of that class on the object
		// the field holds): the profile's name and comment are the labels its info panel fills (Profile.cs:487, Profile_Info.cs:99).
		static readonly Dictionary<string, string> Same = new Dictionary<string, string> { { "Profile.m_name", "m_info.Profile_Info.m_player_name" }, { "Profile.m_comment", "m_info.Profile_Info.m_comment_label" },
			// the shop's lineup is its item list's picker (Shop.cs:205); the avatar shop's shown list is the one its sort button sorts (AvatarShopSideBtn.cs:15)
			{ "Shop.m_lineup_list", "m_item_list.ShopItem.m_list" }, { "AvatarShop.m_shop_list", "m_side_btn.AvatarShopSideBtn.m_shop_list" } };
		static object SameAs(Component on, string path)
		{
			Component part = on.gameObject.GetComponent(Find(path.Split('.')[1]));
			return part.GetType().GetField(path.Split('.')[2], BindingFlags.Instance | BindingFlags.NonPublic).GetValue(part);
		}
		static List<string> Contained(Type type)
		{
			Scan();
			var words = new List<string>();
			for (Type t = type; t != null; t = t.BaseType) if (s_Contains.TryGetValue(t, out List<string> w)) words.AddRange(w);
			return words.Count > 0 ? words : null;
		}
		// The words a class looks for in names: "X" in name.Contains("X").
		static Dictionary<Type, List<string>> s_Contains;
		// The classes the game adds as parts itself (AddComponent<UI_InOut>()).
		static HashSet<Type> s_Added;
		static void Scan()
		{
			if (s_Found != null) return;
			s_Added = new HashSet<Type>();
			s_Found = new Dictionary<Type, string>();
			s_Indexes = new Dictionary<FieldInfo, int>();
			s_Contains = new Dictionary<Type, List<string>>();
			MethodInfo contains = typeof(string).GetMethod("Contains", new[] { typeof(string) });
			MethodInfo find = typeof(GameObject).GetMethod("Find", new[] { typeof(string) });
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			foreach (Type t in s_Game.GetTypes())
				foreach (MethodBase m in t.GetMethods(all).Cast<MethodBase>().Concat(t.GetConstructors(all)))
				{
					byte[] il = m.GetMethodBody()?.GetILAsByteArray();
					if (il == null) continue;
					Type[] ta = t.IsGenericType ? t.GetGenericArguments() : null, ma = m.IsGenericMethod ? m.GetGenericArguments() : null;
					string str = null, found = null;
					int field = 0, strField = 0;
					var kept = new Dictionary<int, string>();
					for (int i = 0; i < il.Length;)
					{
						short code = il[i] == 0xFE ? (short)(0xFE00 | il[i + 1]) : il[i];
						i += il[i] == 0xFE ? 2 : 1;
						if (!s_Ops.TryGetValue(code, out OpCode op)) break;
						int token = i + 4 <= il.Length ? BitConverter.ToInt32(il, i) : 0;
						// A found object kept in a local (stloc) and read back (ldloc) before GetComponent.
						int st = code >= 0x0A && code <= 0x0D ? code - 0x0A : op == OpCodes.Stloc_S ? il[i] : -1, ld = code >= 0x06 && code <= 0x09 ? code - 0x06 : op == OpCodes.Ldloc_S ? il[i] : -1;
						int constant = code >= 0x16 && code <= 0x1E ? code - 0x16 : op == OpCodes.Ldc_I4_S ? (sbyte)il[i] : op == OpCodes.Ldc_I4 ? token : -1;
						i += Operand(op.OperandType, il, i);
						if ((op == OpCodes.Call || op == OpCodes.Callvirt) && token >> 24 == 0x2B)
							try { if (m.Module.ResolveMethod(token, ta, ma) is MethodInfo add && add.Name == "AddComponent") s_Added.Add(add.GetGenericArguments()[0]); }
							catch (Exception) { }
						if (field != 0 && constant >= 0)
						{
							FieldInfo f = null;
							try { f = m.Module.ResolveField(field, ta, ma); }
							catch (Exception) { }
							if (f != null && f.FieldType.IsArray) s_Indexes[f] = Math.Max(constant, s_Indexes.TryGetValue(f, out int n) ? n : 0);
						}
						field = op == OpCodes.Ldfld || op == OpCodes.Ldsfld ? token : 0;
						string lit = null, name = found;
						found = null;
						if (op == OpCodes.Ldstr) lit = m.Module.ResolveString(token);
						else if ((op == OpCodes.Call || op == OpCodes.Callvirt) && (str != null || name != null || strField != 0))
						{
							MethodBase called = null;
							try { called = m.Module.ResolveMethod(token, ta, ma); }
							catch (Exception) { }
							if (str != null && called == find) found = str;
							else if (called == contains && (str ?? StaticString(m, strField, ta, ma)) is string word && word.Length > 0)
							{
								str = word;
								if (!s_Contains.TryGetValue(t, out List<string> words)) s_Contains[t] = words = new List<string>();
								if (!words.Contains(str)) words.Add(str);
							}
							else if (name != null && called is MethodInfo mi && mi.IsGenericMethod && mi.Name == "GetComponent") s_Found[mi.GetGenericArguments()[0]] = name;
						}
						if (st >= 0) kept[st] = name;
						else if (ld >= 0 && kept.TryGetValue(ld, out string k) && k != null) found = k;
						str = lit;
						strField = op == OpCodes.Ldsfld ? token : 0;
					}
				}
		}
		// The text of a static readonly string field (a name constant read where it is used).
		static string StaticString(MethodBase m, int token, Type[] ta, Type[] ma)
		{
			if (token == 0) return null;
			try
			{
				FieldInfo f = m.Module.ResolveField(token, ta, ma);
				return f.IsStatic && f.IsInitOnly && f.FieldType == typeof(string) ? (string)f.GetValue(null) : null;
			}
			catch (Exception) { return null; }
		}
		static readonly Dictionary<short, OpCode> s_Ops = typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static).Select(f => (OpCode)f.GetValue(null)).ToDictionary(o => o.Value);
		static int Operand(OperandType t, byte[] il, int at)
		{
			switch (t)
			{
				case OperandType.InlineNone: return 0;
				case OperandType.ShortInlineBrTarget: case OperandType.ShortInlineI: case OperandType.ShortInlineVar: return 1;
				case OperandType.InlineVar: return 2;
				case OperandType.InlineI8: case OperandType.InlineR: return 8;
				case OperandType.InlineSwitch: return 4 + 4 * BitConverter.ToInt32(il, at);
				default: return 4;
			}
		}
	}
}
