/*
 * Sets the render queue of chosen material slots on this object's Renderer, once, in Start. Each
 * CtrlData entry picks a slot, a base queue and a priority offset. The base queue comes from a
 * fixed tag table. For Default it comes instead from the shader's queue (shared path) or the
 * material's current queue (instance path). is_shared chooses between sharedMaterials, which
 * changes the material asset for every renderer using it, and materials, which gives this renderer
 * its own instances. Entries with an out-of-range index or a null material are logged and skipped.
 */
using UnityEngine;

public class MatRenderQueueCtrl : INSMonoBehaviour 
{
	public enum MatRenderQueueTag{
		Default = 0,
		Background = 1,
		Geometry,
		AlphaTest,
		Transparent,
		Overlay,
	};

	
	[System.Serializable]
	public class CtrlData{
		/// <summary>
		/// Slot in the renderer's material array. Only the upper bound is checked.
		/// </summary>
		public int mat_idx;
		public MatRenderQueueTag queue_tag;
		/// <summary>
		/// Added to the base queue. For example, Transparent with priority 5 gives 3005.
		/// </summary>
		public int priority;
		public bool is_shared;
	};

	public CtrlData[] ctrl_data = new CtrlData[ 1 ];
	

	// Use this for initialization
	void Start()
	{
	    Renderer com = GetComponent<Renderer>();
	    if( com == null )
	    {
		    Dbg.LogWarning( "MatRenderQueueCtrl::Start : not found! renderer" );
		    return;
	    }
	    for( int i=0; i<ctrl_data.Length; i++ )
	    {
		    CtrlData ctrl = ctrl_data[i];
		    if( ctrl.is_shared )
		    {
			    if( ctrl.mat_idx >= com.sharedMaterials.Length )
			    {
				    Dbg.LogWarning( "■MatRenderQueueCtrl: Error! index Over sharedMaterials.Length" );
				    continue;
			    }

			    if( com.sharedMaterials[ctrl.mat_idx] == null )
			    {
				    Dbg.LogWarning( "■MatRenderQueueCtrl: Error! index material null sharedMaterials" );
				    continue;
			    }

			    int rendererqueue = 0;
			    switch( ctrl.queue_tag )
			    {
			    case MatRenderQueueTag.Default:
				    // With no shader the base stays 0, so the queue becomes just the priority.
				    if( com.sharedMaterials[ctrl.mat_idx].shader != null )
				    {
					    rendererqueue = com.sharedMaterials[ctrl.mat_idx].shader.renderQueue;
				    }
				    break;
			    case MatRenderQueueTag.Background:
			    case MatRenderQueueTag.Geometry:
			    case MatRenderQueueTag.AlphaTest:
			    case MatRenderQueueTag.Transparent:
			    case MatRenderQueueTag.Overlay:
				    rendererqueue = getMatRendererQueueTagValue( ctrl.queue_tag );
				    break;
			    }
			    com.sharedMaterials[ctrl.mat_idx].renderQueue = rendererqueue + ctrl.priority;
		    }
		    else
		    {
			    if( ctrl.mat_idx >= com.materials.Length )
			    {
				    Dbg.LogWarning( "■MatRenderQueueCtrl: Error! index Over materials.Length" );
				    continue;
			    }

			    if( com.materials[ctrl.mat_idx] == null )
			    {
				    Dbg.LogWarning( "■MatRenderQueueCtrl: Error! index material null materials" );
				    continue;
			    }

			    int rendererqueue = 0;
			    switch( ctrl.queue_tag )
			    {
			    case MatRenderQueueTag.Default:
				    rendererqueue = com.materials[ctrl.mat_idx].renderQueue;
				    break;
			    case MatRenderQueueTag.Background:
			    case MatRenderQueueTag.Geometry:
			    case MatRenderQueueTag.AlphaTest:
			    case MatRenderQueueTag.Transparent:
			    case MatRenderQueueTag.Overlay:
				    rendererqueue = getMatRendererQueueTagValue( ctrl.queue_tag );
				    break;
			    }
			    com.materials[ctrl.mat_idx].renderQueue = rendererqueue + ctrl.priority;
		    }
	    }
	}

	private int getMatRendererQueueTagValue( MatRenderQueueTag tag )
	{
		switch( tag )
		{
		// These match Unity's standard queue values for the same tag names.
		case MatRenderQueueTag.Background: return 1000;
		case MatRenderQueueTag.Geometry: return 2000;
		case MatRenderQueueTag.AlphaTest: return 2450;
		case MatRenderQueueTag.Transparent: return 3000;
		case MatRenderQueueTag.Overlay: return 4000;
		}

		// Default is resolved by the caller and never passed in, so this -1 is not reached from
		// Start.
		return -1;
	}


	public MatRenderQueueCtrl Clone()
	{
		MatRenderQueueCtrl clone = new MatRenderQueueCtrl();
		// The same array is shared, not duplicated, so later edits to its CtrlData entries show in
		// both.
		clone.ctrl_data = ctrl_data;
		return clone;
	}

	public void Copy( MatRenderQueueCtrl obj )
	{
		// This takes the other component's array by reference.
		ctrl_data = obj.ctrl_data;
	}
}
