/*
 * Shows a row of star sprites for a boss's challenge progress. Awake measures the width of the
 * full row and remembers the group's starting position. updateIcon picks each star's on or off
 * sprite from one bit of state_bit, shows only the first num stars, and then calls adjustPos.
 * adjustPos shifts the group right by half a spacing for each hidden star.
 */
using UnityEngine;

/// <summary>
/// 攻略状況アイコン
/// </summary>
public class TeamLoChallengeProgressIcon : INSMonoBehaviour
{
	/// <summary>
	/// 攻略状況アイコンのスプライト名フォーマット
	/// </summary>
	static readonly string PROGRESS_ICON_SPRITE_NAME_FMT = "TeamSlSt_Star_{0:d2}";

	/// <summary>
	/// 展開先スプライト
	/// </summary>
	[SerializeField]
	private UISprite TargetSprite;

	/// <summary>
	/// 数字コマのグループのゲームオブジェクト
	/// </summary>
	[SerializeField]
	private GameObject spriteGroup;

	/// <summary>
	/// 数字コマ配列
	/// </summary>
	[SerializeField]
	private UISprite[] spriteNum;

	/// <summary>
	/// 数字コマ間隔幅
	/// </summary>
	[SerializeField]
	private float spaceWidth;

	/// <summary>
	/// 表示数字
	/// </summary>
	private int challengeCnt = 3;

	// 移動量算出用の幅
	private float maxWitdh;
	private Vector3 basePos = new Vector3();

	/// <summary>
	/// 文字群スプライト名
	/// </summary>
	[SerializeField]
	private string enableSpriteName = string.Empty;
	[SerializeField]
	private string disableSpriteName = string.Empty;

	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		// With no stars assigned, Awake leaves maxWitdh at 0 and basePos at the origin.
		if(spriteNum==null)
		{
			return;
		}

		int max = spriteNum.Length;
		float defScale = TargetSprite.transform.localScale.x;

		// Width spanned by all stars; e.g. 3 stars, spacing 20 and a target scale of 10 give
		// 2*20+10 = 50.
		maxWitdh = (max - 1)*spaceWidth + defScale;

		basePos = spriteGroup.transform.localPosition;
	}
	/// <summary>
	/// アイコン展開
	/// </summary>
	/// <param name="progress">攻略状態</param>
	public void updateIcon(proto.ChallengeProgress progress)
	{
		this.challengeCnt = progress.num;

		for(int i=0; i < this.spriteNum.Length; ++i)
		{
			// Bit i of state_bit turns star i on; e.g. state_bit 5 (binary 101) with three stars
			// gives on, off, on.
			var bit = (0 != (progress.state_bit & (1 << i)) );
			this.spriteNum[i].spriteName = string.Format(PROGRESS_ICON_SPRITE_NAME_FMT, bit ? 1 : 0);
            // Stars at or beyond num are hidden, so num 2 shows stars 0 and 1 only.
            this.spriteNum[i].gameObject.SetActive(i < this.challengeCnt); 
        }
		adjustPos();
	}
	/// <summary>
	/// 位置調整
	/// </summary>
	private void adjustPos()
	{
		// The int casts truncate before halving. Example: maxWitdh 50 and scale 10 give 25-5 = 20;
		// with spacing 20 and num 2 the offset is 20 - 10*1 = 10, so the group sits 10 right of
		// its base position.
		int hWitdh = (int)maxWitdh / 2 - (int)TargetSprite.transform.localScale.x / 2;
		float nowWith = hWitdh - spaceWidth / 2 * (challengeCnt - 1);

		spriteGroup.transform.localPosition = new Vector3(this.basePos.x + nowWith, this.basePos.y, this.basePos.z);
	}
}
