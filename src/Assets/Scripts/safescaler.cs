using UnityEngine;

public class safescaler : MonoBehaviour {
	public RectTransform panel;                         // Set from unity Inspector
	Rect lastSafeArea = new Rect(0, 0, 0, 0);

	Rect GetSafeArea() {
		return Screen.safeArea;
	}

	// Use this for initialization
	void Start() {

	}

	void ApplySafeArea(Rect area) {
		Vector2 anchorMin = area.position;                          // internally vector2 is float
		Vector2 anchorMax = area.position + area.size;				// x and y
		anchorMin.x /= Screen.width;
		anchorMin.y /= Screen.height;

		anchorMax.x /= Screen.width;
		anchorMax.y /= Screen.height;

		panel.anchorMin = anchorMin;                                // when screen resolution/properties
		panel.anchorMax = anchorMax;                                // change the rect is adjusted

		lastSafeArea = area;
	}

	// Update is called once per frame
	void Update() {
		Rect safeArea = GetSafeArea();

		if (safeArea != lastSafeArea)
			ApplySafeArea(safeArea);

	}
}
