/*
 * A singleton that owns six battle skill-info panels, loads each one asynchronously by prefab
 * name, and routes data, visibility and placement calls to them. initialize starts the loads for
 * every panel not yet held and marks the manager ready. Each load callback stores its panel,
 * destroying any earlier one of the same kind, and rebuilds m_skillinfopanels, the array the
 * broadcast methods walk. Broadcast methods do nothing before initialize and skip slots still
 * empty, while the per-panel setters check only their own field. release destroys the loaded
 * panels, makes later callbacks discard what they receive, and deletes the singleton.
 */
using UnityEngine;

namespace ui
{
  namespace battle
  {
    public class SkillInfoPanelMgr : TSingleton<SkillInfoPanelMgr>
    {
      public Vector3 basePos { get; set; }
      // Position correction the skill info panel last applied; other panels add the same offset.
      public Vector3 revise { get; set; }
      /// <summary>
      /// Gates rebuildPanels and every broadcast method: set at the end of initialize, cleared by
      /// release.
      /// </summary>
      private bool m_initialized = false;
      /// <summary>
      /// Set only by release and never cleared here, so a load finishing after release destroys its
      /// object instead of keeping it.
      /// </summary>
      private bool m_released = false;
      private SkillInfoPanel m_skillinfopanel = null;
      private HoldSkillInfoPanel m_hold_skillinfopanel = null;
      private GrailSphrSkillInfoPanel m_grailsphr_skillinfopanel = null;
      private BurstBuffSkillInfoPanel m_burstbuff_skillinfopanel = null;
      private BurstSkillInfoPanel m_burst_skillinfopanel = null;
      private BurstSkillGrantInfoPanel m_burst_skill_grantinfopanel = null;
      /// <summary>
      /// Six slots in fixed order: main, hold, grail sphere, burst buff, burst, burst grant. A slot
      /// stays null until its panel has loaded.
      /// </summary>
      private SkillInfoPanelBase[] m_skillinfopanels = null;
      /// <summary>
      /// Always returns true. While initialized, a repeat call returns at once, so no second load
      /// starts for a panel already requested.
      /// </summary>
      public bool initialize()
      {
        if (m_initialized) return true;
        basePos = Vector3.zero;
        // A load starts only for a panel not yet held, so the six fields decide which prefabs are
        // requested.
        if (m_skillinfopanel == null) {
          // Callback steps, repeated for each panel: ignore a null result, discard the object if
          // release already ran, discard it if it lacks the expected component, destroy any panel
          // already held so at most one of each kind exists, then store it and rebuild the array.
          UIMgr.create2DAsync("Party_SkillInfoPanel", null, (obj) => {
            if (obj == null) return;
            if (m_released) {
              Object.Destroy(obj);
              return;
            }
            var panel = obj.GetComponent<SkillInfoPanel>();
            if (panel == null) {
              Object.Destroy(obj);
              return;
            }
            if (m_skillinfopanel != null) {
              Object.Destroy(m_skillinfopanel.gameObject);
              m_skillinfopanel = null;
            }
            m_skillinfopanel = panel;
            // The array holds the references it had when it was built, so a new one is needed
            // before broadcasts can reach the newly stored panel.
            rebuildPanels();
            return;
          }, null);
        }
        if (m_hold_skillinfopanel == null) {
          UIMgr.create2DAsync("Party_HoldSkillInfoPanel", null, (obj) => {
            if (obj == null) return;
            if (m_released) {
              Object.Destroy(obj);
              return;
            }
            var panel = obj.GetComponent<HoldSkillInfoPanel>();
            if (panel == null) {
              Object.Destroy(obj);
              return;
            }
            if (m_hold_skillinfopanel != null) {
              Object.Destroy(m_hold_skillinfopanel.gameObject);
              m_hold_skillinfopanel = null;
            }
            m_hold_skillinfopanel = panel;
            rebuildPanels();
            return;
          }, null);
        }
        if (m_grailsphr_skillinfopanel == null) {
          UIMgr.create2DAsync("Party_GrailSphrSkillInfoPanel", null, (obj) => {
            if (obj == null) return;
            if (m_released) {
              Object.Destroy(obj);
              return;
            }
            var panel = obj.GetComponent<GrailSphrSkillInfoPanel>();
            if (panel == null) {
              Object.Destroy(obj);
              return;
            }
            if (m_grailsphr_skillinfopanel != null) {
              Object.Destroy(m_grailsphr_skillinfopanel.gameObject);
              m_grailsphr_skillinfopanel = null;
            }
            m_grailsphr_skillinfopanel = panel;
            rebuildPanels();
            return;
          }, null);
        }
        if (m_burstbuff_skillinfopanel == null) {
          UIMgr.create2DAsync("Party_BurstBuffSkillInfoPanel", null, (obj) => {
            if (obj == null) return;
            if (m_released) {
              Object.Destroy(obj);
              return;
            }
            var panel = obj.GetComponent<BurstBuffSkillInfoPanel>();
            if (panel == null) {
              Object.Destroy(obj);
              return;
            }
            if (m_burstbuff_skillinfopanel != null) {
              Object.Destroy(m_burstbuff_skillinfopanel.gameObject);
              m_burstbuff_skillinfopanel = null;
            }
            m_burstbuff_skillinfopanel = panel;
            rebuildPanels();
            return;
          }, null);
        }
        if (m_burst_skillinfopanel == null) {
          UIMgr.create2DAsync("Party_BurstSkillInfoPanel", null, (obj) => {
            if (obj == null) return;
            if (m_released) {
              Object.Destroy(obj);
              return;
            }
            var panel = obj.GetComponent<BurstSkillInfoPanel>();
            if (panel == null) {
              Object.Destroy(obj);
              return;
            }
            if (m_burst_skillinfopanel != null) {
              Object.Destroy(m_burst_skillinfopanel.gameObject);
              m_burst_skillinfopanel = null;
            }
            m_burst_skillinfopanel = panel;
            rebuildPanels();
            return;
          }, null);
        }
        if (m_burst_skill_grantinfopanel == null) {
          UIMgr.create2DAsync("Party_BurstSkillGrantInfoPanel", null, (obj) => {
            if (obj == null) return;
            if (m_released) {
              Object.Destroy(obj);
              return;
            }
            var panel = obj.GetComponent<BurstSkillGrantInfoPanel>();
            if (panel == null) {
              Object.Destroy(obj);
              return;
            }
            if (m_burst_skill_grantinfopanel != null) {
              Object.Destroy(m_burst_skill_grantinfopanel.gameObject);
              m_burst_skill_grantinfopanel = null;
            }
            m_burst_skill_grantinfopanel = panel;
            // InitPanel runs before rebuildPanels, so the grant panel has been initialized by the
            // time the array first exposes it to broadcasts.
            panel.InitPanel();
            rebuildPanels();
            return;
          }, null);
        }
        // The grant panel is initialized in its load callback, once it has been assigned.
        // The array takes the field values as they are at this moment. A panel assigned later by a
        // callback is added to the array when it arrives; the null checks cover any slot still empty.
        m_skillinfopanels = new SkillInfoPanelBase[] {
          m_skillinfopanel,
          m_hold_skillinfopanel,
          m_grailsphr_skillinfopanel,
          m_burstbuff_skillinfopanel,
          m_burst_skillinfopanel,
          m_burst_skill_grantinfopanel
        };
        m_initialized = true;
        return true;
      }

