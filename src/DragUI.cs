/*
 * Turns an inventory item icon into something you can click, use and drag. A left click shows the
 * item's description in the parent InventoryUI. A right click on food or a potion restores the
 * player's stats and destroys the icon. A drag lifts the icon onto the root canvas, makes it
 * follow the mouse, then snaps it into parentAfterDrag. The isEquipped flag pairs the stat
 * bonuses: they are removed when a drag begins and added when the icon lands in a non-Universal
 * slot, so a bonus is never counted twice.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(CanvasGroup))]
public class DragUI : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, IInitializePotentialDragHandler
{
    [HideInInspector] public Transform parentAfterDrag;
    public ItemData itemData;

    private Canvas canvas;
    private CanvasGroup canvasGroup;
    private InventoryUI inventoryUI;
    private Hoti1 player;
    private bool isEquipped = false;

    void Awake()
    {
        canvas = GetComponentInParent<Canvas>();
        canvasGroup = GetComponent<CanvasGroup>();
        inventoryUI = GetComponentInParent<InventoryUI>();
        // This is looked up once; if no Hoti1 exists at that moment, using items and applying stat
        // bonuses do nothing.
        player = Object.FindAnyObjectByType<Hoti1>();
    }

    public void OnInitializePotentialDrag(PointerEventData eventData)
    {
        // With no threshold, a drag begins on the first pointer movement.
        eventData.useDragThreshold = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            if (inventoryUI != null) inventoryUI.UpdateDescription(itemData);
        }
        else if (eventData.button == PointerEventData.InputButton.Right)
        {
            if (itemData.itemCategory == ItemCategory.Food || itemData.itemCategory == ItemCategory.Potion)
            {
                if (player != null)
                {
                    player.RestoreStats(itemData.restoreHP, itemData.restoreMana, itemData.restoreStamina);
                    Debug.Log($"<color=lime>[DragUI]</color> Вы использовали {itemData.itemName}!");

                    if (inventoryUI != null) inventoryUI.ClearDescriptionPublic();

                    // The icon is destroyed only after the stats are restored, so with no player
                    // the item is kept.
                    Destroy(gameObject);
                }
            }
            else
            {
                Debug.Log($"<color=yellow>[DragUI]</color> Этот предмет нельзя съесть или выпить.");
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left) return;

        // The public field may be reassigned before the drag ends; OnEndDrag returns the icon to
        // whatever it then holds.
        parentAfterDrag = transform.parent;

        if (isEquipped && player != null)
        {
            // The bonuses are removed as soon as the item is lifted, so they come back only if it
            // lands in an equipment slot again.
            player.RemoveMaxStats(itemData.bonusMaxHP, itemData.bonusMaxMana, itemData.bonusMaxStamina);
            isEquipped = false;
        }

        // Re-parenting to the canvas and moving to the last sibling draws the icon above all other
        // UI while it is dragged.
        if (canvas != null) transform.SetParent(canvas.transform);
        transform.SetAsLastSibling();

        // With raycasts off, pointer events pass through the dragged icon to whatever lies under
        // the cursor.
        canvasGroup.blocksRaycasts = false;
        canvasGroup.alpha = 0.6f;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left) return;
        transform.position = Input.mousePosition;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left) return;

        transform.SetParent(parentAfterDrag);
        transform.localPosition = Vector3.zero;
        canvasGroup.blocksRaycasts = true;
        canvasGroup.alpha = 1.0f;

        // Any category other than Universal counts as equipping, so moving between Universal slots
        // never changes stats.
        InventorySlot currentSlot = transform.parent.GetComponent<InventorySlot>();
        if (currentSlot != null && currentSlot.allowedSlotType != ItemCategory.Universal && !isEquipped)
        {
            if (player != null)
            {
                player.AddMaxStats(itemData.bonusMaxHP, itemData.bonusMaxMana, itemData.bonusMaxStamina);
                isEquipped = true;
            }
        }
    }
}
