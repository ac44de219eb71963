using UnityEngine;
using System.Collections.Generic; //Needed for lists (element list and position list)
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class RectTransformSnap : MonoBehaviour {
    //NOTE/p Extrainfo: This script was test in a canvas that had the Scale With Screen Size -> Match property set to Width.
    //This means these position values are relative to the width of the canvas, not the screen, since the screen has
    //no inherent width and height

    #region Inspector Variables
    //The following variables can be set through the inspector in the scrollRect object in your UI.

    [Tooltip("the container the screens or pages belong to")]
    public RectTransform ScreensContainer;

    public List<RectTransform> lElements;
    public List<float> _positions;
    private int Screens = 1;        //How many screens or pages are there within the content (steps)?

    [Tooltip("which screen or page to start on (starting at 1 for you designers)")]
    public int StartingScreen = 1;

    public bool OneByOne = true;
    public float OneByOne_TresholdOffset = 40f;
    public Button arowButtonLeft;
    public Button arowButtonRight;
    #endregion

    //Rectransform of the mask from the snap scroll rect
    private RectTransform myRect;

    #region private variables

    Vector3 vAux = Vector3.zero;

    float _lerp_target = 0f;
    bool _lerp = false;
    int lastTargetIndex;
    bool firstSeconds = true;
    float firstDragPosition;
    float firstDragMouse;
    bool IsPointerDown;
    bool IsDragging;
    Vector2 auxV;

    #endregion


    [Header("Solo para striker")]
    public SelreliaVerticalScroll selreliaParent;

    public bool externalCanMove;
    public Text numMensajes;
    #region MonoBehaviour Functions

    private void Start()
    {
        myRect = GetComponent<RectTransform>();
    }

    #endregion

    #region Public Functions

    //Function for switching the scene to display
    public void Init()
    {
        _lerp      = false;
        _positions = new List<float>();

        Screens = 0;
        foreach (Transform screen in ScreensContainer)
        {
            if (screen.gameObject.activeInHierarchy == false)
                continue;

            Screens++;
        }

        int index = 0;
        float firstPoint = 0f;

        if (ScreensContainer.childCount > 0)
        {
            // Child 0 is read even when inactive, so every offset stays relative to it whether or
            // not it is shown.
            firstPoint = ScreensContainer.GetChild(0).localPosition.x;
        }

        foreach (Transform screen in ScreensContainer)
        {

            if (screen.gameObject.activeInHierarchy == false)
                continue;


            // Snap targets are negated child offsets from the first child, so a container x of
            // _positions[i] brings child i to where child 0 started. Example: children at 0, 800
            // and 1600 give 0, -800 and -1600.
            _positions.Add(-(screen.localPosition.x - firstPoint));

            index++;
        }
        UpdateContent();

        Invoke("EndFirstSeconds", 1.5f);
    }

    private void EndFirstSeconds()
    {
        firstSeconds = false;
    }

    //This function is for changing the # of screens you have
    public void UpdateContent()
    {
        lElements = new List<RectTransform>();
        foreach (Transform child in ScreensContainer)
        {
            if (child.gameObject.activeInHierarchy == false)
                continue;
            RectTransform rect = child.GetComponent<RectTransform>();
            if (rect != null)
            {
                lElements.Add(rect);
            }
        }

        if (_positions.Count > 0)
        {
            auxV = ScreensContainer.localPosition;
            // StartingScreen is 1-based and is not clamped; 0 or a value above the active page
            // count throws here.
            auxV.x = _positions[StartingScreen - 1];
            ScreensContainer.localPosition = auxV;
            lastTargetIndex = StartingScreen - 1;
        }
        UpdateButtonDisplay();
    }

    #endregion

    // Update is called once per frame
    void Update()
    {

        if (_lerp)
        {
            vAux = ScreensContainer.localPosition;
            // This lerp is frame-rate dependent. It covers about 10*deltaTime of the remaining gap
            // each frame and stops within 0.001 units.
            vAux.x = Mathf.Lerp(ScreensContainer.localPosition.x, _lerp_target, 10 * Time.deltaTime);
            ScreensContainer.localPosition = vAux;

            if (Mathf.Abs(ScreensContainer.localPosition.x - _lerp_target) < (0.001f))
                _lerp = false;
        }

        if (IsPointerDown)
        {
            MyDrag();
        }
    }

    #region UI Calls


    

    public void OnPointerUp(PointerEventData pData)
    {
        if (lElements.Count > 0 && _positions.Count > 0)
        {
            // The current page is read before FindClosestFrom and the arrow calls run, because
            // both can move lastTargetIndex.
            float currentPosition = _positions[lastTargetIndex];
            _lerp_target = FindClosestFrom(ScreensContainer.localPosition.x);

            if (OneByOne == true)
            {
                //Estamos pasando el treshold para cambiar de pelicula
                float dragOffset = ScreensContainer.localPosition.x - firstDragPosition;

                // With OneByOne, FindClosestFrom leaves lastTargetIndex alone. A drag changes the
                // page only through the arrow methods, and only by one step, whatever the drag
                // distance.
                if (Mathf.Abs(dragOffset) > OneByOne_TresholdOffset)
                {
                    if (dragOffset < 0)
                    {
                        ButtonArrowNext();
                    }
                    else
                    {
                        ButtonArrowPrevious();
                    }
                }
            }
            else
            {
                UpdateButtonDisplay();
            }

            // If the release lands within 2 units of the current page, it is treated as a tap.
            // OnPointerDown is called again with IsPointerDown cleared, so it snaps to the tapped
            // page, which becomes the current page.
            if (Mathf.Abs(ScreensContainer.localPosition.x - currentPosition) < 2f)
            {
                IsPointerDown = false;
                OnPointerDown(pData);
                lastTargetIndex = _positions.IndexOf(_lerp_target);
                UpdateButtonDisplay();

            }
            else
            {
                _lerp = true;
            }
        }

        IsDragging = false;
        IsPointerDown = false;// Make sure to stop the dragging nonsense

        if(selreliaParent != null)
        {
            selreliaParent.OnPointerUp(pData);
        }
    }

    public void MyDrag()
    {
        _lerp = false; // Kill lerp

       



        // externalCanMove must be true for dragging to work. It defaults to false.
        if (IsPointerDown && externalCanMove)
        {
            // A press only becomes a drag after the pointer moves more than half the threshold, so
            // a small jitter on a tap does not shift the pages. Once IsDragging is set it stays
            // set until pointer up.
            if(IsDragging || Mathf.Abs(firstDragMouse - Input.mousePosition.x) > OneByOne_TresholdOffset/2)
            {
                if (RectTransformUtility.RectangleContainsScreenPoint(myRect, Input.mousePosition)) // A simple check to make sure you are clicking inside the snapscroll rect mask!
                {
                    auxV = ScreensContainer.localPosition;
                    // The container follows the pointer 1:1 in screen pixels from where the press
                    // started, so this matches canvas units only when the canvas scale is 1.
                    auxV.x =  firstDragPosition + Input.mousePosition.x - firstDragMouse;
                    ScreensContainer.localPosition = auxV;
                }
                IsDragging = true;
            }
           
        }
    }

    public void OnPointerDown(PointerEventData pData)
    {

        if (_positions.Count > 0 && IsPointerDown == false)
        {
            float clickPoint = pData.position.x;

            //(Screen.width/2) clickPoint corresponde al centro de la pantalla

            //Este es el punto de click relativo al panel completo
            clickPoint = clickPoint - Screen.width / 2;

            //Este es el punto que corresponde hacer snap
            clickPoint = _positions[lastTargetIndex] - clickPoint;
            float closest = FindClosestFrom(clickPoint);

            _lerp = true;
            _lerp_target = closest;
            firstDragPosition = ScreensContainer.localPosition.x;


            IsPointerDown = true;
            firstDragMouse = Input.mousePosition.x;
        }

        if (selreliaParent != null)
        {
            selreliaParent.OnPointerDown(pData);
        }

        
    }

    //This functions will find the closest position to where the scrolling stopped and will move to this one.
    private float FindClosestFrom(float start)
    {
        //The float that will be the closest snap position and will then be returned 
        float closest = 0;
        float distance = Mathf.Infinity;
        int lastTargetIndexAux = 0;
        int j = 0;
        foreach (float i in _positions)
        {

            // Positions whose index has no matching element in lElements are skipped, so the
            // returned index is always valid for both lists.
            if (Mathf.Abs(start - i) < distance && j < lElements.Count)
            {
                distance = Mathf.Abs(start - i);

                closest = i;
                lastTargetIndexAux = j;
            }
            j++;
        }
        // When OneByOne is on, the index is left unchanged so that one drag cannot skip pages.
        if(!OneByOne)     
        lastTargetIndex = lastTargetIndexAux;

        return closest;
    }
    //This is a button to switch to the previous page/screen in your content
    public void ButtonArrowPrevious()
    {
        if (lastTargetIndex > 0)
        {
            lastTargetIndex = lastTargetIndex - 1;
        }

        if (lastTargetIndex >= lElements.Count)
            return;

        _lerp = true;
        _lerp_target = _positions[lastTargetIndex];
        // The drag origin is reset to the target, so the next threshold test is measured from the
        // new page.
        firstDragPosition = _lerp_target;
        UpdateButtonDisplay();
    }

    //This is a button to switch to the next page/screen in your content
    public void ButtonArrowNext()
    {
        if (lastTargetIndex < (lElements.Count - 1))
        {
            lastTargetIndex = lastTargetIndex + 1;
        }

        if (lastTargetIndex >= lElements.Count)
            return;

        _lerp = true;
        _lerp_target = _positions[lastTargetIndex];
        firstDragPosition = _lerp_target;
        UpdateButtonDisplay();
    }
    #endregion

    public void UpdateButtonDisplay()
    {


        if (arowButtonLeft!= null)
        {
            if (lastTargetIndex <= 0)
            {
                arowButtonLeft.interactable = false;
            }
            else
            {
                arowButtonLeft.interactable = true;
            }
        }

        if (arowButtonRight != null)
        {
            // An empty position list disables the right arrow even though lastTargetIndex may be
            // 0.
            if (lastTargetIndex >= _positions.Count - 1 || _positions.Count == 0)
            {
                arowButtonRight.interactable = false;
            }
            else
            {
                arowButtonRight.interactable = true;
            }
        }

        if (numMensajes != null)
        {
            // The clamp keeps the counter from showing more pages than exist, for example 5/4.
            numMensajes.text = Mathf.Min(_positions.Count, lastTargetIndex + 1) + "/" + _positions.Count; //Avoid the case when it sends out a message and the position becomes bigger than the _positions.count
        }
    }


}