      private void rebuildPanels()
      {
        // A callback that runs before initialize finishes finds this flag false and skips the
        // rebuild. Its field is already set at that point, so the array built in initialize still
        // picks it up.
        if (!m_initialized) return;
        m_skillinfopanels = new SkillInfoPanelBase[] {
          m_skillinfopanel,
          m_hold_skillinfopanel,
          m_grailsphr_skillinfopanel,
          m_burstbuff_skillinfopanel,
          m_burst_skillinfopanel,
          m_burst_skill_grantinfopanel
        };
      }

      /// <summary>
      /// The flags and the array are cleared first, so broadcasts stop and late callbacks discard
      /// their objects before any panel is destroyed. The singleton is deleted last.
      /// </summary>
      public void release()
      {
        m_initialized = false;
        m_released = true;
        m_skillinfopanels = null;
        if (m_skillinfopanel != null) {
          Object.Destroy(m_skillinfopanel.gameObject);
          m_skillinfopanel = null;
        }
        if (m_hold_skillinfopanel != null) {
          Object.Destroy(m_hold_skillinfopanel.gameObject);
          m_hold_skillinfopanel = null;
        }
        if (m_grailsphr_skillinfopanel != null) {
          Object.Destroy(m_grailsphr_skillinfopanel.gameObject);
          m_grailsphr_skillinfopanel = null;
        }
        if (m_burstbuff_skillinfopanel != null)
        {
          Object.Destroy(m_burstbuff_skillinfopanel.gameObject);
          m_burstbuff_skillinfopanel = null;
        }
        if (m_burst_skillinfopanel != null)
        {
          Object.Destroy(m_burst_skillinfopanel.gameObject);
          m_burst_skillinfopanel = null;
        }
        if (m_burst_skill_grantinfopanel != null)
        {
          Object.Destroy(m_burst_skill_grantinfopanel.gameObject);
          m_burst_skill_grantinfopanel = null;
        }
        TSingleton<SkillInfoPanelMgr>.delete();
      }

