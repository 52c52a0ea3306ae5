/*
 * Lists sphere entries for a deck in a scrolling list and, in edit mode, lets a tap equip, swap or
 * remove the sphere in one deck slot. The three open methods store the mode, deck source, slot
 * index and close callback, then _open hides the window and either waits for CardMgr's show
 * notification or goes straight to onOpenReqest. That picks openMyDeck for EDIT and VIEW or
 * openPartnerDeck for DECK_VIEW; both rebuild data_list, lay out the list and call Open. List
 * items read data_list and call equipSphere, which edits the shared DeckInfo array in place and
 * refreshes the list.
 */
using System;
using System.Collections.Generic;
using proto;
using ui.common;
using ui.cmn;

namespace ui.decksl
{
  public class DeckSlSphereWindow : CmnWindowBase
  {
    public enum MODE
    {
      EDIT,       //  編集
      VIEW,       //  閲覧専用
      DECK_VIEW,  //  デッキ閲覧専用
    }
    /// <summary>
    /// One list row: the sphere instance, its master data and the resolved skill and passive data;
    /// rows are only added when sphr_csv_data was found.
    /// </summary>
    public class Data
    {
      public SphrInfo     sphr_info;            //  シルフ情報 or nil
      public SphrCsvData  sphr_csv_data;        //  シルフ CSVデータ
      public SkillCsvData skill_csv_data;       //  スキル CSVデータ
      public SkillCsvData passive_csv_data;     //  アビスパッシブ CSVデータ
      public bool         is_my_deck;           //  自分が操作できるデッキかどうか
    }

    [UnityEngine.SerializeField]
    UILabel m_title_label;                  // タイトルラベル
    [UnityEngine.SerializeField]
    protected UnityEngine.GameObject  m_scale_obj;        // スケールオブジェクト
    [UnityEngine.SerializeField]
    protected VariableList            m_sphere_list;      // シルフリストオブジェクト
    [UnityEngine.SerializeField]
    protected UILabel                 m_deck_name_label;  // デッキ名ラベル
    MODE            _mode   = MODE.EDIT;                  // モード
    /// <summary>
    /// DeckInfo is edited in place, so equipSphere's changes are visible to whoever passed it in.
    /// </summary>
    DeckInfo        m_deck_info;                          // editで利用 デッキ情報 ( 外部キャッシュ )
    PartnerDeckInfo m_partner_deck_info;                  // 他人のデッキ情報
    /// <summary>
    /// Set to -1 in both view modes, which makes getEquipSphereUniqid return -1 and equipSphere do
    /// nothing.
    /// </summary>
    int             m_sphere_idx;                         // 編集しているシルフのスロット番号
    System.Action   m_closs_callback;                     // ウィンドウを閉じた際のコールバック
    public MODE mode {
      get {
        return _mode;
      }
      private set {
        _mode = value;
      }
    }
    List<Data> m_data_list;        // リスト登録しているデータリスト.
    public List<Data> data_list {
      get {
        return m_data_list;
      }
      private set {
        m_data_list = value;
      }
    }

    /** 初期化 */
    protected override bool DoInitialize() {
      m_data_list = new List<Data>();

      m_title_label.text  = StrTable.getString( StrTable.MAIN_ID.DECK, 21, 3 );

      return base.DoInitialize();
    }

    protected override void DoDestroy()
    {
      CardMgr cmgr = TSingleton<CardMgr>.instance;
      if(cmgr != null) {
        // Removes the handler _open may have added, in case the window is destroyed while still
        // waiting for the notification.
        cmgr.notify_show_recv -= onCardShow;
      }

      base.DoDestroy();
    }

    protected override void DoClose()
    {
      if(m_closs_callback != null)
      {
        // The field is cleared before the call, so the callback runs at most once per openEdit
        // even if it closes or reopens this window.
        Action callback = m_closs_callback;
        m_closs_callback = null;
        callback();
      }

      base.DoClose();
    }

