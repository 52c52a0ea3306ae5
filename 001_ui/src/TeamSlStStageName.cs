using UnityEngine;

/// <summary>
/// The name panel shown over the zoomed-in stage map.
/// </summary>
public class TeamSlStStageName : UI_InOutObject
{
    [SerializeField]
    private UILabel m_name_label;

    /// <summary>
    /// Background of the panel; the stage map zooms to its centre.
    /// </summary>
    [SerializeField]
    private Transform m_bg;

    public Transform bgTransform { get { return m_bg; } }

    public void SetName(string name)
    {
        m_name_label.text = name;
    }
}
