/*
 * Holds profile values in one plain struct: a sex, five int measurements, a hand value and eight
 * tag ids numbered 0 to 7.
 */
using UnityEngine;
using SERIALIZABLE = System.SerializableAttribute;
using RequireComponent = UnityEngine.RequireComponent;

namespace battle {
/*
 * SEX
 * HAND
 * ProfileData
 */
public struct ProfileData
{
	public		SEX	sex;
	public		int	bust;
	public		int	waist;
	public		int	hip;
	public		int	height;
	public		int	weight;
	public		HAND	hand;
	public		int	tagid0;
	public		int	tagid1;
	public		int	tagid2;
	public		int	tagid3;
	public		int	tagid4;
	public		int	tagid5;
	public		int	tagid6;
	public		int	tagid7;
};
}
