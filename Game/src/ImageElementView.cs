using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Represents a Image element UI component.
/// </summary>
public class ImageElementView : MonoBehaviour
{
	[SerializeField] private Image icon;

	// methods
	/// <summary>
	/// Sets up a sprite directly.
	/// Useful for icon swapping without a full form rebuild.
	/// </summary>
	/// <param name="sprite">The new sprite to display.</param>
	public void SetImage(Sprite sprite)
	{
		icon.sprite = sprite;
		RectTransform iconRect = icon.rectTransform;
		// Centre the anchors and pivot first. With stretched anchors, the size set below would be
		// added to the parent's size, and an off-centre pivot would shift the picture as it
		// resizes.
		iconRect.anchorMin = new Vector2(0.5f, 0.5f);
		iconRect.anchorMax = new Vector2(0.5f, 0.5f);
		iconRect.pivot = new Vector2(0.5f, 0.5f);
		// Resizes to the new sprite's own pixel size.
		icon.SetNativeSize();
	}
	
	/// <summary>
	/// Sets up the color of the sprite.
	/// Useful for color swapping without a full form rebuild.
	/// </summary>
	/// <param name="color">The new color to display.</param>
	public void SetColor(Color color)
	{
		icon.color = color;
	}
	
	/// <summary>
	/// Sets up if the object is displayed or hidden.
	/// Useful for icon swapping without a full form rebuild.
	/// </summary>
	/// <param name="active">The new active status of the object.</param>
	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}
}
