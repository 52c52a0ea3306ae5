/*
 * Shows the sphere that the selected evolution base will become, together with one of its two
 * skill explanations and its activation condition. Awake either reuses a Sphere20_00 found among
 * the children or loads one asynchronously, and that load then calls updateItem. updateItem takes
 * the base unique ID from the EvoFusion scene singleton, and for a sphere base stores the evolved
 * master ID in evoSphereID. UpdateSkill and UpdateUseCondition read that field, so they must run
 * after it is set. The two click handlers switch the explanation between the normal skill and the
 * divine (passive) skill.
 */
using UnityEngine;

/// <summary>
/// 進化フュージョンのスフィアリストのアイテム
/// </summary>
public class EvoSphereListItem : ui.common.DynamicPickerItem
{
    /// <summary>
    /// スフィアタイプ
    /// </summary>
    public enum SPHERE_SKILL_TYPE
    {
        /// <summary>
        /// The numeric values feed the sprite suffix in UpdateSkill (3 + value), so changing them
        /// changes which background sprite is used.
        /// </summary>
        NONE = 0,
        NORMAL = 1,      // 通常スキル
        DIVINE = 2,       // 特殊スキル
    }

    [SerializeField]
    private UILabel skillLabel;             //!< スキル説明テキスト

    [SerializeField]
    private UILabel skillConditionLabel;    //!< スキル発動条件

    [SerializeField]
    private UISprite baseImg;

    [SerializeField]
    private UISprite bgSprite;              //!< 背景画像

    [SerializeField]
    private Transform cardIconLink;         //!< カードアイコンを挿入する場所

    [SerializeField]
    private GameObject noBaseCardIconObj;              //!< ベースカードが入っていないことを示すオブジェクト

    [SerializeField]
    private GameObject costIcon;            //!< 消費コストアイコン

    [SerializeField]
    private GameObject costNum;             // 消費コスト数

    // スフィアアイコン
    private ui.common.Sphere20_00 sphereIcon;

    /// <summary>
    /// Skill type currently shown; UpdateSkill skips the work when asked for this same type again.
    /// </summary>
    private SPHERE_SKILL_TYPE skillType;

    // 進化後のスフィアのマスターID
    private int evoSphereID;

    /// <summary>
    /// Searches inactive children too, so an icon placed under a hidden link is still found and no
    /// second icon is loaded.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // スフィアアイコン生成
        var tmpArray = GetComponentsInChildren<ui.common.Sphere20_00>(true);
        sphereIcon = Utility.ArrayUtility.isNullOrEmpty(tmpArray) ? null : tmpArray[0];

