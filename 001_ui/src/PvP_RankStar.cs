/*
 * Displays a PvP rank number and a row of stars lit for the points earned inside that rank.
 * setPvPPoint is a coroutine that looks up the rank for a total point value and hides stars beyond
 * the rank's size. It then lights or dims the rest, either at once or one star every 0.5 seconds
 * with effects. isPlaying is held true for the whole coroutine, and isPlay also reports true while
 * any star effect still runs, so callers can wait on isPlay before starting the next update.
 */
using UnityEngine;
using System.Collections;

public class PvP_RankStar : INSMonoBehaviour
{
    [SerializeField] private UILabel m_rank_label;
    [SerializeField] private PvP_Star[] m_rank_star;
    [SerializeField] private string m_on_sprite_name = string.Empty;
    public string onSpriteName { get { return m_on_sprite_name; } set { m_on_sprite_name = value; } }
    [SerializeField] private string m_off_sprite_name = string.Empty;
    public string offSpriteName { get { return m_off_sprite_name; } set { m_off_sprite_name = value; } }
    private bool m_is_playing = false;
    public bool isPlaying { get { return m_is_playing; } set { m_is_playing = value; } }

    public bool isPlay()
    {
        // ※本当はコルーチンが終了するときにフラグを落としたかった.
        // setPvPPointの引数isが2回呼ばれる関係で、
        // 1度目を上に上がってゆくアニメーション、
        // 2度目をの引数isがtrueのときにだけ下に下がるアニメーション（で引数isがfailseのときは即座に結果表示）
        // にしたかったためフラグの立て方を変えている(次がそのための処理)

        if (isPlaying)
        {
            return true;
        }

        // 各スターエフェクトの再生フラグを中をチェック
        // 再生中のエフェクトがあればコルーチン待ち状態

        if (m_rank_star != null)
        {
            for (int i = 0; i < m_rank_star.Length; ++i)
            {
                if (m_rank_star[i].isEffectPlaying)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public IEnumerator setPvPPoint(int pvp_point, bool is_anim_play = false)
    {
        // Set before any yield so that isPlay reports busy for the whole run.
        this.isPlaying = true;

        // Without animation every star is cleared first and then set directly.
        if (is_anim_play == false)
        {
            if (m_rank_star != null)
            {
                for (int n = 0; n < m_rank_star.Length; ++n)
                {
                    m_rank_star[n].clear();
                }
            }
        }


        if (TSingleton<PvPRankContainer>.instance != null)
        {
            PvPRankCsvData rank_data = TSingleton<PvPRankContainer>.instance.getRankDataByTotalPoint(pvp_point);
            if (rank_data != null)
            {
                if (m_rank_label != null)
                {
                    m_rank_label.text = rank_data.rank.ToString();
                }

                // ランク表示に必要なスター数
                int now_num = pvp_point - rank_data.total_rank_point;
                // 点消し点灯用
                for (int i = 0, length = m_rank_star.Length; i < length; ++i)
                {
                    // Stars at index next_rank_point - 1 and above are hidden, so a rank with
                    // next_rank_point 5 shows four stars. now_num counts points above the rank's
                    // start: total_rank_point 20 and pvp_point 23 give 3, lighting stars 0 to 2.
                    if (m_rank_star.Length <= i || i >= rank_data.next_rank_point - 1)
                    {
                        m_rank_star[i].gameObject.SetActive(false);
                        continue;
                    }
                    // A star whose effect is still running is left as it is.
                    if (m_rank_star[i].isEffectPlaying == false)
                    {
                        m_rank_star[i].gameObject.SetActive(true);

                        if (i < now_num)
                        {
                            if (is_anim_play == true && m_rank_star[i].sprite.spriteName != m_on_sprite_name)
                            {
                                playOn(i);
                                // Waits for the 0.5 second effect so that the stars light one
                                // after another.
                                yield return new WaitForSeconds(0.5f);
                            }
                            else
                            {
                                m_rank_star[i].sprite.spriteName = m_on_sprite_name;
                            }
                        }
                    }
                }

                // ランクアップだけの時はアニメら無いので店消しアニメは不要だったのでスキップ
                if (is_anim_play == false)
                {
                    this.isPlaying = false;
                    yield break;
                }

                // 消し点灯用
                for (int i = m_rank_star.Length - 1; 0 <= i; --i)
                {
                    // This second pass runs from the last star down, dimming visible stars at or
                    // above now_num, each with its own 0.5 second wait.
                    if (i < rank_data.next_rank_point - 1 && m_rank_star[i].isEffectPlaying == false && now_num <= i)
                    {
                        if (is_anim_play == true && m_rank_star[i].sprite.spriteName != m_off_sprite_name)
                        {
                            playOff(i);
                            yield return new WaitForSeconds(0.5f);
                        }
                        else
                        {
                            m_rank_star[i].sprite.spriteName = m_off_sprite_name;
                        }
                    }
                }
            }
        }
        else
        {
            // Without the rank container the label is emptied and every star hidden.
            if (m_rank_label != null)
            {
                m_rank_label.text = string.Empty;
            }

            for (int i = 0, length = m_rank_star.Length; i < length; ++i)
            {
                m_rank_star[i].gameObject.SetActive(false);
            }
        }
        this.isPlaying = false;
    }

    private void playOn(int index)
    {
        if (m_rank_star == null)
        {
            return;
        }
        if (m_rank_star.Length <= index)
        {
            return;
        }

        // The effect duration matches the 0.5 second wait in setPvPPoint, and the star ends on the
        // on sprite.
        m_rank_star[index].playEffect("ef_Cmn_AddStar00", m_on_sprite_name, 0.5f);
    }
    private void playOff(int index)
    {
        if (m_rank_star == null)
        {
            return;
        }
        if (m_rank_star.Length <= index)
        {
            return;
        }

        // Same as playOn but with the lose effect, ending on the off sprite.
        m_rank_star[index].playEffect("ef_Cmn_LoseStar00", m_off_sprite_name, 0.5f);
    }
}
