using UnityEngine;

/// <summary>
/// 成長フュージョンのベーススロットのコードビハインド
/// </summary>
public class ExpFusionBaseSlot : ui.card.CardSlot
{
}
