using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// FOVを比率に変換して出力するクラス（1280：720ベース）
/// </summary>
public class CameraFOVConvertAspect : INSMonoBehaviour
{
    /// <summary>
    /// 変換用のカメラBase.
    /// </summary>
    private Camera m_convert_camera = null;
    /// <summary>
    /// 計算してもとめるアス比.
    /// </summary>
    public Vector2 base_aspect = new Vector2(4.0f,3.0f);
    /// <summary>
    /// 編集するField of view.
    /// </summary>
    public float field_of_view = 45.0f;
    /// <summary>
    /// トーンアウトライン.
    /// </summary>
    List<ToonOutlineControl> toon_control_list = new List<ToonOutlineControl>();

    /// <summary>
    /// 現在の比率を考慮した、本来のフィールドオブビューサイズを返す.
    /// </summary>
    protected float offset_field_of_view
    {
        get
        {
            float screenWidth = Screen.width;
            float screenHeight = Screen.height;
            // In converted UI camera mode the width is replaced by the converted width; the height
            // stays the screen's.
            if (Global.isConvUICamearaAspect())
            {
                screenWidth = Global.getConvUICamearaWidth();
            }
            // 比率変化適応.
            float height = screenWidth * base_aspect.y;
            float width = screenHeight * base_aspect.x;

            //ゼロチェック.
            if (( height * width ) > 0.0f)
            {
                //比率を4:3に戻したいので、
                // 実際の比率 4:3で戻したい比率を掛けた値が実際の比率になる.
                // 実際の比率 * (実際のFOV / 実際の比率) * 戻したい比率.
                return field_of_view * width / height;
            }
            // A zero screen or base size falls back to the raw value to avoid dividing by zero.
            return field_of_view;
        }
    }

    /// <summary>
    /// Camera取得
    /// </summary>
    protected Camera _camera
    {
        get
        {
            if (null == m_convert_camera)
            {
                m_convert_camera = base.GetComponent<Camera>();
            }
            return m_convert_camera;
        }
    }
    
    /// <summary>
    /// Field of view の設定.
    /// </summary>
    /// <param name="_field_of_view">Field of view.</param>
    public void SetFieldOfView(float _field_of_view)
    {
        field_of_view = _field_of_view;
        UpdateFieldOfView();
    }

    /// <summary>
    /// トゥーンシェーダーの管理登録.
    /// </summary>
    /// <param name="toon"></param>
    public void EntryToonOutlineControl(ToonOutlineControl toon)
    {
        if (null != toon && !toon_control_list.Contains(toon))
        {
            toon_control_list.Add(toon);
        }
    }

    /// <summary>
    /// トゥーンシェーダーの管理解除.
    /// </summary>
    /// <param name="toon"></param>
    public void ReleaseToonOutlineControl(ToonOutlineControl toon)
    {
        if (null != toon && toon_control_list.Contains(toon))
        {
            toon_control_list.Remove(toon);
        }
    }

    /// <summary>
    /// 生成完了.
    /// </summary>
    void Start()
    {
        UpdateFieldOfView();
    }

    /// <summary>
    /// カメラが描写する前.
    /// </summary>
    void OnPreCull()
    {
        // Applied before every cull so resizing or direct edits of field_of_view take effect the
        // same frame.
        UpdateFieldOfView();
    }

    /// <summary>
    /// Field of view の状況を更新する.
    /// </summary>
    void UpdateFieldOfView()
    {
        if ( null != _camera )
        {
            // The getter above cached the camera in m_convert_camera, so the field is valid here.
            m_convert_camera.fieldOfView = offset_field_of_view;
            foreach (ToonOutlineControl toon_control in toon_control_list)
            {
                // Outlines are refreshed with the new field of view so their width tracks the
                // projection.
                toon_control.SetOutline(m_convert_camera);
            }
        }
    }
}
