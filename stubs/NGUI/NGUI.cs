// Stand-in for NGUI, the engine's UI library, which cannot be had here; members that the game
// calls. NGUI's own event system is not rebuilt: a host sends OnHover, OnDragOut and OnDragEnd, or
// calls a button's target method, as NGUI's buttons do.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public float alpha = 1f;
	public int width;
	public int height;

	public void SetDimensions(int w, int h) {
		width = w;
		height = h;
	}
}

public class UILabel : UIWidget {
	public string text;
}

public class UISprite : UIWidget {
}

public class UI2DSprite : UIWidget {
	public Sprite sprite2D;
}

public class UIGrid : MonoBehaviour {
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	/// <summary>
	/// Stacks the active children downward from the grid.
	/// </summary>
	public void Reposition() {
		List<Transform> children = GetChildList();
		for (int i = 0; i < children.Count; i++) {
			children[i].localPosition = new Vector3(0f, -i * cellHeight, 0f);
		}
	}

	public List<Transform> GetChildList() {
		return Enumerable.Range(0, transform.childCount).Select(transform.GetChild).Where(t => t.gameObject.activeSelf).ToList();
	}
}

public class UIKeyNavigation : MonoBehaviour {
	public GameObject onUp;
	public GameObject onDown;
}

public class UICamera : MonoBehaviour {
	public class MouseOrTouch {
		public GameObject pressed;
	}

	public static GameObject selectedObject;
	public static MouseOrTouch currentTouch = new MouseOrTouch();
}

public static class NGUITools {
	public static void SetActive(GameObject go, bool state) {
		if (go != null) {
			go.SetActive(state);
		}
	}

	public static bool GetActive(GameObject go) {
		return go != null && go.activeInHierarchy;
	}
}
