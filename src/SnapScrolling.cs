/*
 * Drives a horizontal carousel whose items are the children of this RectTransform, with child i
 * given a slot at x = -145.5 + (-251 * i). InitSnapScrolling caches the children and must run
 * before FixedUpdate. Each physics step, FixedUpdate finds the slot nearest the panel's position
 * and scales every child by its distance. Unless Scrolling(true) has been reported, it also glides
 * the panel onto that slot and shows the matching room name. Two flags make the light and name
 * animations play once per switch between scrolling and resting.
 */
using UnityEngine;

using UnityEngine.UI;

using RTLTMPro;

/**
 * You can set the speed of snapping or you can change the offset of which positions
 * Well actually i think all of the variables are self-descriptive, just play with them and have fun.
 */
public class SnapScrolling : MonoBehaviour
{
    /// <summary>
    /// FixedUpdate and SetMenuToProperRoomPosition both use this slot formula, so child 2 sits at
    /// -145.5 + (-251 * 2) = -647.5.
    /// </summary>
    private readonly float _itemsXPositionStart = -145.5f;

    private readonly float _itemXPositionPlus = -251;

    private readonly int listYPosition;

    private int _nearestItem = 1;
    private Transform[] menuItems;

    [Range(0f, 20f)]
    public float SnapSpeed = 10f;

    [SerializeField]
    RTLTextMeshPro RoomNameText;

    [SerializeField]
    Image backgroundLight;

    [Range(0f, 500f)]
    public float ItemOffset;

    [Range(0f, 5f)]
    public float ScaleOffset;

    private bool isScrolling = false;
    private int itemCount = 0;

    private Vector2 _finalVector;

    private Vector2[] _itemsScale;

    private RectTransform _scrollPanelRect;
    /// <summary>
    /// showingLight and hidingLight latch once their animations start, so each pair of animations
    /// plays once per change of state rather than on every step.
    /// </summary>
    private bool showingLight = false;
    private bool hidingLight = false;

    public static int MainScrollListItemCount;

    /// <summary>
    /// When generating world, we assign this variable last sent index to user. this index assert the suitable room for user.
    /// </summary>
    [HideInInspector]
    public int SuggestedRoomToUserIndex;

    private void Start()
    {
        InitSnapScrolling();
    }

    public void InitSnapScrolling()
    {
        _scrollPanelRect = GetComponent<RectTransform>();

        itemCount = gameObject.transform.childCount;
        _itemsScale = new Vector2[itemCount];
        // Published statically so other code can read the item count without a reference to this
        // component.
        SnapScrolling.MainScrollListItemCount = itemCount;

        menuItems = new Transform[itemCount];
        for (int i = 0; i < itemCount; i++)
        {
            menuItems[i] = gameObject.transform.GetChild(i);
        }

        LocalizationSystem.instance.SetLocalizedFont(RoomNameText, null, false, false);
    }
    
    private void FixedUpdate()
    {
        float minDistance = float.MaxValue;
        for (int i = 0; i < itemCount; i++)
        {
            // The distance from the panel's x to child i's slot. The smallest distance wins, and
            // because the test is strict, a tie keeps the lower index.
            float itemDistance = Mathf.Abs(_scrollPanelRect.anchoredPosition.x - (_itemsXPositionStart + (_itemXPositionPlus * i)));
            if (itemDistance < minDistance)
            {
                _nearestItem = i;
                minDistance = itemDistance;
            }

            //trying to find the distance between the item and the screen center/scroll will be always 1f
            float itemScale = Mathf.Clamp(((1f / (itemDistance / ItemOffset)) * ScaleOffset), 0.9f, 1.1f);
            // itemScale grows as the distance shrinks and is clamped to 0.9..1.1, so an item
            // sitting on its slot gets an infinite ratio and ends at 1.1 when ScaleOffset is
            // positive. SmoothStep then moves each axis a fraction of the way toward that scale,
            // e.g. 10 * 0.02 = 0.2 per step.
            _itemsScale[i].x = Mathf.SmoothStep(menuItems[i].localScale.x, itemScale, SnapSpeed * Time.fixedDeltaTime);
            _itemsScale[i].y = Mathf.SmoothStep(menuItems[i].localScale.y, itemScale, SnapSpeed * Time.fixedDeltaTime);
            menuItems[i].localScale = _itemsScale[i];
        }

        if (isScrolling)
        {
            if (!hidingLight)
            {
                DebugPrint.print("hide light");
                hidingLight = true;
                backgroundLight.GetComponent<Animator>().Play("RoomsMenuLightCloseAnimation", -1, 0);
                RoomNameText.GetComponent<Animator>().Play("RoomNameGoingAnimation", -1, 0);
            }
            showingLight = false;
        }
        else
        {
            // Room names are indexed by the nearest child's index, so they are read in the same
            // order as the children.
            if(PrepareMainMenu._roomName != null && PrepareMainMenu._roomName[_nearestItem] != null)
            {
                RoomNameText.text = PrepareMainMenu._roomName[_nearestItem];
            }

            // Each step moves the panel 8 * fixedDeltaTime of the remaining gap toward the nearest
            // slot, e.g. 0.16 with a 0.02 s step, so it settles gradually. y is held at
            // listYPosition, which is never assigned and so stays 0.
            _finalVector.x = Mathf.Lerp(GetComponent<RectTransform>().anchoredPosition.x, (_itemsXPositionStart + (_itemXPositionPlus * _nearestItem)), 8f * Time.fixedDeltaTime);
            _finalVector.y = listYPosition;
            GetComponent<RectTransform>().anchoredPosition = _finalVector;

            if (!showingLight)
            {
                DebugPrint.print("show light");
                hidingLight = false;
                showingLight = true;
                backgroundLight.gameObject.SetActive(true);
                backgroundLight.GetComponent<Animator>().Play("RoomsMenuLightOpenAnimation", -1, 0);
                RoomNameText.GetComponent<Animator>().Play("RoomNameComingAnimation", -1, 0);
            }
        }
    }

    public void Scrolling(bool scrolling)
    {
        isScrolling = scrolling;
    }

    /// <summary>
    /// Jumps the panel straight to the slot for index, without easing, and records that index. An
    /// index past the last child is ignored.
    /// </summary>
    public void SetMenuToProperRoomPosition(int index)
    {
        if(index < menuItems.Length)
        {
            GetComponent<RectTransform>().anchoredPosition = new Vector2((_itemsXPositionStart + (_itemXPositionPlus * index)), 0);
            SuggestedRoomToUserIndex = index;
        }
    }
    
}