    /**
     * 編集可能な状態で開く
     * @param  deck_info デッキ情報 ( 外部キャッシュ )
     * @param  sphere_idx 編集するデッキ番号
     */
    public void openEdit(DeckInfo deck_info, int sphere_idx, Action callback)
    {
      mode = MODE.EDIT;
      m_deck_info = deck_info;
      m_partner_deck_info = null;
      m_sphere_idx = sphere_idx;
      m_closs_callback = callback;
      _open();
    }
    /**
     * 一時的なデータを使って閲覧状態で開く
     * @param  deck_info デッキ情報 ( 外部キャッシュ )
     */
    public void openView(DeckInfo deck_info)
    {
      mode = MODE.VIEW;
      m_deck_info = deck_info;
      m_partner_deck_info = null;
      m_sphere_idx = -1;
      m_closs_callback = null;
      _open();
    }

    /** 他人のデッキとして開く */
    public void openView(PartnerDeckInfo info)
    {
      mode = MODE.DECK_VIEW;
      m_deck_info = null;
      m_partner_deck_info = info;
      m_sphere_idx = -1;
      m_closs_callback = null;
      _open();
    }

    /** 装備しているシルフのユニークIDを取得 */
    public long getEquipSphereUniqid()
    {
      // Gives -1 when there is no deck or the slot index is outside the array.
      if(m_deck_info != null
      && 0 <= m_sphere_idx && m_sphere_idx < m_deck_info.sphr_uniqid.Length)
      {
        return m_deck_info.sphr_uniqid[m_sphere_idx];
      }
      return -1;
    }
    /** 指定されたシルフのユニークIDを持っているか判定 */
    public bool isEquipSphereUniqid(long uniqid)
    {
      if(m_deck_info != null)
      {
        // Checks every slot, not only the edited one; the list item uses this to mark any sphere
        // already in the deck.
        for(int i = 0; i < m_deck_info.sphr_uniqid.Length; ++i)
        {
          if(m_deck_info.sphr_uniqid[i] == uniqid)
          {
            return true;
          }
        }
      }
      return false;
    }

    /** 指定されたシルフを装備する */
    public void equipSphere(Data sphere_data)
    {
      // These guards reject missing data, a missing deck and the -1 slot index used by the view
      // modes.
      if(sphere_data == null) return;

      if(m_deck_info == null) return;
      if(m_sphere_idx < 0 || m_deck_info.sphr_uniqid.Length <= m_sphere_idx) return;

      // 指定のシルフを装備するスロットを検索、存在する場合は交換、
      // なければ装備していたスロットと置き換える

      // 未所持のシルフは uniqid が 0 で返ってくるため、
      // 次の比較では 0 == 0 が成り立ってしまう。
      // そのため uniqid が 0 の場合は「装備解除」として
      // 0 で固定してしまう
      if(m_deck_info.sphr_uniqid[m_sphere_idx] != sphere_data.sphr_info.uniqid)
      {
        // 装備していないシルフ

        // 装備したいシルフが、デッキ内の何処に装備されているかを探す
        for(int i = 0; i < m_deck_info.sphr_uniqid.Length; ++i)
        {
          // Worked example with slots [10, 20, 30] and m_sphere_idx 0: choosing 30 finds it in
          // slot 2, which takes 10, then slot 0 takes 30, giving [30, 20, 10]; choosing 40, which
          // is in no slot, gives [40, 20, 30]; choosing 10 again takes the else branch and gives
          // [0, 20, 30].
          if(i != m_sphere_idx && m_deck_info.sphr_uniqid[i] == sphere_data.sphr_info.uniqid)
          {
            // 装備されていた部分を、現在装備している物と交換
            m_deck_info.sphr_uniqid[i] = m_deck_info.sphr_uniqid[m_sphere_idx];
            // Stops at the first match, so at most one other slot is swapped.
            break;
          }
        }

        // 装備したいシルフを、装着する
        m_deck_info.sphr_uniqid[m_sphere_idx] = sphere_data.sphr_info.uniqid;
      }
      else
      {
        // 装備しているシルフだったので、装備を解除する
        m_deck_info.sphr_uniqid[m_sphere_idx] = 0L;
      }

      // シルフリストの表示更新
      m_sphere_list.updateItems();
    }

