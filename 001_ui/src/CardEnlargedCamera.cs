using UnityEngine;

/// <summary>
/// The camera that shows a card's Live2D model enlarged; CardImageRenderer turns its object on in
/// place of the render camera while the enlarged view is open.
/// </summary>
public class CardEnlargedCamera : MonoBehaviour
{
}
