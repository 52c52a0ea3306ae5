/*
 * Builds and holds a graph of stage icons from a StageQuestInfo. buildGraph makes one Node per
 * stage object, then links each node to the nodes listed in its require_stageid as previous and
 * next neighbours. Once each node's obj is set, createRouteObject adds a Route for every next link
 * and reports completion through a callback. getRoute, getDirectionRouteList and getGraphDepth
 * read those links and routes, and release tears the graph down, destroying icon objects and
 * routes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace stage {
  public static class StageIconGraphBuilder {
    /**
     * StageQuestInfoの情報からグラフを構築
     */
    public static StageIconGraph buildGraph(proto.StageQuestInfo info) {
      if (info == null) {
        return null;
      }

      var graph = new StageIconGraph();

      // ステージの情報を全取得
      foreach (var stage_info in info.stage_object) {
        var tmp = new StageIconGraph.Node ();
        tmp.info = stage_info;

        graph.addNode (tmp);
      }

      // ノード同士の関係を構築
      foreach (var node in graph.node_list) {
        if (node.info.require_stageid != null) {
          foreach (var prev_stageid in node.info.require_stageid) {
            // Linear search for each requirement; if several stages share a stageid, the first one
            // in node_list wins.
            var prev_node = graph.node_list.FirstOrDefault (a => a.info.stageid == prev_stageid);

            // わからないステージIDだったので無視する……
            if (prev_node == null) {
              continue;
            }

            // Links are added in both directions, so a node's next_list follows the node_list
            // order of its dependents.
            prev_node.next_list.Add (node);
            node.prev_list.Add (prev_node);
          }
        }
      }

      return graph;
    }
  }

  /**
   * ステージアイコンのグラフ構造
   */
	public class StageIconGraph {
		public class Node {
			public proto.StageQuestObject    info;
			public GameObject       obj;
			public List<Node>       prev_list = new List<Node>();
			public List<Node>       next_list = new List<Node>();
			public List<Route>       route_list = new List<Route>();

			/**
			 * クリアしているかどうか
			 */
			public bool isClear() {
				if( info == null ) {
					return( false );
				}

				// raid_bossのための条件追加
				if( info.is_clear_done != 0 || info.raid_boss[0].hp_rate <= 0 ) {
					return( true );
				}

				return( false );
			}

			/**
			 * 挑戦可能かどうか(ステージアイコンにカーソルが点滅するかどうか)
			 */
			public bool isChallengePossible() {
				if( info == null ) {
					return( false );
				}

				// Any non-zero is_release_now means the stage can be challenged.
				return( !( info.is_release_now == 0 ) );
			}

			/**
			 * 破棄
			 */
			public void release() {
				info = null;
				if( obj != null ) {
					UnityEngine.Object.Destroy( obj );
					obj = null;
				}
				foreach( var route in route_list ) {
					route.release();
				}
				prev_list.Clear();
				next_list.Clear();
				route_list.Clear();
			}
		}


		private List<Node> m_node_list = new List<Node>();

		/**
		 * ステージのリスト
		 */
		public List<Node> node_list {
			get {
				return m_node_list;
			}
		}

		/**
		 * 破棄
		 */
		public void release() {
			foreach( var node in node_list ) {
				node.release();
			}
			node_list.Clear();
		}

		/**
		 * 関連付けされているルートのオブジェクトを生成
		 */
		public void createRouteObject( Action action ) {
			Action create_callback = action;
			// create_num counts the routes registered and create_count counts the completion
			// callbacks; the action fires when the two meet.
			int create_count = 0;
			int create_num = 0;

			// 次ステージと繋がるルートのオブジェクトを生成
			foreach( var node in node_list ) {
				foreach( var next_node in node.next_list ) {
					// Every linked node needs obj set. Routes are appended in next_list order,
					// which getRoute relies on.
					node.route_list.Add( new Route( node.obj.transform, next_node.obj.transform ) );
				}
				foreach( var route in node.route_list ) {
					// アイコンの生成完了したらそのたびに生成完了か調べる
					route.createRouteIcons(() => {
											create_count++;

											if( create_count == create_num ) {
												if( create_callback != null ) {
												create_callback();
												}
											}
					});
					create_num++;
				}
			}

			// アイコンがない場合は通らないのでもう一度調べる
			if( create_count == create_num ) {
				if( create_callback != null ) {
				create_callback();
				}
			}
		}

		/**
		 * ２つのステージ間のルートを取得
		 */
		public Route getRoute( int start_id, int end_id ) {
			// まずスタートステージIDのオブジェクトを探す
			var start = node_list.FirstOrDefault (a => a.info.stageid == start_id);

			if ( start == null ) {
				return( null );
			} // スタートステージがない


			// 目的地のステージを探す
			var find_index = start.next_list.FindIndex (a => a.info.stageid == end_id);

			// The index found in next_list is used directly in route_list, which createRouteObject
			// fills in the same order.
			if( find_index == -1 ) {
				return( null );
			} // 目的地が見つからない

			// 目的地のステージに繋がる内の
			return( start.route_list[ find_index ] );
		}

		/**
		 * クリアステージのIDのリストを元に方向付きのステージ間でのルート一覧を返す
		 */
		public List<Route> getDirectionRouteList( int[] clear_stage_id_list ) {
			// クリアしたステージのものだけ取得し、ｙ、ｘの順番でならべる
			var node_list_value = node_list.Where (x => clear_stage_id_list.Contains (x.info.stageid))
																		.OrderBy (x => getGraphDepth (x))
																		.ThenBy (x => x.info.stageid);

			// クリアしたステージのルートを全部返す
			var ret = new List<Route> ();
			// Routes are grouped by stage, shallowest first, then by stageid; for example, stage 5
			// at depth 0 and stages 7 and 3 at depth 1 give the order 5, 3, 7.
			foreach (var node in node_list_value) {
				ret.AddRange (node.route_list);
			}
			return ret;
		}

		public int getGraphDepth( Node node ) {
			var now = node;
			var depth = 0;

			// エントリーを通るので0になるはずなため、0判定にしている
			while (now.prev_list.Count != 0) {
				// Only the first predecessor is followed at each hop, so depth counts hops to a
				// node with no predecessors; for example, C after B after A gives 2.
				now = now.prev_list [0];
				depth++;
			}

			return depth;
		}

		/**
		 * ノードを登録
		 */
		public void addNode( Node node ) {
			node_list.Add( node );
		}

		/**
		 * 指定IDのノードを取得
		 */
		public Node getNode( int stage_id ) {
			// Returns null when no node has that stageid.
			return node_list.FirstOrDefault (a => a.info.stageid == stage_id);
		}
	}
}
