/*
 * Displays a story character as a body texture with an optional face layer, plus an emotion icon
 * and window frame sprites. setChr caches its five arguments and loads only what changed: sizes 70
 * and 71 load a character icon and face, sizes 10 and 60 load an enemy icon, with a position and
 * scale offset from a CSV table for size 10, and any other size blanks the images. isChrLoading
 * stays true from the start of a load until its async callback has assigned the textures. setEm
 * and setColor update the emotion icon and tint independently of loading.
 */
using UnityEngine;
using proto;

namespace ui
{
    namespace story{
        public class CharacterImage : INSMonoBehaviour {
            [SerializeField] private UITexture m_chr_img;
            public UITexture chr_img {
                get {
                    return m_chr_img;
                }
            }

            [SerializeField] private UITexture m_face_img;
            public UITexture face_img {
                get {
                    return m_face_img;
                }
            }

            [SerializeField] private UISprite m_winbase_img;
            [SerializeField] private UISprite m_winframe_img;
            [SerializeField] private UISprite m_em_icon;
            public UISprite em_icon {
                get {
                    return m_em_icon;
                }
            }
            
            [SerializeField] private GameObject m_offset_chr_obj;
            
            /// <summary>
            /// When positive it replaces every size passed to setChr.
            /// </summary>
            [SerializeField] private int m_force_size;
            
            public Color color {
                get {
                    if(m_chr_img != null) {
                        return m_chr_img.color;
                    }
                    // White is returned when no character texture is assigned.
                    return Color.white;
                }
            }
            
            int m_size = -1;
            int m_topic = -1;
            int m_kind1 = -1;
            int m_kind2 = -1;
            /// <summary>
            /// The cached values start at values meant to differ from the first request, so the
            /// first setChr loads; the face and emotion ids use -2 so that -1 still counts as a
            /// change.
            /// </summary>
            int m_face_id = -2;

            int m_em_id = -2;
            
            bool m_is_chr_loading = false;
            public bool isChrLoading {
                get {
                    return m_is_chr_loading && true;
                }
            }
            
            public void setChr(int size,int topic,int kind1,int kind2,int face_id)
            {
                if(0 < m_force_size){
                    size = m_force_size;
                }
                
                // An identical request returns at once, leaving isChrLoading unchanged.
                if( size == m_size && 
                    topic == m_topic && 
                    kind1 == m_kind1 && 
                    kind2 == m_kind2 && 
                    face_id == m_face_id ) {
                    return ;
                }
                
                // True when only face_id differs, so just the face layer needs to change.
                bool is_mater_change = 
                    ( size == m_size && 
                      topic == m_topic && 
                      kind1 == m_kind1 && 
                      kind2 == m_kind2 );
                
                m_is_chr_loading = true;
                
                m_size = size;
                m_topic = topic;
                m_kind1 = kind1;
                m_kind2 = kind2;
                m_face_id = face_id;

                switch(size){
                    case 70:
                    case 71:
                        if(is_mater_change == false){
                            // The body is loaded with face 0; when a face is wanted it is loaded
                            // next and both textures are assigned in the inner callback so that
                            // they appear together.
                            TextureMgr.loadCharIconAsync( m_size, m_topic, m_kind1, m_kind2,0,delegate(Texture2D chr_texture){
                                if(m_face_id > 0){
                                    TextureMgr.loadCharIconAsync( m_size, m_topic, m_kind1, m_kind2,m_face_id,delegate(Texture2D face_texture){
                                        m_chr_img.mainTexture = chr_texture;
                                        m_face_img.mainTexture = face_texture;
                                        m_chr_img.enabled = true;
                                        m_face_img.enabled = true;
                                        m_is_chr_loading = false;
                                    },this );
                                }else{
                                    m_chr_img.mainTexture = chr_texture;
                                    m_chr_img.enabled = true;
                                    m_face_img.enabled = false;
                                    m_is_chr_loading = false;
                                }
                            },this );
                        }else if(m_face_id > 0){
                            TextureMgr.loadCharIconAsync( m_size, m_topic, m_kind1, m_kind2,m_face_id,delegate(Texture2D face_texture){
                                m_face_img.mainTexture = face_texture;
                                m_face_img.enabled = true;
                                m_is_chr_loading = false;
                            },this );
                        }else{
                            m_face_img.enabled = false;
                            m_is_chr_loading = false;
                        }
                        break;
                    case 10:
                    case 60:
                        if(is_mater_change == false){
                            if(size == 10){
                                // Builds the offset key from topic in two digits and each kind in
                                // three; topic 1, kind1 23, kind2 4 gives 01023004, parsed as
                                // 1023004.
                                int id = Global.parseInt( string.Format("{0:d2}{1:d3}{2:d3}",m_topic,m_kind1,m_kind2) );
                                StoryChr10OffsetCsvData offset = StoryChr10OffsetDataContainer.Instance.getData( id );
                                if(offset != null){
                                    m_offset_chr_obj.transform.localPosition = new Vector3(offset.offset_x,offset.offset_y,0);
                                    m_offset_chr_obj.transform.localScale    = new Vector3(offset.scale,offset.scale,1);
                                }else{
                                    m_offset_chr_obj.transform.localPosition = new Vector3(0,0,0);
                                    m_offset_chr_obj.transform.localScale    = new Vector3(1,1,1);
                                }
                            }
                            
                            TextureMgr.loadEnemyIconAsync( m_size, m_topic, m_kind1, m_kind2,delegate(Texture2D chr_texture){
                                m_chr_img.mainTexture = chr_texture;
                                m_chr_img.enabled = true;
                                m_face_img.enabled = false;
                                m_is_chr_loading = false;
                            },this );
                        }else{
                            // These sizes have no face layer, so a face-only change needs no load.
                            m_is_chr_loading = false;
                        }
                        break;
                    default:
                            
                        // Unknown sizes clear and hide both layers.
                        m_chr_img.mainTexture = null;
                        m_face_img.mainTexture = null;
                        
                        m_chr_img.enabled = false;
                        m_face_img.enabled = false;
                        m_is_chr_loading = false;
                        break;
                }
            }

            public void setEm(int em_id){

                if(em_id == m_em_id){
                    return ;
                }

                m_em_id = em_id;

                // Replaces the last two characters of the current sprite name with the id as two
                // digits; a name ending in 03 with em_id 7 becomes one ending in 07, so the
                // current name needs at least two characters. A negative id hides the icon.
                if(em_id >= 0){
                    m_em_icon.gameObject.SetActive(true);
                    m_em_icon.spriteName = string.Format("{0}{1:d2}",m_em_icon.spriteName.Substring(0,m_em_icon.spriteName.Length-2), em_id);
                }else{
                    m_em_icon.gameObject.SetActive(false);
                }
            }
            
            public void setColor(Color color){
                m_chr_img.color     = color;
                m_face_img.color     = color;
                // The window base and frame may be unassigned, so they are tinted only when
                // present; the other images must be assigned.
                if(m_winbase_img != null) m_winbase_img.color = color;
                if(m_winframe_img != null) m_winframe_img.color = color;
                
                m_em_icon.color = color;
            }
        }
    }
}
