/*
 * Renders one row of the sphere list from DeckSlSphereWindow.data_list[item_index]: skill text,
 * summon condition, equip-limit icons and a sphere icon, then resizes the row to fit its text.
 * Chalice-type spheres use ChaliceSkillText, which adds a passive block below the normal skill;
 * other types use NormalSkillText, and only the chosen block is active. The icon is loaded
 * asynchronously once and reused on later updates. Tapping a row asks the window to equip that
 * sphere, which refreshes the list and so calls updateItem again.
 */
using System;
using proto;
using ui.common;
using ui.cmn;
using battle;

namespace ui.decksl {
public class DeckSlSphereWindowItem : VariableListItem {
  /** 通常のスキルのテキスト関連 */
  [System.Serializable]
  class NormalSkillText
  {
    [UnityEngine.SerializeField]
    protected UnityEngine.GameObject    gameObject;     // ゲームオブジェクト
    [UnityEngine.SerializeField]
    protected UILabel                   normal_text;    // スキルテキスト
    [UnityEngine.SerializeField]
    protected int                       min_line;       // 最低行数
    [UnityEngine.SerializeField]
    protected int                       line_height;    // 1行の高さ

    /// <summary>
    /// Captured in Initialize; AdjustTextArea always starts from this value, so repeated updates do
    /// not accumulate offsets.
    /// </summary>
    protected UnityEngine.Vector3 def_text_pos;         // スキルテキストの初期座標

    public virtual void Initialize()
    {
      def_text_pos = normal_text.transform.localPosition;
    }
    public virtual void SetActive(bool bIsActive)
    {
      gameObject.SetActive(bIsActive);
    }
    public virtual void SetSphrSkillText(DeckSlSphereWindow.Data data)
    {
      if(data.skill_csv_data != null)
      {
        // The explanation is built from the skill data at the sphere's level, or at level 1 when
        // there is no SphrInfo.
        normal_text.text
          = TSingleton<BattlePluginMgr>.instance.GetSkillInfo2Explan(
              data.skill_csv_data.explan, data.skill_csv_data,
              (data.sphr_info != null ? data.sphr_info.lv : 1));
      }
      else
      {
        normal_text.text = string.Empty;
      }
    }
    public virtual float AdjustTextArea(float width)
    {
      UnityEngine.Vector3 text_pos = def_text_pos;

      // The line count is the number of '\n'-separated parts; an empty string still counts as one
      // line.
      string[] lines = normal_text.text.Split(new char[] {'\n'});
      // Worked example: min_line 3, line_height 20 and five lines give height 40, so the text
      // moves down 20 and the returned height is the passed value plus 40; three lines or fewer
      // add nothing.
      float height = (lines.Length <= min_line)
                   ? 0 : (float)line_height * (lines.Length - min_line);
      float total_height = width + height;

      text_pos.y        -= height * 0.5f;

      normal_text.transform.localPosition = text_pos;

      return total_height;
    }
  }

  /** チャリスアビスのシルフへ切り替えた時に行うテキスト関連の処理 */
  [System.Serializable]
  class ChaliceSkillText : NormalSkillText
  {
    [UnityEngine.SerializeField]
    UnityEngine.GameObject  passive_group;          // パッシブグループのゲームオブジェクト
    [UnityEngine.SerializeField]
    UILabel                 passive_text;           // パッシブスキルのテキスト
    [UnityEngine.SerializeField]
    UnityEngine.GameObject  line;                   // ラインのゲームオブジェクト
  
    /// <summary>
    /// Reference positions captured in Initialize so each layout pass starts from the defaults.
    /// </summary>
    UnityEngine.Vector3 def_passive_text_pos;       // パッシブスキルのテキストの初期座標
    UnityEngine.Vector3 def_passive_group_pos;      // パッシブグループの初期座標
    UnityEngine.Vector3 def_line_pos;               // ラインの初期座標

