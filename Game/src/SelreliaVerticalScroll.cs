/*
 * Decides per drag whether the pointer moves horizontally or vertically. Once it moves more than
 * moveTresshold on an axis, a horizontal move unlocks the child RectTransformSnap scrolls and a
 * vertical move drags content itself, clamped to its overflow height. Releasing the pointer clears
 * both states and locks the children again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SelreliaVerticalScroll : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public RectTransform content;
	public float moveTresshold;
	public RectTransformSnap[] childScrolls;

	private RectTransform myRect;
	private Vector3 startPress = Vector2.zero;

	private Vector3 startScrollposition = Vector2.zero;

	private bool isPointerPressed;

	private bool isMovingVertical;

	private bool isMovingHorizontal;

	private Vector3 vAuxScroll;
	private Vector3 vAuxMove;

	private float maxVerticalDistance;

	void Start()
	{
		this.myRect = GetComponent<RectTransform>();

		// Overflow is measured once at Start; e.g. content 1500 tall in a 1000-tall view can move
		// 500, and shorter content cannot move.
		this.maxVerticalDistance = Mathf.Max(0, content.rect.height - myRect.rect.height);
	}
	
	void Update()
	{
		// Both axes are tested in the same frame, so a diagonal move past the threshold can set
		// both states.
		if(this.isPointerPressed && !this.isMovingHorizontal && !this.isMovingVertical)
		{
			this.vAuxScroll = Input.mousePosition - this.startPress;
			if(Mathf.Abs(this.vAuxScroll.x) > this.moveTresshold)
			{
				this.isMovingHorizontal = true;

				foreach(RectTransformSnap rScroll in this.childScrolls)
				{
					rScroll.externalCanMove = true;
				}
			}

			if(Mathf.Abs(this.vAuxScroll.y) > this.moveTresshold)
			{
				this.isMovingVertical = true;

				this.startScrollposition = content.anchoredPosition;
			}
		}

		if(this.isMovingVertical)
		{
			this.vAuxMove = content.anchoredPosition;
			// The content's height follows the pointer's vertical offset from the press, added to
			// the content position taken when vertical movement began.
			this.vAuxMove.y = this.startScrollposition.y + (Input.mousePosition.y - this.startPress.y);

			this.vAuxMove.y = Mathf.Clamp(this.vAuxMove.y, 0, this.maxVerticalDistance);

			content.anchoredPosition = this.vAuxMove;
		}
	}
    
    public void OnPointerUp(PointerEventData pData)
    {
		this.isPointerPressed = false;
		this.isMovingVertical = false;
		this.isMovingHorizontal = false;

		//Unlock childs
		foreach(RectTransformSnap rScroll in this.childScrolls)
		{
			rScroll.externalCanMove = false;
		}
    }

    public void OnPointerDown(PointerEventData pData)
    {
		this.startPress = Input.mousePosition;
		this.isPointerPressed = true;
    }
}
