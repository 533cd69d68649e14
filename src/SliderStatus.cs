using UnityEngine;

/// <summary>
/// Tile value matched against the shuffle at start, then the tile's 1-based slot.
/// </summary>
public class SliderStatus : MonoBehaviour {

	//SLIDER PUZZLE
	public int sliderIndex;

}