    public override void Initialize()
    {
      base.Initialize();

      def_passive_text_pos  = passive_text.transform.localPosition;
      def_passive_group_pos = passive_group.transform.localPosition;
      def_line_pos          = line.transform.localPosition;
    }
    public override void SetSphrSkillText(DeckSlSphereWindow.Data data)
    {
      base.SetSphrSkillText(data);

      if(data.passive_csv_data != null)
      {
        passive_text.text
          = TSingleton<BattlePluginMgr>.instance.GetSkillInfo2Explan(
              data.passive_csv_data.explan, data.passive_csv_data,
              (data.sphr_info != null ? data.sphr_info.lv : 1));
      }
      else
      {
        // Shown when the sphere has no passive skill data.
        passive_text.text = StrTable.getString( StrTable.MAIN_ID.DECK, 310, 0 );
      }
    }
    public override float AdjustTextArea(float width)
    {
      float normal_height   = 0;
      float passive_height  = 0;

      UnityEngine.Vector3 text_pos = def_text_pos;

      string[] lines = normal_text.text.Split(new char[] {'\n'});
      normal_height = (lines.Length <= min_line)
                    ? 0 : (float)line_height * (lines.Length - min_line);
      text_pos.y        -= normal_height * 0.5f;

      normal_text.transform.localPosition = text_pos;

      // パッシブ以下のオブジェクトを移動させる
      UnityEngine.Vector3 line_pos = def_line_pos;
      // The line and the passive group move down by the full normal-text growth, while the normal
      // text itself moves by half of it.
      line_pos.y -= normal_height;
      line.transform.localPosition = line_pos;

      UnityEngine.Vector3 passive_group_pos = def_passive_group_pos;
      passive_group_pos.y -= normal_height;
      passive_group.transform.localPosition = passive_group_pos;

      UnityEngine.Vector3 passive_text_pos = def_passive_text_pos;

      string[] passive_lines = passive_text.text.Split(new char[] {'\n'});
      // The passive text uses the same min_line and line_height; the returned height adds both
      // growths, e.g. 40 and 20 on a base of 100 give 160.
      passive_height = (passive_lines.Length <= min_line)
                     ? 0 : (float)line_height * (passive_lines.Length - min_line);
      passive_text_pos.y -= passive_height * 0.5f;

      passive_text.transform.localPosition = passive_text_pos;

      return normal_height + passive_height + width;
    }
  }

  [UnityEngine.SerializeField]
  DeckSlSphereWindow              m_window;                   // 親ウィンドウ
  [UnityEngine.SerializeField]
  UISprite                        m_base_sprite;              // 背景スプライト
  [UnityEngine.SerializeField]
  NormalSkillText                 m_normal_text;              // 通常スキルのテキスト処理
  [UnityEngine.SerializeField]
  ChaliceSkillText                m_chalice_text;             // チャリスアビスのテキスト処理
  [UnityEngine.SerializeField]
  UISprite[]                      m_equip_limit_icons;        // 装備制限のアイコン
  [UnityEngine.SerializeField]
  UILabel                         m_conditions_label;         // 召喚条件
  [UnityEngine.SerializeField]
  UnityEngine.GameObject          m_sphere_icon_link;         // シルフアイコンのリンク
  /// <summary>
  /// Created by createSphereIcon and kept for the item's lifetime.
  /// </summary>
  common.Sphere20_00              m_sphere_icon;              // シルフアイコン
  /// <summary>
  /// True only while an asynchronous icon load is pending.
  /// </summary>
  bool                            m_is_create_icon;           // アイコンを作成したかどうか
  UnityEngine.Vector3             m_def_base_sprite_scale;    // 背景スプライトのデフォルト Scale

  protected override void Awake()
  {
    base.Awake();

    m_def_base_sprite_scale = m_base_sprite.transform.localScale;

    // Both blocks record their default positions here, before any updateItem can call
    // AdjustTextArea.
    m_normal_text.Initialize();
    m_chalice_text.Initialize();
  }
  protected override void OnDestroy()
  {
    if(m_sphere_icon != null)
    {
      Destroy(m_sphere_icon);
      m_sphere_icon = null;
    }

    base.OnDestroy();
  }

