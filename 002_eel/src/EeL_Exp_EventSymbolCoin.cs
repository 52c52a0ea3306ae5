/*
 * Defines an rymFXBinary subclass whose only added behavior is returning a fixed name.
 */
using UnityEngine;
using UnityEngine.UI;
using rhyme;

namespace eel
{
	public class EeL_Exp_EventSymbolCoin :  rymFXBinary
	{
		public EeL_Exp_EventSymbolCoin () {}
		public override string GetName () {
			return "EeL_Exp_EventSymbolCrystal00";
		}
	}
}
