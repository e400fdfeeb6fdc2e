using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Inventory cell: takes a dropped item when it is empty and either Universal or of the item's category.
/// </summary>
public class InventorySlot : MonoBehaviour, IDropHandler
{
    [Header("Тип слота")]
    public ItemCategory allowedSlotType = ItemCategory.Universal;

    public void OnDrop(PointerEventData eventData)
    {
        DragUI draggedItem = eventData.pointerDrag.GetComponent<DragUI>();
        if (draggedItem == null) return;

        if (transform.childCount == 0 && (allowedSlotType == ItemCategory.Universal || allowedSlotType == draggedItem.itemData.itemCategory))
        {
            // OnEndDrag ставит предмет в parentAfterDrag
            draggedItem.parentAfterDrag = transform;
        }
        else
        {
            // parentAfterDrag не меняется: предмет возвращается туда, откуда его взяли
            Debug.Log($"<color=yellow>[InventorySlot]</color> Этот слот не подходит для {draggedItem.itemData.itemName}.");
        }
    }
}