  protected override bool updateItem()
  {
    // Returns false for an index at or beyond data_list.Count.
    if(m_window.data_list.Count <= item_index)
    {
      return false;
    }

    DeckSlSphereWindow.Data data = m_window.data_list[item_index];

    // Relies on sphr_csv_data being set, which holds for every row the window adds.
    bool is_chalice = (data.sphr_csv_data.type == SPHR_TYPE.CHALICE);
    m_normal_text.SetActive(!is_chalice);
    m_chalice_text.SetActive(is_chalice);

    // スキルの説明文を更新.
    if(is_chalice)
    {
      m_chalice_text.SetSphrSkillText(data);
    }
    else
    {
      m_normal_text.SetSphrSkillText(data);
    }

    // 召喚条件を更新
    m_conditions_label.text = data.sphr_csv_data.getPlayCondText(SphrCsvData.PLAY_CONDITION_TEXT_TYPE.NORMAL);

    // 装備制限アイコンを更新
    for(int i = 0; i < m_equip_limit_icons.Length; ++i)
    {
      string sprite_name = m_equip_limit_icons[i].spriteName;
      // The last two characters of the current sprite name are replaced by 01 when
      // is_equip_limit[i] is true and by 00 otherwise, so a name ending in 00 becomes one ending
      // in 01; this needs names of at least two characters and an is_equip_limit at least as long
      // as m_equip_limit_icons.
      m_equip_limit_icons[i].spriteName = string.Format( "{0}{1:D2}",sprite_name.Substring( 0 , sprite_name.Length-2 ),( data.sphr_csv_data.is_equip_limit[i]?1:0) );
    }

    // シルフアイコンを更新
    if(m_sphere_icon != null)
    {
      setSphereIcon();
    }
    else
    {
      // Until the asynchronous load finishes no icon is shown; the load callback calls
      // setSphereIcon itself.
      createSphereIcon();
    }

    // 背景を調整
    float height = 0f;
    if(is_chalice)
    {
      // The default background scale y is the base height passed in; text growth is added on top
      // of it.
      height = m_chalice_text.AdjustTextArea(m_def_base_sprite_scale.y);
    }
    else
    {
      height = m_normal_text.AdjustTextArea(m_def_base_sprite_scale.y);
    }
    // The hit size is set to the same value so the touch area covers the new height.
    size = new UnityEngine.Vector3(size.x, height, 0);
    hitsize = size;
    // The background sprite is stretched to the row height, keeping its x scale.
    m_base_sprite.transform.localScale = new UnityEngine.Vector3(m_base_sprite.transform.localScale.x, height, 1);

    return true;
  }

  void createSphereIcon()
  {
    // Blocks a second load while one is pending; the flag is reset in the callback whatever the
    // outcome, so a failed load can be retried on the next update.
    if(m_is_create_icon)
    {
      return;
    }
    m_is_create_icon = true;

    UIMgr.create2DAsync("Sphere/Sphere20_00", m_sphere_icon_link.transform, _gameObject =>
    {
      m_is_create_icon = false;

      if(_gameObject == null)
      {
        return;
      }

      m_sphere_icon = _gameObject.GetComponent<common.Sphere20_00>();
      if(m_sphere_icon == null)
      {
        // The loaded object has no Sphere20_00 component, so it is destroyed and m_sphere_icon
        // stays null.
        Destroy(_gameObject);
        return;
      }

      // タップはリスト側で処理するため、アイコン自身のタップ判定は無効化しておく
      m_sphere_icon.setEnableBoxCol(false);

      setSphereIcon();
    }, this);
  }
  void setSphereIcon()
  {
    if(m_sphere_icon == null) return;

    // Reads the current item_index, so an icon that finishes loading after the row was reassigned
    // still shows that row's data.
    DeckSlSphereWindow.Data data = m_window.data_list[item_index];

    m_sphere_icon.gameObject.SetActive(data.sphr_csv_data != null);
    if(m_sphere_icon.gameObject.activeSelf)
    {
      m_sphere_icon.setData(data.sphr_csv_data);
      m_sphere_icon.setVisibleCost(true);

      if(m_window.mode == DeckSlSphereWindow.MODE.EDIT)
      {
        // Only in edit mode: the select marker appears for any sphere already equipped in any slot
        // of the deck.
        m_sphere_icon.setDeckSelectIconVisible(m_window.isEquipSphereUniqid(data.sphr_info.uniqid));
      }
    }
  }

  // ボタン押下.
  protected void onClick()
  {
    // シルフを装備する
    m_window.equipSphere(m_window.data_list[item_index]);
  }
}
}
