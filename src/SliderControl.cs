using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Runs a sliding puzzle: tiles are shuffled into a solvable order at start, tapped into the blank,
/// and checked for the solved layout after each move.
/// </summary>
public class SliderControl : MonoBehaviour {

	//CONNECTED SLIDER PUZZLE
	public Transform spareBlock;
	Transform sliderBlock;
	public float minDist2Spare;
	float dist2Spare;
	public List <Transform> sliderPoints = new List<Transform>();
	public List <Transform> sliderBlocks = new List<Transform>();
	List <Transform> sliderBlocksDup = new List<Transform>();
	public bool sliderSolved;
	SliderStatus blockScript;
	SliderStatus spareScript;

	//LIST
	public List <int> arr = new List <int>();
	bool isSolved;

	void OnEnable () {
		IT_Gesture.onMultiTapE += OnMultiTap;
	}
	
	void OnDisable () {
		IT_Gesture.onMultiTapE -= OnMultiTap;
	}
	
	void Start() {
		// Copy taken before SolvePuz removes entries from sliderBlocks; the solved check relies on
		// this copy keeping the inspector order.
		sliderBlocksDup = new List<Transform>(sliderBlocks);
		ShuffleArray(arr);

		// Reshuffle until the inversion test passes, then lay the tiles out once.
		while (isSolved == false) {
			if (isSolvable(arr) == false) {
				ShuffleArray(arr);
			} else {
				isSolved = true;
				SolvePuz();
			}
		}
	} 

	void SolvePuz() {
		bool solvingSpareBlock = true;
		// Slot i gets the tile whose sliderIndex equals arr[i]; a slot no tile matches becomes the
		// blank.
		for (int i = 0; i < arr.Count; i++) {

			solvingSpareBlock = true;

			for (int b = 0; b < sliderBlocks.Count; b++) {

				spareScript = sliderBlocks[b].GetComponent<SliderStatus>();
				blockScript = sliderBlocks[b].GetComponent<SliderStatus>();

				if(blockScript.sliderIndex == arr[i]) {
					// Zero time places the tile instantly, with no visible slide at start.
					iTween.MoveTo(sliderBlocks[b].gameObject, iTween.Hash("position", sliderPoints[i].position, "time", 0f));
					solvingSpareBlock = false;
					// From here on sliderIndex is the tile's 1-based slot, not its identity.
					blockScript.sliderIndex = i+1;
					sliderBlocks.RemoveAt(b);
				}
			}
			if (solvingSpareBlock == true) {
				spareBlock = sliderPoints[i];
			}

		}
	}

	void ShuffleArray(List<int> arr) {
		// Fisher-Yates shuffle; Range with ints excludes the max, so i + 1 lets a value stay in
		// place.
		for (var i = arr.Count - 1; i > 0; i--) {
			var r = UnityEngine.Random.Range(0, i + 1);
			var tmp = arr[i];
			arr[i] = arr[r];
			arr[r] = tmp;
		}
	}

	/// <summary>
	/// The blank is the value equal to the list's count. For [2,1,3,4] the only inversion is (2,1),
	/// so the count is odd and this returns false. With an even width each row between the blank
	/// and its home (the last row) counts too: [4,1,2,3] has no inversion, yet is false.
	/// </summary>
	public bool isSolvable(List<int> puzzle) {
		int invCount = 0;
		int puzzleWidth = (int) Mathf.Sqrt(puzzle.Count);
		int emptyTileRow = 0;

		// Loop though each tile to get the count of the inversion.
		for (int i = 0; i < puzzle.Count; i++) {
			// Skip if the value is the blank.
			// That does not count as an inversion.
			if (puzzle[i] != puzzle.Count) {
				for (int j = i + 1; j < puzzle.Count; j++) {
					// For every pair of tiles: if the first tile is less than the 
					// second tile AND the second tile is not blank, 
					// then it is an inversion.
					if (puzzle[i] > puzzle[j] && puzzle[j] != puzzle.Count) {
						invCount++;
					}
				}
			} else {
				emptyTileRow = i / puzzleWidth;
			}
		} 
		if (puzzleWidth % 2 == 0) {
			invCount += puzzleWidth - 1 - emptyTileRow;
		}
		
			return invCount % 2 == 0;
	}
	void OnMultiTap(Tap tap) {

		// Taps on UI elements are ignored.
		if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
		{
			Ray ray = Camera.main.ScreenPointToRay (tap.pos);
			RaycastHit hitInfo;
			if (Physics.Raycast(ray, out hitInfo) && hitInfo.collider != null && hitInfo.collider.transform.tag == "Blocks/Slider") {
				sliderSolved = false;
				sliderBlock = hitInfo.collider.transform;
				dist2Spare = Vector3.Distance(sliderBlock.position, spareBlock.position);
				if (dist2Spare < minDist2Spare) {
					// The tile must be near the blank and share its column or row within 0.1, so
					// diagonal taps do nothing.
					if (Mathf.Abs(sliderBlock.position.x-spareBlock.position.x) < 0.1 || Mathf.Abs(sliderBlock.position.y - spareBlock.position.y) < 0.1) {
						iTween.MoveTo(sliderBlock.gameObject, iTween.Hash("position", spareBlock.position, "time", 0.5f, "oncompletetarget", this.gameObject, "oncomplete", "SliderMoveComplete"));
						blockScript = sliderBlock.GetComponent<SliderStatus>();
						spareScript = spareBlock.GetComponent<SliderStatus>();
						int b = blockScript.sliderIndex;
						blockScript.sliderIndex = spareScript.sliderIndex;
						// Indices are 1-based, so the slot the tile left is sliderPoints[b-1].
						spareBlock = sliderPoints[b-1];
					}
				}
			}
		}
	}
	
	void SliderMoveComplete() {
		bool puzzleSolved = true;
		for (int i=0; i < sliderBlocksDup.Count; i++) {
			// Tile i counts as home only within 0.1 of sliderPoints[i], so both lists must share
			// an order.
			if(Vector3.Distance (sliderBlocksDup[i].position, sliderPoints[i].position) > 0.1) {
				sliderSolved = false;
				puzzleSolved = false;
			}
		}

		if (puzzleSolved == true) {
			sliderSolved = true;
		}

	}


}
