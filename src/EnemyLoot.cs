/*
 * Rolls each lootTable entry on its own when RollLoot is called and adds each winning item to the
 * InventoryUI singleton. Each winning roll shows a notification with either the item name or a
 * full-inventory message.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyLoot : MonoBehaviour
{
    [Header("Настройки лута")]
    public List<LootDrop> lootTable;

    public void RollLoot()
    {
        // Without an inventory, no rolls happen at all.
        if (InventoryUI.Instance == null)
        {
            Debug.LogError("<color=red>[EnemyLoot]</color> ОШИБКА: Не найден InventoryUI на сцене!");
            return;
        }

        foreach (var loot in lootTable)
        {
            // The float range includes both ends, so a dropChance of 100 always drops and 25 drops
            // about a quarter of the time.
            if (Random.Range(0f, 100f) <= loot.dropChance)
            {
                // ПОЛУЧАЕМ РЕЗУЛЬТАТ ОТ ИНВЕНТАРЯ
                bool success = InventoryUI.Instance.AddItem(loot.itemToDrop);

                // ЕСЛИ УСПЕХ
                if (success)
                {
                    InventoryUI.Instance.ShowLootNotification(loot.itemToDrop.itemName);
                    Debug.Log($"<color=yellow>[EnemyLoot]</color> Получен предмет: {loot.itemToDrop.itemName}");
                }
                else // ЕСЛИ НЕ УСПЕХ (ИНВЕНТАРЬ ПОЛОН)
                {
                    InventoryUI.Instance.ShowLootNotification("Инвентарь полон!");
                }
            }
        }
    }
}
