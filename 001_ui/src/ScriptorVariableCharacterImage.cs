/*
 * Binds a script variable to a GameObject carrying a CharacterImage so story scripts can drive a
 * character portrait. setGameObject finds the CharacterImage and wraps its body, face and
 * emotion-icon parts as ScriptorVariableImage objects. getValue hands those wrappers to scripts,
 * and update advances them. Tint lives in m_color, which scripts can animate, and update
 * reconciles it with the component's own color through m_last_color. execCommand creates the
 * character asynchronously, toggles visibility, sets character, expression and tint, and passes
 * unknown commands to the base class.
 */
using UnityEngine;

using ui.story;

public class ScriptorVariableCharacterImage : ScriptorVariableGameObject
{
	private CharacterImage m_chr_img;
	private ScriptorVariableImage m_chrbase_img;
	private ScriptorVariableImage m_chrface_img;
	private ScriptorVariableImage m_em_img;
	/// <summary>
	/// Last tint this wrapper wrote or adopted; if m_color differs from it, the script has changed
	/// m_color since then.
	/// </summary>
	private Vector4 m_last_color;
	/// <summary>
	/// Handed out by getValue("Color"), so script assignments and animations act on this same
	/// object.
	/// </summary>
	private ScriptorVariableVector4 m_color = new ScriptorVariableVector4();

	public ScriptorVariableCharacterImage(GameObject obj = null, bool independence = false)
		: base()
	{
		setGameObject(obj);
		m_independence = independence;
	}

	public CharacterImage Image
	{
		get {
			return m_chr_img;
		}
	}

	public override bool isValid()
	{
		return base.isValid() && m_chr_img != null;
	}

	public override void update(float update_time)
	{
		if(!isValid()) {
			return;
		}
		
		base.update(update_time);

		Vector4 cur_color = m_chr_img.color;
		
		// If nothing animates and the script has not touched m_color, but the component's color
		// has changed elsewhere, adopt that color so the write-back below does not undo it.
		// Example: both are white and the component is turned gray elsewhere; m_color becomes gray
		// and nothing is written back.
		if(!m_color.isAnim() && m_color.getVector()==m_last_color && m_color.getVector()!=cur_color) {
			m_color.setVector(cur_color);
			m_last_color = m_color.getVector();
		}

		if(m_color.isAnim()) {
			m_color.update(update_time);
		}

		// The part wrappers advance after m_color and before the tint is written to the component.
		if(m_chrbase_img != null) {
			m_chrbase_img.update(update_time);
		}

		if(m_chrface_img != null) {
			m_chrface_img.update(update_time);
		}

		if(m_em_img != null) {
			m_em_img.update(update_time);
		}

		// Write back only on a real difference, and record it so the next frame does not take it
		// for an outside change.
		if(m_color.getVector() != cur_color)
		{
			m_chr_img.setColor(m_color.getVector());
			m_last_color = m_color.getVector();
		}
	}

	public override TYPE getType()
	{
		return TYPE.CHARCTER;
	}

	public override void setGameObject(GameObject obj)
	{
		// Clear the part wrappers first, so a null or component-less object leaves none from an
		// earlier binding.
		m_chr_img = null;
		m_chrbase_img = null;
		m_chrface_img = null;
		m_em_img = null;

		if(obj != null) {
			m_chr_img = obj.GetComponent<CharacterImage>();
		}
		
		base.setGameObject(obj);

		// The part wrappers are built after the base binding, only when a CharacterImage exists,
		// and are not marked independent.
		if(m_chr_img != null) {
			m_chrbase_img = new ScriptorVariableImage(m_chr_img.chr_img.gameObject);
			m_chrface_img = new ScriptorVariableImage(m_chr_img.face_img.gameObject);
			m_em_img = new ScriptorVariableImage(m_chr_img.em_icon.gameObject);
		}
	}

