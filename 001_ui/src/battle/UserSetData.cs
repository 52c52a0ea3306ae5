/*
 * Pairs one UserData with an int seed stored alongside it.
 */
using UnityEngine;
using SERIALIZABLE = System.SerializableAttribute;
using RequireComponent = UnityEngine.RequireComponent;

namespace battle {
/*
 * UserSetData
 *	API::UserData
 */
public struct UserSetData
{
	public		UserData	user;
	public		int	seed;
};
}
