/*
 * An empty MonoBehaviour with no members of its own.
 */
using UnityEngine;

namespace battle
{
	public class BattleMgrWork : MonoBehaviour {
	}
}
