/*
 * Shows a rarity sprite for chalice-type spheres and hides itself for every other type or when no
 * data is found.
 */
using UnityEngine;

namespace ui.sphrinfo
{
	/// <summary>
	/// レアリティ表示用自前Prefabインスペクタ
	/// </summary>
	public class SphrInfoRarity : INSMonoBehaviour 
	{
		/// <summary>
		/// レアリティ表示用Sprite名
		/// </summary>
		private static readonly string RARITY_SPRITENAME = "SphereInfo_Rarity{0:d2}";

		/// <summary>
		/// レアリティ表示用Sprite
		/// </summary>
		[SerializeField] UISprite sprite;

		/// <summary>
		/// レアリティの表示を更新
		/// </summary>
		/// <param name="type">球の種類</param>
		/// <param name="rarity">レアリティ</param>
		public void set(SPHR_TYPE type, int rarity)
		{
			// Only the chalice type keeps the object active; other types hide it and return before
			// the sprite is touched.
			gameObject.SetActive( type == SPHR_TYPE.CHALICE );

			if (!gameObject.activeSelf)
			{
				return;
			}

			if( sprite == null )
			{
				return;
			}

			// NORMAL, RARE and MILLIONRARE map to sprite numbers 1, 2 and 3, written as two digits
			// such as 03; any other value falls back to 1.
			switch( ( RARITY )rarity )
			{
				case( RARITY.NORMAL ):
					sprite.spriteName = string.Format( RARITY_SPRITENAME, 1 );
					break;
				case( RARITY.RARE ):
					sprite.spriteName = string.Format( RARITY_SPRITENAME, 2 );
					break;
				case( RARITY.MILLIONRARE ):
					sprite.spriteName = string.Format( RARITY_SPRITENAME, 3 );
					break;
				default:
					sprite.spriteName = string.Format( RARITY_SPRITENAME, 1 );
					break;
			}
		}

		/// <summary>
		/// レアリティの表示を更新
		/// </summary>
		/// <param name="info">球情報</param>
		public void set(proto.SphrInfo info)
		{
			if (info==null)
			{
				gameObject.SetActive(false);
				return;
			}

			// An ID with no data, like a null info, hides the display.
			SphrCsvData data = TSingleton<SphrContainer>.Instance.getData(info.sphrid);
			if (data != null)
			{
				set(data.type,data.rarity);
				return;
			}
			gameObject.SetActive(false);
		}
	}
}
