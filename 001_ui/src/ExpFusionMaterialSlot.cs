using UnityEngine;

/// <summary>
/// 成長フュージョンのマテリアルスロットのコードビハインド
/// </summary>
public class ExpFusionMaterialSlot : ui.card.CardSlot
{
}
