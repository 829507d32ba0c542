// Stand-in for the 2D sprite toolkit (tk2d): UI items, toggle buttons, toggle groups and scrollable areas.
using System;
using UnityEngine;

public class tk2dUIItem : MonoBehaviour {
	public event Action OnDown;
	public event Action OnUp;
	public event Action OnClick;
	public event Action<tk2dUIItem> OnClickUIItem;
	public GameObject sendMessageTarget;
	public string SendMessageOnClickMethodName;

	// Host side: a full press and release on the item.
	public bool SimulateClick() {
		if (!enabled || !gameObject.activeInHierarchy)
			return false;
		if (OnDown != null)
			OnDown();
		if (OnUp != null)
			OnUp();
		if (OnClick != null)
			OnClick();
		if (OnClickUIItem != null)
			OnClickUIItem(this);
		if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnClickMethodName))
			sendMessageTarget.SendMessage(SendMessageOnClickMethodName);
		// Toggles flip only through this call. In tk2d, a toggle button flips by listening to its
		// own item's click.
		tk2dUIToggleButton toggle = GetComponent<tk2dUIToggleButton>();
		if (toggle != null)
			toggle.Clicked();
		return true;
	}
}

public class tk2dUIToggleButton : MonoBehaviour {
	public bool IsOn;
	public GameObject sendMessageTarget;
	public string SendMessageOnToggleMethodName;

	internal void Clicked() {
		foreach (tk2dUIToggleButtonGroup group in FindObjectsOfType<tk2dUIToggleButtonGroup>()) {
			int index = group.IndexOf(this);
			if (index >= 0) {
				group.Select(index);
				return;
			}
		}
		IsOn = !IsOn;
		if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnToggleMethodName))
			sendMessageTarget.SendMessage(SendMessageOnToggleMethodName);
	}
}

public class tk2dUIToggleButtonGroup : MonoBehaviour {
	public tk2dUIToggleButton[] toggleBtns = new tk2dUIToggleButton[0];
	public GameObject sendMessageTarget;
	public string SendMessageOnChangeMethodName;
	int selectedIndex = -1;

	public int SelectedIndex {
		get { return selectedIndex; }
		set {
			selectedIndex = value;
			for (int i = 0; i < toggleBtns.Length; i++)
				if (toggleBtns[i] != null)
					toggleBtns[i].IsOn = i == value;
		}
	}

	internal int IndexOf(tk2dUIToggleButton button) {
		if (toggleBtns == null)
			return -1;
		return Array.IndexOf(toggleBtns, button);
	}

	internal void Select(int index) {
		SelectedIndex = index;
		if (sendMessageTarget != null && !string.IsNullOrEmpty(SendMessageOnChangeMethodName))
			sendMessageTarget.SendMessage(SendMessageOnChangeMethodName);
	}
}

public class tk2dUIScrollableArea : MonoBehaviour {
	public GameObject contentContainer;
	float scrollValue;
	float contentLength;
	float visibleAreaLength;

	// 0 shows the top of the content, 1 the bottom: the content moves up by that share of what overflows.
	public float Value {
		get { return scrollValue; }
		set {
			scrollValue = Mathf.Clamp01(value);
			UpdateContent();
		}
	}

	public float ContentLength {
		get { return contentLength; }
		set {
			contentLength = value;
			UpdateContent();
		}
	}

	public float VisibleAreaLength {
		get { return visibleAreaLength; }
		set {
			visibleAreaLength = value;
			UpdateContent();
		}
	}

	// Extent in y of the active children of the content, from their local positions.
	public float MeasureContentLength() {
		if (contentContainer == null)
			return 0f;
		Transform container = contentContainer.transform;
		bool any = false;
		float min = 0f;
		float max = 0f;
		for (int i = 0; i < container.childCount; i++) {
			Transform child = container.GetChild(i);
			if (!child.gameObject.activeSelf)
				continue;
			float y = child.localPosition.y;
			if (!any || y < min)
				min = y;
			if (!any || y > max)
				max = y;
			any = true;
		}
		return max - min;
	}

	void UpdateContent() {
		if (contentContainer == null)
			return;
		Transform container = contentContainer.transform;
		Vector3 p = container.localPosition;
		container.localPosition = new Vector3(p.x, scrollValue * Mathf.Max(0f, contentLength - visibleAreaLength), p.z);
	}
}