      /// <summary>
      /// Forwards update to each loaded panel in array order.
      /// </summary>
      public void update()
      {
        if (!m_initialized) return;
        for (int index0 = 0; index0 < m_skillinfopanels.Length; ++index0) {
          var panel = m_skillinfopanels[index0];
          if (panel == null) continue;
          panel.update();
        }
      }

      /// <summary>
      /// Only the main panel's presence is checked. If it is missing, the grant panel is not
      /// updated either, even when it has loaded.
      /// </summary>
      public void set(BATTLE5_MEMBER_TYPE memberType, BATTLE5_CARD_TYPE cardType, BATTLE5_SPHR_SLOT sphrSlot)
      {
        if (m_skillinfopanel == null) return;
        m_skillinfopanel.set(memberType, cardType, sphrSlot);
        setBurstGrant(memberType, cardType);
      }

      public void setHold(BATTLE5_MEMBER_TYPE memberType, BATTLE5_CARD_TYPE cardType, BATTLE5_SPHR_SLOT sphrSlot, int num)
      {
        if (m_hold_skillinfopanel == null) return;
        m_hold_skillinfopanel.set(memberType, cardType, sphrSlot, num);
      }

      /// <summary>
      /// A gimmick goes to the main panel alone; the grant panel keeps whatever it last showed.
      /// </summary>
      public void set(TEAMBATTLE_GIMMICK_TYPE gimmickType)
      {
        if (m_skillinfopanel == null) return;
        m_skillinfopanel.set(gimmickType);
      }

      public void setGrailSphr(proto.SphrInfo sphrInfo)
      {
        if (m_grailsphr_skillinfopanel == null) return;
        m_grailsphr_skillinfopanel.set(sphrInfo);
      }

      public void setBurstBuff(BATTLE5_MEMBER_TYPE memberType)
      {
        if (m_burstbuff_skillinfopanel == null) return;
        m_burstbuff_skillinfopanel.set(memberType);
      }

      public void setBurst(BATTLE5_MEMBER_TYPE memberType, BATTLE5_BURST_SKILL_SLOT burstSlot)
      {
        if (m_burst_skillinfopanel == null) return;
        m_burst_skillinfopanel.set(memberType, burstSlot);
      }

      public void setBurstGrant(BATTLE5_MEMBER_TYPE memberType, BATTLE5_CARD_TYPE cardType)
      {
        if (m_burst_skill_grantinfopanel == null) return;
        m_burst_skill_grantinfopanel.set(memberType, cardType);
      }

      /// <summary>
      /// Both calls use the player's member type. The second setBurstGrant updates the grant panel
      /// even when set returned early because the main panel has not loaded.
      /// </summary>
      public void setFromHand(Hand hand)
      {
        if (hand == null) return;
        set(global::battle.BattleDefs.getPlayerMemberType(), hand.cardType, hand.sphrSlot);
        setBurstGrant(global::battle.BattleDefs.getPlayerMemberType(), hand.cardType);
      }

      /// <summary>
      /// Curse and bless append cards go to the hold panel, with appendState as the count. Every
      /// other card type goes through set, which also updates the grant panel.
      /// </summary>
      public void setFromSelectCard(ui.battle.ArthurSelectCard selectCard)
      {
        if (selectCard == null) return;
        switch (selectCard.card_type) {
        case BATTLE5_CARD_TYPE.APPEND_CARD_CURSE:
        case BATTLE5_CARD_TYPE.APPEND_CARD_BLESS:
          setHold(selectCard.member_type, selectCard.card_type, selectCard.sphr_slot, selectCard.appendState);
          break;
        default:
          set(selectCard.member_type, selectCard.card_type, selectCard.sphr_slot);
          break;
        }
      }

      /// <summary>
      /// Only the null check reads the buddy; the burst buff panel is always set for the player's
      /// member type.
      /// </summary>
      public void setFromBuddy(Buddy buddy)
      {
        if (buddy == null) return;
        setBurstBuff(global::battle.BattleDefs.getPlayerMemberType());
      }

      public void setFromBurstSkill(BurstSkill burstSkill)
      {
        if (burstSkill == null) return;
        setBurst(global::battle.BattleDefs.getPlayerMemberType(), burstSkill.skill_slot);
      }

