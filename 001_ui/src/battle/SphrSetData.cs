/*
 * Groups three SphrData values as fixed fields slot1 to slot3, numbered from 1.
 */
using UnityEngine;
using SERIALIZABLE = System.SerializableAttribute;
using RequireComponent = UnityEngine.RequireComponent;

namespace battle {
/*
 * SphrSetData
 *	API::SphrData
 *	API::SphrData
 *	API::SphrData
 */
public struct SphrSetData
{
	public		SphrData	slot1;
	public		SphrData	slot2;
	public		SphrData	slot3;
};
}
