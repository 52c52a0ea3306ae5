/*
 * Lights the first p_count of a row of sprites for CHALICE-type sphrs and hides the row for other
 * types. Sprite names come from the caller's format string, with {0} as a rarity number and {1} as
 * a lit flag.
 */
using UnityEngine;
using proto;

namespace ui
{
	namespace sphrinfo
	{
		public class SphrInfoOverPower : INSMonoBehaviour
		{
			[SerializeField]
			private UISprite[] overPowersprites;

			public void set(SPHR_TYPE p_type, int p_rarity, int p_count, string p_spriteNameSprintf)
			{
				this.gameObject.SetActive( p_type == SPHR_TYPE.CHALICE );
				if( !this.gameObject.activeSelf ) {
					return;
				}

				// A null sprite ends the loop, and the sprites after it are left unchanged.
				for( int idx = 0; idx < overPowersprites.Length; ++idx ) {
					UISprite sprite = overPowersprites[idx];
					if( sprite == null ) {
						return;
					}

					int spriteIndex = (idx < p_count) ? 1 : 0;

					// NORMAL and any unlisted rarity give 1, RARE gives 2 and MILLIONRARE gives 3.
					// For example, RARE with a count of 2 formats index 1 with (2,1) and index 3
					// with (2,0).
					switch( (RARITY)p_rarity ) {
						case RARITY.NORMAL: {
							sprite.spriteName = string.Format(p_spriteNameSprintf, 1, spriteIndex);
						} break;
						case RARITY.RARE: {
							sprite.spriteName = string.Format(p_spriteNameSprintf, 2, spriteIndex);
						} break;
						case RARITY.MILLIONRARE: {
							sprite.spriteName = string.Format(p_spriteNameSprintf, 3, spriteIndex);
						} break;
						default: {
							sprite.spriteName = string.Format(p_spriteNameSprintf, 1, spriteIndex);
						} break;
					}
				}
			}

			public void set(SphrInfo p_data, string p_spriteNameSprintf )
			{
				if( p_data != null ) {
					SphrCsvData cData = TSingleton<SphrContainer>.get().getData( p_data.sphrid );
					if( cData != null ) {
						this.set( cData, p_spriteNameSprintf );
					}
					else {
						this.gameObject.SetActive(false);
					}
				}
				else {
					this.gameObject.SetActive(false);
				}
			}

			public void set(SphrCsvData p_data, string p_spriteNameSprintf)
			{
				if( p_data != null ) {
					// The lit count is the sphr's evo_count.
					this.set( p_data.type, p_data.rarity, p_data.evo_count, p_spriteNameSprintf );
				}
				else {
					this.gameObject.SetActive(false);
				}
			}
		}
	}
}