      /// <summary>
      /// Curse and bless toggle only the hold panel. Other card types toggle the main panel and, if
      /// it has loaded, the grant panel; when the main panel is missing, neither is touched.
      /// </summary>
      public void show(bool isShow, BATTLE5_CARD_TYPE cardType)
      {
        switch (cardType) {
        case BATTLE5_CARD_TYPE.APPEND_CARD_CURSE:
        case BATTLE5_CARD_TYPE.APPEND_CARD_BLESS:
          if (m_hold_skillinfopanel == null) return;
          m_hold_skillinfopanel.show(isShow);
          break;
        default:
          if (m_skillinfopanel == null) return;
          m_skillinfopanel.show(isShow);
          // The grant panel is null-checked separately from the main panel.
          if (m_burst_skill_grantinfopanel != null) m_burst_skill_grantinfopanel.show(isShow);
          break;
        }
      }

      public void showGrailSphr(bool isShow)
      {
        if (m_grailsphr_skillinfopanel == null) return;
        m_grailsphr_skillinfopanel.show(isShow);
      }

      public void showBurstBuff(bool isShow)
      {
        if (m_burstbuff_skillinfopanel == null) return;
        m_burstbuff_skillinfopanel.show(isShow);
      }

      public void showBurst(bool isShow)
      {
        if (m_burst_skillinfopanel == null) return;
        m_burst_skillinfopanel.show(isShow);
      }

      /// <summary>
      /// Covers every loaded panel, including the grail-sphere and burst panels that the show
      /// method never reaches.
      /// </summary>
      public void hide()
      {
        if (!m_initialized) return;
        for (int index0 = 0; index0 < m_skillinfopanels.Length; ++index0) {
          var panel = m_skillinfopanels[index0];
          if (panel == null) continue;
          panel.show(false);
        }
      }

      public void initPos()
      {
        if (!m_initialized) return;
        for (int index0 = 0; index0 < m_skillinfopanels.Length; ++index0) {
          var panel = m_skillinfopanels[index0];
          if (panel == null) continue;
          panel.initPos();
        }
      }

      /// <summary>
      /// Re-parents each loaded panel and then forces local z to 0 whatever resetPos says; resetPos
      /// false with local (10,20,5) ends at (10,20,0).
      /// </summary>
      public void setTransform(Transform parent, bool resetPos = true, bool resetScale = true)
      {
        if (!m_initialized) return;
        for (int index0 = 0; index0 < m_skillinfopanels.Length; ++index0) {
          var panel = m_skillinfopanels[index0];
          if (panel == null) continue;
          var panelObj = panel.gameObject;
          // The call takes the local variable by reference, and the next line reads that same
          // variable when it sets local z.
          GameObjectMgr.setTransform(ref panelObj, parent, resetPos, resetScale);
          panelObj.transform.localPosition = new Vector3(panelObj.transform.localPosition.x, panelObj.transform.localPosition.y, 0.0f);
        }
      }

      /// <summary>
      /// All loaded panels get the same local position, z included, unlike setTransform, which
      /// zeroes z.
      /// </summary>
      public void setLocalPos(UnityEngine.Vector3 pos)
      {
        if (!m_initialized) return;
        for (int index0 = 0; index0 < m_skillinfopanels.Length; ++index0) {
          var panel = m_skillinfopanels[index0];
          if (panel == null) continue;
          panel.transform.localPosition = pos;
        }
      }

      public void addRevisePos()
      {
        if (!m_initialized) return;
        for (int index0 = 0; index0 < m_skillinfopanels.Length; ++index0) {
          var panel = m_skillinfopanels[index0];
          if (panel == null) continue;
          panel.addRevisePos();
        }
      }

      /// <summary>
      /// True as soon as any loaded panel reports it is shown. False before initialize, after
      /// release, or when no panel has loaded.
      /// </summary>
      public bool isShow()
      {
        if (!m_initialized) return false;
        for (int index0 = 0; index0 < m_skillinfopanels.Length; ++index0) {
          var panel = m_skillinfopanels[index0];
          if (panel == null) continue;
          if (panel.isShow) return true;
        }
        return false;
      }

      /// <summary>
      /// Forwards the user-attack notice to each loaded panel; before initialize it is dropped.
      /// </summary>
      public void notifyUserAttack()
      {
        if (!m_initialized) return;
        for (int index0 = 0; index0 < m_skillinfopanels.Length; ++index0) {
          var panel = m_skillinfopanels[index0];
          if (panel == null) continue;
          panel.notifyUserAttack();
        }
      }
    }
  }
}
