/*
 * Removes children added at runtime, on request or when the object is disabled. It spares the
 * children that were present when Awake ran.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Explore{
	public class Explore_DeleteAddChild : INSMonoBehaviour {

		private List<GameObject>     avoidDeleteList  = new List<GameObject>();
		public void DeleteAddChild(){

			foreach (Transform child in transform) {
				if(!avoidDeleteList.Contains(child.gameObject)){
					Destroy( child.gameObject );
				}
			}
		}

		void Awake(){
			foreach (Transform child in transform) {
				avoidDeleteList.Add(child.gameObject);
			}
		}

		void OnDisable(){
			DeleteAddChild();
		}
	}
}
