/*
 * Scene behaviour whose constructor only chains to the base constructor.
 */
using UnityEngine;
using proto;

public class DebugLogin : SceneBaseBehaviour {
    public DebugLogin()
        : base() {

	}
}
