using UnityEngine;
using proto;
using MaterialData;
using data;

/// <summary>
/// Debug scene with no behaviour beyond the base class.
/// </summary>
public class DebugLogin : SceneBaseBehaviour {
    public DebugLogin()
        : base() {

	}
}
