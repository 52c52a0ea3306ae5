/*
 * Binds a script variable to a GameObject drawn by an NGUI UITexture or UISprite, so story scripts
 * can create, retexture, show, hide and tint it. setGameObject finds the drawing component and
 * prefers a texture. setColor keeps the component color, the script-visible m_color and
 * m_last_color in step. update reconciles script-side color animation with color changes made
 * elsewhere. The create and mod paths load assets asynchronously and apply them when loading
 * finishes.
 */
using UnityEngine;

public class ScriptorVariableImage : ScriptorVariableGameObject
{
	private UITexture m_tex;
	private UISprite m_sprite;
	/// <summary>
	/// Last color written or adopted; if m_color differs from it, the script has changed m_color.
	/// </summary>
	private Vector4 m_last_color;
	private ScriptorVariableVector4 m_color = new ScriptorVariableVector4();

	public ScriptorVariableImage(GameObject obj = null, bool independence = false)
		: base()
	{
		setGameObject(obj);
		m_independence = independence;
	}

	public override void update(float update_time)
	{
		if(!isValid()) {
			return;
		}

		base.update(update_time);

		// When neither component is bound, white is assumed.
		Vector4 cur_color = m_tex!=null ? (Vector4)m_tex.color : m_sprite!=null ? (Vector4)m_sprite.color : (Vector4)Color.white;

		// The component color changed elsewhere and no script change is pending, so adopt the
		// component color instead of overwriting it.
		if(!m_color.isAnim() && m_color.getVector()==m_last_color && m_color.getVector()!=cur_color) {
			m_color.setVector(cur_color);
			m_last_color = m_color.getVector();
		}

		if(m_color.isAnim()) {
			m_color.update(update_time);
		}

		// A texture takes precedence over a sprite when both were found.
		if(m_color.getVector() != cur_color) {
			if(m_tex != null) {
				m_tex.color = m_color.getVector();
			}else if(m_sprite != null) {
				m_sprite.color = m_color.getVector();
			}

			m_last_color = m_color.getVector();
		}
	}

	public override TYPE getType()
	{
		return TYPE.IMAGE;
	}

	public override void setGameObject(GameObject obj)
	{
		// Bind first, because the searches below read m_val.
		base.setGameObject(obj);

		if(!isValid())
		{
			return;
		}

		// Search order: a UITexture on the object, then a UISprite on it, then a UITexture on the
		// object or its children, then a UISprite likewise if none was found yet. With a sprite on
		// the object and a texture in a child, both are set and only the texture is colored.
		m_tex = m_val.GetComponent<UITexture>();

		if(m_tex == null)
		{
			m_sprite = m_val.GetComponent<UISprite>();
		}

		if(m_tex == null)
		{
			m_tex = m_val.GetComponentInChildren<UITexture>();

			if(m_sprite == null)
			{
				m_sprite = m_val.GetComponentInChildren<UISprite>();
			}
		}

		// Seed m_color and m_last_color from the component, so the first update finds no
		// divergence.
		setColor(m_tex!=null ? m_tex.color : m_sprite!=null ? m_sprite.color : Color.white);
	}

	public bool create(string tex_path, Vector3 tex_size)
	{
		loadTex(tex_path, delegate(Texture2D tex)
		{
			// onLoadTex runs even when loading fails; then nothing is bound, though true was
			// already returned.
			onLoadTex();

			if(tex == null)
			{
				return;
			}

			// A new GameObject holds the texture, and tex_size becomes its localScale. It is
			// bound, marked independent and left hidden until Show.
			GameObject tex_obj = new GameObject();

			UITexture texture = tex_obj.AddComponent<UITexture>();
			texture.shader = Shader.Find("Unlit/Transparent Colored");
			texture.mainTexture = tex;

			tex_obj.transform.localScale = tex_size;

			setGameObject(tex_obj);
			m_independence = true;
			tex_obj.SetActive(false);
		});

		return true;
	}

