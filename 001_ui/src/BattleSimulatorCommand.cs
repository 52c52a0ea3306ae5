/*
 * Draws a debug panel on every OnGUI pass: a command box with a heal button and two invincibility
 * toggles, plus a log window at the top right that can be shown or hidden. The toggles log only
 * when their state changes. The log window shows the text gathered through AppendLog and lets the
 * user edit it. Its save button asks a BattleSimulatorRoot in the scene to write a log file.
 */
using UnityEngine;

public class BattleSimulatorCommand : MonoBehaviour
{
	public Rect command_box_rect = new Rect(5, 5, 90, 150);
	public Rect heal_button_rect = new Rect(15, 35, 65, 25);
	public Rect muteki_button_rect = new Rect(15, 70, 65, 25);
	public Rect enemy_muteki_button_rect = new Rect(15, 105, 65, 25);

	/// <summary>
	/// These hold the toggle states from the last pass. GUI.Toggle is redrawn every pass, so
	/// comparing its return value with these is how a click is detected.
	/// </summary>
	private bool mutekiTmp_ = false;
	private bool enemyMutekiTmp_ = false;

	private Vector2 scrollViewVector = Vector2.zero;
	private string innerText = string.Empty;
	private bool logActive_ = false;

	/// <summary>
	/// Each entry ends with a newline, and LogScrollView relies on that when it counts lines.
	/// </summary>
	public void AppendLog(string str){ innerText = innerText + str + "\n"; }

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}

	void OnGUI()
	{
		GUI.Box(command_box_rect, "Command");

		HealButton();
		MutekiButton();
		EnemyMutekiButton();

		LogScrollView();
	}

	private void HealButton()
	{
		if (GUI.Button (heal_button_rect, "HP回復"))
		{
			Debug.Log("Pushed HEAL Button!");
    	}
	}

	private void MutekiButton()
	{
		bool work = GUI.Toggle(muteki_button_rect, mutekiTmp_, "無敵");
		if(mutekiTmp_ != work)
		{
			Debug.Log("Pushed INVINCIBLE Button!");
			mutekiTmp_ = work;
		}
	}

	private void EnemyMutekiButton()
	{
		bool work = GUI.Toggle(enemy_muteki_button_rect, enemyMutekiTmp_, "敵無敵");
		if(enemyMutekiTmp_ != work)
		{
			Debug.Log("Pushed ENEMY INVINCIBLE Button!");
			enemyMutekiTmp_ = work;
		}
	}

	private void LogScrollView()
	{
		float button_width = 80;
		float button_height = 25;
		Rect log_button_rect = new Rect((float)Screen.width - button_width, 5, button_width, button_height);

		logActive_ = GUI.Toggle(log_button_rect, logActive_, "ログ画面");
		if(!logActive_)
		{
			return;
		}

		// The integer division happens before the float conversion, so a screen 1280 px wide gives
		// 853, not 853.33.
		float width = Screen.width * 2 / 3;
		float height = Screen.height * 2 / 3;

		// Every entry ends in a newline, so Split yields one trailing empty element. For example,
		// "a\nb\n" splits into 3 parts, so count is 2.
		int count = innerText.Split('\n').Length - 1;

		// The scroll content is at least as tall as the visible area, and grows to one line height
		// per entry plus 10 px.
		float view_height = Mathf.Max (height, GUI.skin.scrollView.lineHeight*count + 10);

		scrollViewVector = GUI.BeginScrollView (new Rect((float)Screen.width - width - 5, button_height + 5, width, height), scrollViewVector, new Rect(0, 0, width*2, view_height));

		Rect text_area_rect = new Rect(0, 0, width*2, view_height);
		// TextArea returns the edited text, so anything typed into the window replaces innerText.
		innerText = GUI.TextArea (text_area_rect, innerText);

        GUI.EndScrollView ();

		Rect save_button_rect = log_button_rect;
		save_button_rect.x -= 100;
		if(GUI.Button(save_button_rect, "ログ保存"))
		{
			// If the scene has no BattleSimulatorRoot, the button does nothing.
			UnityEngine.Object obj = FindObjectOfType(typeof(BattleSimulatorRoot));
			BattleSimulatorRoot battle_simulator = obj as BattleSimulatorRoot;
			if( battle_simulator )
			{
				battle_simulator.SaveLog("battle_log.txt");
			}
		}
	}
}