    /** ウィンドウを開く */
    protected void _open()
    {
      // Close and deactivation hide any previous content until one of the open paths activates the
      // window again.
      Close();
      gameObject.SetActive(false);

      CardMgr cmgr = TSingleton<CardMgr>.instance;
      if(cmgr.is_busy == true)
      {
        // When CardMgr is busy, opening waits for its show notification; onCardShow removes this
        // handler and continues from there.
        cmgr.notify_show_recv += onCardShow;

        //  カードが表示中でなければ、見えるようにする
        if(cmgr.is_busy == false)
        {
          cmgr.CardShowSend(null, true, true);
        }
      }
      else 
      {
        onOpenReqest();
      }
    }

    /// <summary>
    /// One-shot handler: it unsubscribes on the first notification and opens only when that
    /// notification reports true; otherwise the window stays hidden.
    /// </summary>
    protected void onCardShow(bool bIsCardShow)
    {
      CardMgr cmgr = TSingleton<CardMgr>.instance;
      if(cmgr != null) {
        cmgr.notify_show_recv -= onCardShow;

        if(bIsCardShow)
        {
          onOpenReqest();
        }
      }
    }

    protected void onOpenReqest()
    {
      // VIEW shares openMyDeck with EDIT; only EDIT adds the owned candidates there.
      switch( mode )
      {
      case MODE.DECK_VIEW:
        openPartnerDeck();
        return;
      default:
        openMyDeck();
        return;
      }
    }


    /** わたしのデッキ用のセットアップ */
    protected void openMyDeck()
    {
      CardMgr mgr = TSingleton<CardMgr>.instance;

      // Rebuilt from scratch on every open, so rows from a previous mode or deck never remain.
      m_data_list.Clear();

      // 持っているシルフの一覧生成条件
      if( mgr.cardshow_data.sphr_array != null
      && 0 < mgr.cardshow_data.sphr_array.Length
      && m_deck_info != null
      ) {
        // デッキに装備しているシルフが先頭に来るようにする
        for(int i = 0; i < m_deck_info.sphr_uniqid.Length; ++i)
        {
          // Equipped slots come first in slot order; a slot whose uniqid yields no SphrInfo, or
          // whose sphrid has no master data, adds no row.
          SphrInfo    sphr_info      = mgr.GetSphereInfo(m_deck_info.sphr_uniqid[i]);
          SphrCsvData sphr_csv_data  = (sphr_info != null)
                                     ? TSingleton<SphrContainer>.instance.getData(sphr_info.sphrid)
                                     : null;
          if(sphr_csv_data != null)
          {
            Data data            = new Data();
            data.sphr_info       = sphr_info;
            data.sphr_csv_data   = sphr_csv_data;
            data.skill_csv_data  = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(sphr_csv_data.skill_id);
            data.passive_csv_data  = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(sphr_csv_data.passive_skill_id);
            data.is_my_deck      = true;
            m_data_list.Add(data);
          }
        }

        // 編集状態ならば、装備できるシルフだけを追加する
        if(mode == MODE.EDIT)
        {
          // arthur_type is used one-based here: a type of 2 reads is_equip_limit[1].
          int arthur_equip_type = m_deck_info.arthur_type - 1;
          for(int i = 0; i < mgr.cardshow_data.sphr_array.Length; ++i)
          {
            SphrInfo    sphr_info      = mgr.cardshow_data.sphr_array[i];
            SphrCsvData sphr_csv_data  = TSingleton<SphrContainer>.instance.getData(sphr_info.sphrid);
            if(sphr_csv_data != null && sphr_csv_data.is_equip_limit[arthur_equip_type])
            {
              // データに追加済みかここで判定
              bool is_add = false;
              foreach(Data check_data in m_data_list)
              {
                // Duplicates are detected by sphrid, not uniqid, so an owned sphere of a kind
                // already listed is skipped even when it is a different instance.
                if(check_data.sphr_info.sphrid == sphr_info.sphrid)
                {
                  // 追加済
                  is_add = true;
                  break;
                }
              }
              if(is_add)
              {
                // 追加済みなので必要は無い
                continue;
              }

              Data data            = new Data();
              data.sphr_info       = sphr_info;
              data.sphr_csv_data   = sphr_csv_data;
              data.skill_csv_data  = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(sphr_csv_data.skill_id);
              data.passive_csv_data  = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(sphr_csv_data.passive_skill_id);
              data.is_my_deck      = true;
              m_data_list.Add(data);
            }
          }
        }
      }

      // 表示.
      gameObject.SetActive(true);

      // １度描画.
      m_scale_obj.SetActive(true);
      // The list is sized, filled, measured and scrolled to the top while m_scale_obj is active,
      // and m_scale_obj is switched off again before Open.
      m_sphere_list.setItemCount( m_data_list.Count, true );
      m_sphere_list.updateItems();
      m_sphere_list.UpdateListItemLength();
      m_sphere_list.initScrollPos();

      // デッキの名前を設定
      if(m_deck_info != null)
      {
        // With a DeckInfo its name is used; otherwise the selected deck from DeckSl is formatted
        // with its index shown one-based (index 0 as 1), or the label is cleared when there is no
        // DeckSl.
        m_deck_name_label.text = m_deck_info.name;
      }
      else if(DeckSl.instance != null)
      {
        // ビューワー モードの時は、自分の名前を設定
        m_deck_name_label.text = StrTable.format(
            StrTable.MAIN_ID.DECK, 0,
            (int)DeckSl.instance.SelectedArthurType - 1, DeckSl.instance.SelectedDeckIndex + 1);
      }
      else
      {
        m_deck_name_label.text = string.Empty;
      }

      m_scale_obj.SetActive(false);
      Open();
    }