	public bool createSprite(string atlas_path, string tex_name, Vector3 tex_size)
	{
		create2DObject(atlas_path, delegate(GameObject atlas_obj)
		{
			onCreateObject();

			if(atlas_obj == null)
			{
				return;
			}

			GameObject tex_obj = new GameObject();

			UISprite sprite = tex_obj.AddComponent<UISprite>();
			// The loaded object must carry a UIAtlas. An empty tex_name leaves spriteName unset.
			sprite.atlas = (UIAtlas)atlas_obj.gameObject.GetComponent<UIAtlas>();

			if(!string.IsNullOrEmpty(tex_name))
			{
				sprite.spriteName = tex_name;
			}

			tex_obj.transform.localScale = tex_size;

			setGameObject(tex_obj);
			m_independence = true;
			tex_obj.SetActive(false);
		}, AssetBundleDef.RESOURCE_TYPE.GameObject);

		return true;
	}

	/// <summary>
	/// For a texture, the argument is an asset path loaded asynchronously. For a sprite, it is a
	/// sprite name in the current atlas and applies at once. Returns false when neither component
	/// is bound.
	/// </summary>
	public bool mod(string tex_path)
	{
		if(m_tex != null)
		{
			loadTex(tex_path, delegate(Texture2D tex)
			{
				onLoadTex();

				if(tex == null)
				{
					return;
				}

				m_tex.mainTexture = tex;

				// Re-sync the color trackers after the swap.
				setColor(m_tex.color);
			});

			return true;
		}
		else if(m_sprite != null)
		{
			m_sprite.spriteName = tex_path;

			setColor(m_sprite.color);

			return true;
		}

		return false;
	}

	public void setColor(Color col)
	{
		if(m_tex!=null)
		{
			m_tex.color = col;
			
			// Read the color back from the component, so m_color holds exactly what the component
			// stored.
			m_color.setVector(m_tex.color);

			m_last_color = m_color.getVector();
		}
		else if(m_sprite!=null)
		{
			m_sprite.color = col;
			
			m_color.setVector(m_sprite.color);

			m_last_color = m_color.getVector();
		}
	}

	public override ScriptorVariableBase getValue(string name)
	{
		if(name.CompareTo("Color")==0)
		{
			if(!isValid()){
				return null;
			}

			return m_color;
		}else
		{
			return base.getValue(name);
		}
	}

