/*
 * Shows the unlock conditions of the selected stage when it is still locked and hides itself when
 * it is open. The text is built from the required stage IDs: each ID is looked up in the stage
 * list and shown as its 1-based position, with commas between entries.
 */
using UnityEngine;

/// <summary>
/// ステージ情報の解放条件に使用するクラス.
/// </summary>
public class StageInfoLockInfo : INSMonoBehaviour {
	[SerializeField]
	private UILabel m_conditions_label;				// 条件を明記するラベル

	/// <summary>
	/// データの初期化
	/// </summary>
	public void SetData()
	{
		StageMgr.Stage stage = TSingleton<StageMgr>.Instance.select_stage;

		if(stage.enable)
		{
			// 開放済みの場合は無効
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);

			string text = string.Empty;
			int index = 0;

			// A required ID that is not in the stage list gives -1 and is left out; index counts
			// only the entries written, so commas appear only between them. Example: required
			// stages at positions 2 and 4 give "3,5".
			for(int i = 0; i < stage.data.require_stageid.Length; i++)
			{
				int id = stage.data.require_stageid[i];

				int stage_index = 
					TSingleton<StageMgr>.Instance.stage_list.FindIndex (x => x.data.stageid == id);

				if (0 <= stage_index)
				{
					if(0 < index)
					{
						text += ",";
					}
					text += (stage_index + 1).ToString();
					index++;
				}
			}

			m_conditions_label.text = StrTable.format(StrTable.MAIN_ID.STAGE, 40, 0, text);	// 条件
		}
	}
} // StageInfoLockInfo
