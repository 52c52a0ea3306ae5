/*
 * Shows either a NEW badge or a row of challenge stars, with each star lit from a bit mask. The
 * row is shifted so it stays aligned when fewer stars are shown. Awake measures the widest row
 * once; updateIcon then sets the stars and calls adjustPos.
 */
using UnityEngine;

public class TeamSlStChallengeProgressIcon : INSMonoBehaviour
{
    #region SerializeField
    [SerializeField]
    private GameObject newIcon;

    [SerializeField]
    private GameObject progressIcon;

    [SerializeField]
    private UISprite TargetSprite;

    [SerializeField]
    private GameObject spriteGroup;

    [SerializeField]
    private UISprite[] spriteNum;

    [SerializeField]
    private float spaceWidth;
    #endregion SerializeField
    
    #region field
    private float maxWitdh;
    private int challengeCnt;
    private Vector3 basePos = new Vector3();

    private static readonly string PROGRESS_ICON_SPRITE_NAME_FMT = "TeamSlSt_Star_{0:d2}";
    #endregion field

    private void Awake()
    {
        if (spriteNum == null)
        {
            return;
        }

        int spriteNumLength = spriteNum.Length;
        float targetWidth = TargetSprite.transform.localScale.x;
        // Width with every star shown. Example: 5 stars, spaceWidth 30 and a target width of 20
        // give 4*30+20 = 140.
        maxWitdh = (spriteNumLength - 1) * spaceWidth + targetWidth;

        basePos = progressIcon.transform.localPosition;
    }

    /// <summary>
    /// アイコン情報更新
    /// </summary>
    /// <param name="info"></param>
    public void updateIcon(proto.ChallengeProgress info)
    {
        challengeCnt = info.num;

        // NEW
        newIcon.SetActive(info.is_new != 0);
        // 進捗アイコン
        progressIcon.SetActive(info.is_new == 0);

        // spriteの表示状況を更新
        for (int i = 0; i < spriteNum.Length; i++)
        {
            // Bit i of state_bit lights star i; stars at index info.num and above are hidden.
            bool state = ((info.state_bit & 1 << i) != 0);
            spriteNum[i].spriteName = string.Format(PROGRESS_ICON_SPRITE_NAME_FMT, state ? 1 : 0);
            spriteNum[i].gameObject.SetActive(i < challengeCnt);
        }
        
        // 位置を調整
        adjustPos();
    }

    /// <summary>
    /// 位置を調整
    /// </summary>
    private void adjustPos()
    {
        float basePosX = spriteGroup.transform.localPosition.x;
        float maxPosX = basePosX + maxWitdh;
        float targetWidth = TargetSprite.transform.localScale.x;
        // The shift is maxWitdh - (challengeCnt - 1) * spaceWidth - targetWidth. It is 0 with all
        // stars shown and grows by spaceWidth for each missing star; with the numbers above and 3
        // stars it is 140-60-20 = 60. Adding it to basePos from Awake keeps repeated calls from
        // piling up.
        float posX = maxPosX - (challengeCnt - 1) * spaceWidth - targetWidth;
        float spriteAddX = posX - basePosX;

        progressIcon.transform.localPosition = new Vector3(basePos.x + spriteAddX, basePos.y, basePos.z);
    }
}