	public override bool execCommand(ScriptorBase sb, string cmd)
	{
		if(cmd.CompareTo("Create")==0)
		{
			ScriptorVariableString tex_path = sb.popScriptValue<ScriptorVariableString>();

			ScriptorVariableVector3 tex_size = sb.popScriptValue<ScriptorVariableVector3>();

			if(tex_path == null || tex_size == null){
				return false;
			}

			return create(tex_path.getString(), tex_size.getVector());
		}else if(cmd.CompareTo("CreateSprite")==0)
		{
			ScriptorVariableString atlas_path = sb.popScriptValue<ScriptorVariableString>();

			ScriptorVariableString tex_name = sb.popScriptValue<ScriptorVariableString>();

			ScriptorVariableVector3 tex_size = sb.popScriptValue<ScriptorVariableVector3>();

			if(atlas_path == null || tex_name == null || tex_size == null){
				return false;
			}

			return createSprite(atlas_path.getString(), tex_name.getString(), tex_size.getVector());
		}else if(cmd.CompareTo("CreateCard")==0)
		{
			ScriptorVariableInt nKind = sb.popScriptValue<ScriptorVariableInt>();

			ScriptorVariableInt nNumber = sb.popScriptValue<ScriptorVariableInt>();

			ScriptorVariableInt nRev = sb.popScriptValue<ScriptorVariableInt>();

			ScriptorVariableVector3 tex_size = sb.popScriptValue<ScriptorVariableVector3>();

			// nRev is optional; when it is missing the reversed flag is false.
			if(nKind == null || nNumber == null || tex_size == null){
				return false;
			}

			string atlas_path = TextureMgr.getCardIconName(nKind.getInt(), nNumber.getInt(), (nRev != null && nRev.getBool()));

			return create(atlas_path, tex_size.getVector());
		}else if(cmd.CompareTo("CreateSphere")==0)
		{
			ScriptorVariableInt nSphereId = sb.popScriptValue<ScriptorVariableInt>();

			ScriptorVariableVector3 tex_size = sb.popScriptValue<ScriptorVariableVector3>();

			if(nSphereId == null || tex_size == null){
				return false;
			}

			SphrCsvData cData = TSingleton<SphrContainer>.Instance.getData(nSphereId.getInt());

			// An unknown sphere id makes the command fail before any load starts.
			if(cData == null)
			{
				return false;
			}

			string atlas_path = TextureMgr.getSphereIconName(cData.pict_id);

			return create(atlas_path, tex_size.getVector());
		}else if(cmd.CompareTo("Mod")==0)
		{
			if(!isValid()) {
				return false;
			}

			ScriptorVariableString tex_path = sb.popScriptValue<ScriptorVariableString>();

			if(tex_path == null){
				return false;
			}

			return mod(tex_path.getString());
		}else if(cmd.CompareTo("CardMod")==0)
		{
			if(!isValid()) {
				return false;
			}

			ScriptorVariableInt nKind = sb.popScriptValue<ScriptorVariableInt>();

			ScriptorVariableInt nNumber = sb.popScriptValue<ScriptorVariableInt>();

			ScriptorVariableInt nRev = sb.popScriptValue<ScriptorVariableInt>();

			if(nKind == null || nNumber == null){
				return false;
			}

			string atlas_path = TextureMgr.getCardIconName(nKind.getInt(), nNumber.getInt(), (nRev != null && nRev.getBool()));

			return mod(atlas_path);

		}else if(cmd.CompareTo("BuddyMod")==0)
		{
			if(!isValid()) {
				return false;
			}

			ScriptorVariableInt deck_index = sb.popScriptValue<ScriptorVariableInt>();

			ScriptorVariableInt buddy_index = sb.popScriptValue<ScriptorVariableInt>();

			if(deck_index == null || buddy_index == null){
				return false;
			}

			string atlas_path = TextureMgr.getBuddyIconName(deck_index.getInt(), buddy_index.getInt());

			return mod(atlas_path);
		}else if(cmd.CompareTo("SphrMod")==0)
		{
			if(!isValid()) {
				return false;
			}

			ScriptorVariableInt nSphereId = sb.popScriptValue<ScriptorVariableInt>();

			if(nSphereId == null){
				return false;
			}

			SphrCsvData cData = TSingleton<SphrContainer>.Instance.getData(nSphereId.getInt());

			if(cData == null) {
				return false;
			}

			string atlas_path = TextureMgr.getSphereIconName(cData.pict_id);

			return mod(atlas_path);
		}else if(cmd.CompareTo("Show")==0)
		{
			if(!isValid()) {
				return false;
			}

			// update(0) applies any pending color reconciliation at once.
			m_val.SetActive(true);
			
			update(0.0f);
			
			return true;
		}else if(cmd.CompareTo("Hide")==0)
		{
			if(!isValid()) {
				return false;
			}
			
			m_val.SetActive(false);
			
			update(0.0f);
			
			return true;
		}else if(cmd.CompareTo("Spot")==0)
		{
			if(!isValid()) {
				return false;
			}

			// White leaves the image untinted; Shadow below uses half-intensity RGB with full
			// alpha.
			Color col = Color.white;
			
			setColor(col);
			
			m_color.setVector(col);
			
			m_last_color = col;
			
			return true;
		}else if(cmd.CompareTo("Shadow")==0)
		{
			if(!isValid()) {
				return false;
			}
			
			Color col = new Color(0.5f, 0.5f, 0.5f, 1.0f);
			
			setColor(col);
			
			m_color.setVector(col);
			
			m_last_color = col;
			
			return true;
		}

		return base.execCommand(sb, cmd);
	}

	public override bool isAnim()
	{
		// Script waits cover the base animations and the color animation, and only while bound.
		return isValid() && (base.isAnim()==true || m_color.isAnim()==true);
	}

	public override bool isWait()
	{
		return isValid() && (base.isWait()==true || m_color.isWait()==true);
	}
}