	public override ScriptorVariableBase getValue(string name)
	{
		// Each part name returns the same wrapper every time, or null while no CharacterImage is
		// bound.
		if(name.CompareTo("chr_img")==0)
		{
			if(!isValid()){
				return null;
			}

			return m_chrbase_img;
		}else if(name.CompareTo("face_img")==0)
		{
			if(!isValid()){
				return null;
			}

			return m_chrface_img;
		}else if(name.CompareTo("em_icon")==0)
		{
			if(!isValid()){
				return null;
			}

			return m_em_img;
		}else if(name.CompareTo("Color")==0)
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
		if(cmd.CompareTo("Create01")==0)
		{
			// Creation is asynchronous and true is returned at once. When the callback runs, the
			// object is bound, marked independent and hidden until Show. onCreateObject runs even
			// if loading yields null, and in that case the earlier binding stays. The other Create
			// branches differ only in asset name.
			create2DObject("Story_Chr01", Global.getAnchor(Global.ANCHOR.B).transform, delegate(GameObject chr_obj)
			{
				onCreateObject();
				
				if(chr_obj == null) {
					return;
				}

				setGameObject(chr_obj);
				m_independence = true;

				chr_obj.SetActive(false);
			});

			return true;
		}
		else if(cmd.CompareTo("Create02")==0)
		{
			create2DObject("Story_Chr02", Global.getAnchor(Global.ANCHOR.B).transform, delegate(GameObject chr_obj)
			{
				onCreateObject();

				if(chr_obj == null) {
					return;
				}

				setGameObject(chr_obj);
				m_independence = true;

				chr_obj.SetActive(false);
			});

			return true;
		}
		else if(cmd.CompareTo("Create11")==0)
		{
			create2DObject("Story_Chr11", Global.getAnchor(Global.ANCHOR.B).transform, delegate(GameObject chr_obj)
			{
				onCreateObject();

				if(chr_obj == null) {
					return;
				}

				setGameObject(chr_obj);
				m_independence = true;

				chr_obj.SetActive(false);
			});

			return true;
		}
		else if(cmd.CompareTo("Create10")==0)
		{
			create2DObject("Story_Chr10", Global.getAnchor(Global.ANCHOR.B).transform, delegate(GameObject chr_obj)
			{
				onCreateObject();

				if(chr_obj == null) {
					return;
				}

				setGameObject(chr_obj);
				m_independence = true;

				chr_obj.SetActive(false);
			});

			return true;
		}
		else if(cmd.CompareTo("Show")==0)
		{
			if(!isValid()) {
				return false;
			}
			
			// update(0) applies any pending color reconciliation at once.
			m_val.SetActive(true);
			
			update(0.0f);
			
			return true;
		}
		else if(cmd.CompareTo("Hide")==0)
		{
			if(!isValid()) {
				return false;
			}
			
			m_val.SetActive(false);
			
			update(0.0f);
			
			return true;
		}
		else if(cmd.CompareTo("SetChr")==0)
		{
			if(!isValid()) {
				return false;
			}

			// Five ints are popped in this order and all are required; they are consumed even when
			// a later one is missing and false is returned.
			ScriptorVariableInt nCharId = sb.popScriptValue<ScriptorVariableInt>();
			
			ScriptorVariableInt nCostumeId = sb.popScriptValue<ScriptorVariableInt>();

			ScriptorVariableInt nSpecial = sb.popScriptValue<ScriptorVariableInt>();

			ScriptorVariableInt faceType = sb.popScriptValue<ScriptorVariableInt>();

			ScriptorVariableInt emIcon = sb.popScriptValue<ScriptorVariableInt>();

			if(nCharId == null || nCostumeId == null || nSpecial == null || faceType == null || emIcon == null){
				return false;
			}

			m_chr_img.setChr(nCharId.getInt(), nCostumeId.getInt(), nSpecial.getInt(), faceType.getInt(), emIcon.getInt());
			
			return true;
		}
		else if(cmd.CompareTo("SetEm")==0)
		{
			if(!isValid()) {
				return false;
			}
			
			ScriptorVariableInt emIcon = sb.popScriptValue<ScriptorVariableInt>();
			
			if(emIcon == null){
				return false;
			}

			m_chr_img.setEm(emIcon.getInt());

			return true;
		}
		else if(cmd.CompareTo("Spot")==0)
		{
			if(!isValid()) {
				return false;
			}

			// The component, m_color and m_last_color are set together, so the next update sees no
			// divergence to reconcile.
			Color col = Color.white;

			m_chr_img.setColor(col);

			m_color.setVector(col);

			m_last_color = col;

			return true;
		}
		else if(cmd.CompareTo("Shadow")==0)
		{
			if(!isValid()) {
				return false;
			}

			Color col = new Color(0.5f, 0.5f, 0.5f, 1.0f);

			m_chr_img.setColor(col);

			m_color.setVector(col);

			m_last_color = col;

			return true;
		}

		return base.execCommand(sb, cmd);
	}

	public override bool isAnim()
	{
		return isValid() && (base.isAnim()==true || m_color.isAnim()==true);
	}

	public override bool isWait()
	{
		return isValid() && (base.isWait()==true || m_color.isWait()==true);
	}

	public override bool isWaitAsync()
	{
		// The base wait counts even when no CharacterImage is bound; the loading flag counts only
		// when one is.
		return base.isWaitAsync() || (isValid() && m_chr_img.isChrLoading);
	}
}