        if (sphereIcon == null)
        {
            UIMgr.create2DAsync(
                "Sphere/Sphere20_00",
                cardIconLink,
                obj =>
                {
                    if (obj == null)
                    {
                        return;
                    }

                    // The link is switched on for a moment if needed because
                    // GetComponentsInChildren without includeInactive skips inactive objects, and
                    // the collider loop would then find nothing to disable.
                    var isActive = true;

                    if (!cardIconLink.gameObject.activeSelf)
                    {
                        cardIconLink.gameObject.SetActive(true);
                        isActive = false;
                    }

                    sphereIcon = obj.GetComponentInChildren<ui.common.Sphere20_00>();

                    foreach (var d in cardIconLink.gameObject.GetComponentsInChildren<Collider>())
                    {
                        d.enabled = false;
                    }

                    // The item's own box collider is enabled again after the loop, so it ends up
                    // enabled even if the loop disabled it.
                    m_boxcolider.enabled = true;
                    sphereIcon.viewMode = ui.common.CardIcon20_00.ViewMode.None;

                    // Restores the link's earlier inactive state once the setup is done.
                    if (isActive == false)
                    {
                        cardIconLink.gameObject.SetActive(false);
                    }

                    // Refreshes right away, because an update attempted before the icon existed
                    // returned false.
                    updateItem();
                },
                this
            );
        }
        else
        {
            sphereIcon.viewMode = ui.common.CardIcon20_00.ViewMode.None;
        }
    }

    /// <summary>
    /// Returns false and shows the no-base state when the icon is not loaded yet, when there is no
    /// EvoFusion scene, or when the base unique ID is zero or negative.
    /// </summary>
    protected override bool updateItem()
    {
        if (sphereIcon == null)
        {
            ErrorDisplay();
            return false;
        }

        if (TSceneBaseBehaviourSingleton<EvoFusion>.Instance == null)
        {
            ErrorDisplay();
            return false;
        }

        var baseUniqID = TSceneBaseBehaviourSingleton<EvoFusion>.Instance.GetBaseUniqueID();

        if (baseUniqID <= 0)
        {
            ErrorDisplay();
            return false;
        }

        var dataPool = TSingleton<fusion.CardFusionDataPool>.Instance;

        // Only a sphere base changes the display; for any other base type the item is left as it
        // is and true is returned.
        switch (dataPool.BaseType)
        {
            case fusion.CardFusionDataPool.BASE_TYPE.SPHERE:
                {
                    var baseSphere = TSingleton<CardMgr>.Instance.GetSphereInfo(baseUniqID);
                    var baseSphereData = TSingleton<SphrContainer>.Instance.getData(baseSphere.sphrid);
                    // The master ID after evolution comes from the base sphere's evo_id.
                    evoSphereID = baseSphereData.evo_id;
                    // Resetting to NONE makes the next call draw the divine skill even if DIVINE
                    // was already the shown type.
                    skillType = SPHERE_SKILL_TYPE.NONE;
                    UpdateSkill(SPHERE_SKILL_TYPE.DIVINE);
                    UpdateUseCondition();
                    sphereIcon.setDataFromID(evoSphereID);
                    cardIconLink.gameObject.SetActive(true);
                    noBaseCardIconObj.SetActive(false);
                    costIcon.SetActive(true);
                    costNum.SetActive(true);
                }

                break;
        }

        return true;
    }

    /// <summary>
    /// Shows the no-base indicator and hides the icon and the cost display.
    /// </summary>
    private void ErrorDisplay()
    {
        noBaseCardIconObj.SetActive(true);
        cardIconLink.gameObject.SetActive(false);
        costIcon.SetActive(false);
        costNum.gameObject.SetActive(false);
    }

    /// <summary>
    /// 発動条件の更新
    /// </summary>
    public void UpdateUseCondition()
    {
        var sphereData = TSingleton<SphrContainer>.Instance.getData(evoSphereID);
        skillConditionLabel.text = sphereData.getPlayCondText(SphrCsvData.PLAY_CONDITION_TEXT_TYPE.NORMAL);
    }

    /// <summary>
    /// スキルの更新
    /// </summary>
    public void UpdateSkill(SPHERE_SKILL_TYPE skillType)
    {
        // Asking again for the type already shown does nothing.
        if (skillType == this.skillType)
        {
            return;
        }

        this.skillType = skillType;

        var sphereData = TSingleton<SphrContainer>.Instance.getData(evoSphereID);
        SkillCsvData skillData = null;
        var baseUniqID = TSceneBaseBehaviourSingleton<EvoFusion>.Instance.GetBaseUniqueID();
        var baseSphere = TSingleton<CardMgr>.Instance.GetSphereInfo(baseUniqID);

        // NORMAL reads skill_id and DIVINE reads passive_skill_id; NONE leaves skillData null, so
        // the fallback string is shown.
        switch (skillType)
        {
            case SPHERE_SKILL_TYPE.NORMAL:
                skillData = TSingleton<SkillDataContainer>.Instance.getPlayerSkillCsvData(sphereData.skill_id);
                break;
            case SPHERE_SKILL_TYPE.DIVINE:
                skillData = TSingleton<SkillDataContainer>.Instance.getPlayerSkillCsvData(sphereData.passive_skill_id);
                break;
        }

        if (skillData != null)
        {
            // The explanation text is filled in at the base sphere's current level, not at any
            // level of the evolved sphere.
            var info2text = TSingleton<battle.BattlePluginMgr>.Instance.GetSkillInfo2Explan(skillData.explan, skillData, baseSphere.lv);
            skillLabel.text = info2text;
        }
        else
        {
            //nullならNONE
            skillLabel.text = StrTable.getString(StrTable.MAIN_ID.CARD_INFO, 0, 0);
        }

        // Replaces the last two characters of the sprite name with 3 + skill type as two digits,
        // e.g. "bg_00" becomes "bg_05" for DIVINE and "bg_04" for NORMAL. The name must have at
        // least two characters.
        baseImg.spriteName = string.Format("{0}{1:d2}", baseImg.spriteName.Substring(0, baseImg.spriteName.Length - 2), 3 + (int)skillType);
    }

    /// <summary>
    /// 通常スキルが選択された場合に呼ばれる
    /// </summary>
    public void onClickNormalSkill()
    {
        // Entry point for the normal-skill button.
        UpdateSkill(SPHERE_SKILL_TYPE.NORMAL);
    }

    /// <summary>
    ///特殊スキルが選択された場合に呼ばれる
    /// </summary>
    public void onClickBonusSkill()
    {
        UpdateSkill(SPHERE_SKILL_TYPE.DIVINE);
    }
}
