/*
 * Tints every MeshRenderer and SkinnedMeshRenderer under this object by writing "_Color" through a
 * shared MaterialPropertyBlock, skipping renderers whose own GameObject is listed in
 * disableChangeList. ChangeColor starts a fade from the color currently shown to a target color.
 * While updateType is Change, Update steps that fade once per frame through UpdateChange. When the
 * countdown reaches zero, the end callback fires once. Each step also pushes the same color to
 * every ShadowRGBControl that registered through EntryShadow, and each of those multiplies it by
 * its own base color. Start must collect the renderers before any color change can reach them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


//-----------------------------------------------------------
/// <summary>
/// マップの環境光操作
/// </summary>
//-----------------------------------------------------------
public class MapRGBControl : INSMonoBehaviour
{
	public enum UPDATE_TYPE
	{
		/// <summary>
		/// Doubles as the index into updateFunctions, so it must stay 0 while that table has a
		/// single slot.
		/// </summary>
		Change = 0,
        None,		
	}
	public UPDATE_TYPE updateType;

	/// <summary>
	/// Indexed by UPDATE_TYPE and filled in Awake. Only Change has a slot, so None must never be
	/// used as an index; Update tests for None before it indexes.
	/// </summary>
	private Action[] updateFunctions = new Action[1];

	//--------------------------------------------------------------
	// 影映り込みの色
	//--------------------------------------------------------------
	[SerializeField]
	private Color shadow_color = new Color( 0.25f, 0.25f, 0.25f, 1.0f );
	/// <summary>
	/// Filled by EntryShadow and emptied by ReleaseShadow, which the shadow components call on
	/// themselves.
	/// </summary>
	private List<ShadowRGBControl> shadow_list = new List<ShadowRGBControl>();

    /// <summary>
    /// Created on first use in UpdateColor and reused for every renderer on every step.
    /// </summary>
    private MaterialPropertyBlock materialProperty;

    private List<Renderer> rendererlList = new List<Renderer>();

	/// <summary>
	/// Fade state. start_color and end_color are the ends of the fade, and update_color is the
	/// color currently shown. change_sec is the fade's total length, and update_sec counts down
	/// from it to zero.
	/// </summary>
	private Color start_color = Color.white;
	private Color update_color = Color.white;
	private Color end_color = Color.white;
	private float change_sec;
	private float update_sec;

	[Tooltip("変更対象外オブジェクト")]
	public GameObject[] disableChangeList;

	private Action end_callback;

	[Tooltip( "変更可能か？" )]
	public bool change_able;

	public Color change_color = Color.white;
	public float change_color_sec = 0.3f;

	//---------------------------------------------------------------
	/// <summary>
	/// 影映り込みの色変更登録
	/// </summary>
	//---------------------------------------------------------------
	public void EntryShadow(ShadowRGBControl obj)
	{
		// Null and duplicate registrations are ignored, so a shadow is registered at most once.
		if( obj != null && !shadow_list.Contains( obj ) )
		{
			shadow_list.Add( obj );
			// A new shadow takes the map's shadow base color and the current color at once, so it
			// matches before the next fade step.
			obj.base_color = shadow_color;
			obj.update_color = update_color;
		}
	}

	//---------------------------------------------------------------
	/// <summary>
	/// 影映り込みの色変更解除
	/// </summary>
	//---------------------------------------------------------------
	public void ReleaseShadow(ShadowRGBControl obj)
	{
		if( obj != null && shadow_list.Contains( obj ) )
		{
			shadow_list.Remove( obj );
		}
	}

	//----------------------------------------------------------------
	/// <summary>
	/// 影の色変更
	/// </summary>
	//----------------------------------------------------------------
	private void ChangeShadowColor( Color color )
	{
		foreach( var obj in shadow_list )
		{
			obj.update_color = color;
		}
	}
	//----------------------------------------------------------------
	/// <summary>
	/// 指定した色に変更する
	/// </summary>
	//----------------------------------------------------------------
	public void ChangeColor( Color color, float sec, Action callback )
	{
		// Starting from the displayed color lets a new fade begin mid-fade with no jump in color.
		start_color = update_color;
		end_color = color;
		change_sec = sec;
		update_sec = sec;
		end_callback = callback;
		// With sec of zero or less, the target is applied at once and the callback runs before
		// ChangeColor returns. Otherwise the color moves from the next Update on.
		if( sec > 0.0f )
		{
			ChangeUpdate( UPDATE_TYPE.Change );
		}
		else
		{
			UpdateColor();
			ChangeUpdate( UPDATE_TYPE.None );
			CalcEndCallback();
		}
	}

	//----------------------------------------------------------------
	/// <summary>
	///  色を更新
	/// </summary>
	//----------------------------------------------------------------
	private void UpdateColor()
	{
		// Example of a step: start white (1), end 0.5, change_sec 1, and 0.25s have passed, so
		// update_sec is 0.75. The result is 0.5 - (-0.5 × 0.75) = 0.875, which reaches 0.5 exactly
		// when update_sec hits 0.
		if( change_sec > 0.0f )
		{
			update_sec -= Time.deltaTime;
			update_sec = Mathf.Max( update_sec, 0.0f );
			Color sub = end_color - start_color;
			update_color = end_color - ( sub * ( update_sec / change_sec ) );	
		}
		else
		{
			update_sec = 0.0f;
			update_color = end_color;
		}

		if (materialProperty == null)
        {
            materialProperty = new MaterialPropertyBlock();
        }

		foreach( var o in rendererlList )
        {
            // The block is cleared before each use so only "_Color" is written, replacing any
            // block the renderer had.
            materialProperty.Clear();
            materialProperty.SetColor("_Color", update_color);
            o.SetPropertyBlock(materialProperty);

            
            // Registered shadows receive the same color, and each multiplies it by its own base
            // color.
            ChangeShadowColor( update_color );
        }
	}

	//----------------------------------------------------------------
	/// <summary>
	/// 除外タイプかどうか
	/// </summary>
	//----------------------------------------------------------------
	private bool CheckDisable( GameObject obj )
	{
		// The match is by object reference, so only renderers sitting on a listed GameObject are
		// excluded, not its children.
		if( disableChangeList != null )
		{
			foreach( var o in disableChangeList )
			{
				if( obj == o )
				{
					return true;
				}
			}
		}
		return false;
	}

	//-----------------------------------------------------------
	/// <summary>
	/// コールバック
	/// </summary>
	//-----------------------------------------------------------
	private void CalcEndCallback()
	{
		if( end_callback != null )
		{
			// The field is cleared before the call, so the callback runs only once, and a callback
			// that starts a new ChangeColor keeps its own new callback.
			var func = end_callback;
			end_callback = null;
			func();
		}
	}

	//----------------------------------------------------------------
	/// <summary>
	/// アップデート関数テーブル作成
	/// </summary>
	//----------------------------------------------------------------
	void Awake()
	{
		// The table and the lists are set up here, before any Start or ChangeColor call can use
		// them.
		rendererlList.Clear();
		shadow_list.Clear();
		updateFunctions[(int)UPDATE_TYPE.Change] = UpdateChange;
		updateType = UPDATE_TYPE.None;
	}
      
	//-----------------------------------------------------------
	/// <summary>
	/// 開始処理
	/// </summary>
	//-----------------------------------------------------------
	void Start()
	{
		MeshRenderer[] meshRenders = this.gameObject.GetComponentsInChildren<MeshRenderer>();
		// Renderers are gathered once. Renderers added under this object later are not tinted.
		foreach( var render in meshRenders )
		{
			if( CheckDisable( render.gameObject ) )
			{
				continue;
			}

			if( !rendererlList.Contains( render ) )
			{
				rendererlList.Add( render );
			}       
        }

        // スキンメッシュも取得
        var skinRenders = this.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach( var render in skinRenders )
        {
            if( CheckDisable( render.gameObject ) )
            {
                continue;
            }

            if( !rendererlList.Contains( render ) )
            {
                rendererlList.Add( render );
            }
        }
	}

	//-----------------------------------------------------------
	/// <summary>
	/// 更新処理
	/// </summary>
	//-----------------------------------------------------------
	void Update()
	{
		// None is checked first because it has no slot in the one-element table.
		if( updateType != UPDATE_TYPE.None && updateFunctions[ (int)updateType ] != null )
		{
			updateFunctions[ (int)updateType ]();
		}
	}

	//---------------------------------------------------------------
	/// <summary>
	/// 変更処理
	/// </summary>
	//---------------------------------------------------------------
	private void UpdateChange()
	{
		UpdateColor();
		// Ends once the countdown reaches zero; the clamp in UpdateColor keeps it from going
		// below. The update stops before the callback, so a fade the callback starts keeps running.
		if( update_sec <= 0.0f )
		{
			ChangeUpdate( UPDATE_TYPE.None );
			CalcEndCallback();
		}
	}

	//----------------------------------------------------------------
	/// <summary>
	/// アップデート関数変更
	/// </summary>
	//----------------------------------------------------------------
	private void ChangeUpdate( UPDATE_TYPE type )
	{
		// This only stores the new state. The change takes effect on the next Update.
		if( updateType != type)
		{
			updateType = type;
		}
	}

	//-----------------------------------------------------------
	/// <summary>
	/// 削除
	/// </summary>
	//-----------------------------------------------------------
	protected override void OnDestroy()
	{
        if (rendererlList != null)
        {
		    // Removing the property blocks returns each renderer to its material's own color.
		    // Renderers that were already destroyed test equal to null and are skipped.
		    foreach( var obj in rendererlList )
		    {
                if( obj != null )
                {
                    obj.SetPropertyBlock( null );
                }
		    }
        }

        if (shadow_list != null)
        {
            shadow_list.Clear();
        }

		base.OnDestroy();
	}

}
