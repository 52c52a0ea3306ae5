/*
 * Shows a card picture with a loading spinner. Awake loads both prefabs asynchronously, and
 * SetImage records the picture id so the image can apply it once it has loaded. PictImage load
 * start and end events toggle the spinner, and m_load_active remembers that state until the
 * spinner exists.
 */
using UnityEngine;
using System;
using ui.common;

public class TeamSlStEnImage : UI_InOutObject {

	[SerializeField] protected Transform 	m_imagelink;
	[SerializeField] protected Transform 	m_imagelink_chr10;
	private PictImage m_image;

	[SerializeField] protected Transform 	m_loadlink;
	private GameObject m_load;

	private bool	m_load_active = false;
	
	protected override void OnDestroy()
	{
		// Destroys the two asynchronously created objects along with this component.
		if(m_image != null) { UnityEngine.Object.Destroy(m_image.gameObject); m_image = null; }
		if(m_load != null) { UnityEngine.Object.Destroy(m_load.gameObject); m_load = null; }
		
		base.OnDestroy();
	}
	
	protected override void Awake()
	{
		base.Awake();
		UIMgr.create2DAsync ("Card/Card60_00", m_imagelink, 
		                     (obj)=> {
			if(obj != null){
				m_image = obj.GetComponent<PictImage>();
				if(m_image != null){
					m_image.notifyLoadStart += OnLoad;
					m_image.notifyLoadEnd += OnLoadEnd;
					// Applies an id that SetImage stored before the prefab finished loading.
					SetImageImpl(m_image_pict_id);
				}
			}
		}
		                     , this);
		
		UIMgr.create2DAsync ("Loading_Load02", m_loadlink, 
		                     (obj)=> {
			m_load = obj;
			if(m_load != null){
				m_load.SetActive(m_load_active);
			}
		}
		                     , this);
	}
	
	/// <summary>
	/// -1 means no picture has been set, and SetImageImpl skips it.
	/// </summary>
	private int m_image_pict_id = -1;
	public void SetImage(int pict_id)
	{
		m_image_pict_id = pict_id;
		SetImageImpl(pict_id);
	}
	
	private void OnLoad()
	{
		m_load_active = true;
		if (m_load != null) {
			m_load.SetActive(true);
		}
	}
	
	private void OnLoadEnd()
	{
		m_load_active = false;
		if (m_load != null) {
			m_load.SetActive(false);
		}
	}
	
	private void SetImageImpl(int pict_id)
	{
		if (m_image == null)
		{
			return;
		}
		
		if (pict_id == -1)
		{
			return;
		}
		
		int size = 60;
		Transform link = m_imagelink;
		FileLoader fileLoader = ServiceLocator<FileLoader>.Instance;
		if (fileLoader != null)
		{
			string filePath = PictImage.getLoadIconPath(pict_id, size);
			// When the size-60 file is missing, the picture falls back to size 10 under
			// m_imagelink_chr10; without a FileLoader, size 60 is kept.
			if (!fileLoader.isExistFile(filePath))
			{
				size = 10;
				link = m_imagelink_chr10;
			}
		}
		
		GameObject image_obj = m_image.gameObject;
		GameObjectMgr.setTransform(ref image_obj, link, true, true);
		
		m_image.setImage(pict_id, size);
	}
}