    /** プレイヤーフレンドのようなデッキ用のセットアップ */
    protected void openPartnerDeck()
    {
      // Partner rows follow the order of the partner's sphrs array and are flagged is_my_deck
      // false; sphrids without master data are skipped.
      m_data_list.Clear();

      // デッキの名前を設定
      m_deck_name_label.text = string.Empty;

      // 持っているシルフの一覧生成条件
      if(m_partner_deck_info != null)
      {
        // デッキの名前を設定
        m_deck_name_label.text = m_partner_deck_info.name;

        int sphr_num = m_partner_deck_info.sphrs.Length;
        for(int i = 0; i < sphr_num; ++i)
        {
          SphrInfo    sphr_info = new SphrInfo();
          sphr_info.uniqid = 0L;  //  固有idを空にしておくことで、
                                  //  UniqidがSphrInfoのものしか形強制していないスキルのときに、
                                  //  そちらのスキル文は表示しない（サーバーが使えないスキルは送ってこないので）
          sphr_info.sphrid = m_partner_deck_info.sphrs[i].sphrid;

          SphrCsvData sphr_csv_data = TSingleton<SphrContainer>.instance.getData(sphr_info.sphrid);
          if(sphr_csv_data == null)
          {
            continue;
          }

          Data data            = new Data();
          data.sphr_info       = sphr_info;
          data.sphr_csv_data   = sphr_csv_data;
          data.skill_csv_data  = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(sphr_csv_data.skill_id);
          data.passive_csv_data  = TSingleton<SkillDataContainer>.instance.getPlayerSkillCsvData(sphr_csv_data.passive_skill_id);
          data.is_my_deck      = false;
          m_data_list.Add(data);
        }
      }

      // 表示.
      gameObject.SetActive(true);

      // １度描画.
      m_scale_obj.SetActive(true);
      m_sphere_list.setItemCount( m_data_list.Count, true );
      m_sphere_list.updateItems();
      m_sphere_list.UpdateListItemLength();
      m_sphere_list.initScrollPos();
      // Same layout sequence as openMyDeck; the name label was already set before the rows were
      // built.
      m_scale_obj.SetActive(false);
      Open();
    }

    void onCloseButton()
    {
      Close();
    }
  }
}
