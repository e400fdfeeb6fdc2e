using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// The inventory panel: puts looted items into free bag slots, shows loot notifications and the
/// description of the clicked item.
/// </summary>
public class InventoryUI : MonoBehaviour
{
    public static InventoryUI Instance;

    [Header("Слоты")]
    [SerializeField] private List<InventorySlot> slots;
    [SerializeField] private GameObject itemPrefab;

    [Header("Тексты")]
    [SerializeField] private TextMeshProUGUI descriptionText;
    [SerializeField] private TextMeshProUGUI lootText;
    [SerializeField] private float notificationTime = 3f;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Puts the item into the first empty Universal slot; false when the bag is full.
    /// </summary>
    public bool AddItem(ItemData item)
    {
        foreach (InventorySlot slot in slots)
        {
            if (slot.allowedSlotType == ItemCategory.Universal && slot.transform.childCount == 0)
            {
                GameObject newItem = Instantiate(itemPrefab, slot.transform);
                newItem.GetComponent<DragUI>().itemData = item;
                return true;
            }
        }
        return false;
    }

    public void ShowLootNotification(string itemName)
    {
        lootText.text = itemName;

        // Новое уведомление продлевает показ
        CancelInvoke();
        Invoke(nameof(ClearLootNotification), notificationTime);
    }

    void ClearLootNotification()
    {
        lootText.text = "";
    }

    public void UpdateDescription(ItemData item)
    {
        descriptionText.text = $"{item.itemName}\n{item.description}";
    }

    public void ClearDescriptionPublic()
    {
        descriptionText.text = "";
    }
}
