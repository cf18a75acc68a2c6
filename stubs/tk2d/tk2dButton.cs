// Stand-in for 2D Toolkit (tk2d): buttons, UI items and the scrollable area; Press() and Click() are the host's touch.
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
	public delegate void ButtonHandlerDelegate(tk2dButton source);
	public event ButtonHandlerDelegate ButtonPressedEvent;
	public string buttonDownSprite;

	public void Press()
	{
		if (enabled && gameObject.activeInHierarchy && ButtonPressedEvent != null) ButtonPressedEvent(this);
	}
}

public class tk2dUIItem : MonoBehaviour
{
	public event System.Action<tk2dUIItem> OnClickUIItem;

	public void Click()
	{
		if (OnClickUIItem != null) OnClickUIItem(this);
	}
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public GameObject contentContainer;
	public float ContentLength, VisibleAreaLength;
}
