/*
 * Plays the route-release script once for each route in turn. The constructor creates a scriptor
 * that persists and loads its CSV. startDirection stores a callback and runs the script for the
 * route at m_exec_idx, first hiding that route's icons and passing them to the script as
 * route_iconN plus route_icon_num. endScript advances to the next route; after the last one it
 * resets the index to 0 and fires the callback once.
 */
using System.Collections.Generic;
using ui.common;

namespace stage {
	public class RouteDirector {

		private List<Route> m_route_list = null;

		//スクリプト.
		private Scriptor m_scriptor = null;
		private int m_exec_idx = 0;
		private System.Action m_direction_end_callback = null;

		public RouteDirector(List<Route> route_list){
			this.m_route_list = route_list;

			//スクリプトをセットアップ.
			this.m_scriptor = TSingleton<ScriptorMgr>.Instance.createScriptor<Scriptor>("route_direction");
			// Kept alive after each run so the same scriptor replays for every route until release
			// removes it.
			this.m_scriptor.autoDestroy(false);
			this.m_scriptor.loadCSV("script/stage_quest/route_release");
		}

		public void release(){
			if(this.m_scriptor != null){
				this.m_scriptor.release();
				TSingleton<ScriptorMgr>.Instance.removeScriptor(this.m_scriptor);
				this.m_scriptor = null;
			}

			this.m_direction_end_callback = null;
		}

		public void startDirection(System.Action callback = null){
			this.m_direction_end_callback = callback;
			this.runScript();
		}

		private void runScript(){
			// Hides this route's icons before its script starts; route_icons must already be
			// created.
			foreach(RouteItem icon in this.m_route_list[m_exec_idx].route_icons){
				icon.setEnable(false);
			}

			this.setupScript();
			this.m_scriptor.start(false, this.endScript);
		}

		private void setupScript(){
			if(this.m_scriptor == null){
				return;
			}

			// Clears the values set for the previous route before setting this route's.
			this.m_scriptor.clearValueList();

			Route route = this.m_route_list[this.m_exec_idx];
			for(int i = 0; i < route.route_icons.Length; i++){
				this.m_scriptor.setValue(string.Format("route_icon{0}", i.ToString()), new ScriptorVariableGameObject(route.route_icons[i].gameObject, false));
			}
			this.m_scriptor.setValue("route_icon_num", new ScriptorVariableInt(route.route_icons.Length));
		}

		private void endScript(ScriptorBase script){
			//次の経路.
			this.m_exec_idx++;
			// For example, with 3 routes, finishing the third raises the index to 3, resets it to
			// 0 and fires the end callback.
			if(this.m_exec_idx >= this.m_route_list.Count){
				this.m_exec_idx = 0;

				//終了コールバック.
				if(this.m_direction_end_callback != null){
					this.m_direction_end_callback();
				}
				// Cleared after the call so that a later completion cannot fire it again.
				this.m_direction_end_callback = null;
				return;
			}

			this.runScript();
		}
	}
}
