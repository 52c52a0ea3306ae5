/*
 * Builds a dotted line of icons between two transforms. createRouteIcons trims ICON_RADIUS off
 * both ends of the line, splits the rest into steps of at least ICON_INTERVAL_MIN_SIZE, and loads
 * one icon per point asynchronously under a new parent attached to from. route_icons is set, and
 * the callback fires, only after every icon has loaded, so setEnableIcons and RouteDirector need
 * that callback first.
 */
using System.Collections.Generic;
using ui.common;

namespace stage {
	public class Route {

		private const float ICON_INTERVAL_MIN_SIZE = 30f;
		private const float ICON_RADIUS = 80f;

		//経路.
		private UnityEngine.Transform m_from = null;
		private UnityEngine.Transform m_to = null;

		//経路アイコン生成.
		private RouteItem[] m_route_icons = null;

		public Route(UnityEngine.Transform from, UnityEngine.Transform to){
			this.m_from = from;
			this.m_to = to;
		}

		public UnityEngine.Transform from { get { return this.m_from; } private set { this.m_from = value; } }
		public UnityEngine.Transform to { get { return this.m_to; } private set { this.m_to = value; } }
		public RouteItem[] route_icons { get { return this.m_route_icons; } private set { this.m_route_icons = value; } }

		/// <summary>
		/// ルートアイコン生成.
		/// </summary>
		/// <param name="callback">生成完了時のコールバック</param>
		public void createRouteIcons(System.Action callback){
			System.Action create_callback = callback;

			//オブジェクト生成.
			UnityEngine.GameObject parent = new UnityEngine.GameObject("Route");
			// Sets z to 25 so the icons draw in front, then setTransform makes the parent a child
			// of from.
			parent.transform.localPosition = new UnityEngine.Vector3(parent.transform.localPosition.x, parent.transform.localPosition.y, 25f);	//手前に表示.
			GameObjectMgr.setTransform(ref parent, this.m_from, true, true);							//親子構造.

			//アイコンのベクトル取得.
			UnityEngine.Vector3 from_pos = this.m_from.localPosition;
			UnityEngine.Vector3 to_pos = this.m_to.localPosition;
			UnityEngine.Vector3 vec = to_pos - from_pos;
			// Both endpoints are pulled in by ICON_RADIUS. For example, from (0,0,0) and to
			// (300,0,0) trim to x 80 and x 220, a length of 140 and 140/30 = 4 steps of 35, which
			// gives 5 icons at x 80, 115, 150, 185 and 220.
			from_pos += vec.normalized * Route.ICON_RADIUS;
			to_pos -= vec.normalized * Route.ICON_RADIUS;
			vec = to_pos - from_pos;

			//アイコンの表示位置取得.
			float len = vec.magnitude;
			int icon_num = (int)(len / Route.ICON_INTERVAL_MIN_SIZE);
			// With zero steps (trimmed length under 30), per_vec is the whole vector, but only idx
			// 0 is placed, at the trimmed start.
			UnityEngine.Vector3 per_vec = (icon_num > 0) ? (vec / icon_num) : vec;

			//アイコン生成.
			List<RouteItem> route_icon_list = new List<RouteItem>();
			// There is one more icon than steps, so both trimmed ends get an icon.
			int route_icon_num = icon_num + 1;
			for(int i = 0; i <  route_icon_num; i++){
				// idx copies i so that each async callback sees its own index.
				int idx = i;

				//アイコン生成.
				UIMgr.create2DAsync("Stage_Light", parent.transform,
									(obj) => {
										// A null load returns without being counted, so the count
										// never reaches route_icon_num and neither the array nor
										// the callback is set.
										if(obj == null){
											return;
										}

										//インデックス名設定.
										obj.name = idx.ToString();

										//パスアイコンの位置.
										UnityEngine.Vector3 pos = ((per_vec * idx) + from_pos) - this.m_from.localPosition;
										obj.transform.localPosition = pos;

										//リストに追加.
										RouteItem route_item = obj.GetComponent<RouteItem>();
										// List order follows load completion; the object's name
										// keeps its position index.
										route_icon_list.Add(route_item);

										//全てのアイコンの作成が終わっていたらコールバック.
										if(route_icon_list.Count == route_icon_num){
											this.m_route_icons = route_icon_list.ToArray();

											//コールバック.
											if(create_callback != null){
												create_callback();
											}
										}
									}, this);
			}
		}

		/// <summary>
		/// ルートアイコンの表示設定.
		/// </summary>
		public void setEnableIcons(bool enable){
			foreach(RouteItem icon in this.route_icons){
				icon.setEnable(enable);
			}
		}

		/// <summary>
		/// 解放.
		/// </summary>
		public void release(){

			this.from = null;
			this.to = null;

			if(this.route_icons != null){
				foreach(RouteItem route_item in this.route_icons){
					// Destroy is called on each RouteItem component before the array is dropped.
					UnityEngine.Object.Destroy(route_item);
				}
				this.route_icons = null;
			}
		}
	}

}
