using UnityEngine;

/// <summary>
/// Universal is the bag slot type that takes anything; Equipment items add their bonuses when put on.
/// </summary>
public enum ItemCategory
{
    Universal,
    Food,
    Potion,
    Equipment
}

/// <summary>
/// Item asset: name and description for the inventory, what eating or drinking it restores, and the
/// maximum bonuses it gives while equipped.
/// </summary>
public class ItemData : ScriptableObject
{
    [Header("Описание")]
    public string itemName;
    public string description;
    public ItemCategory itemCategory;

    [Header("Восстановление (еда и зелья)")]
    public int restoreHP;
    public float restoreMana;
    public float restoreStamina;

    [Header("Бонусы экипировки")]
    public int bonusMaxHP;
    public float bonusMaxMana;
    public float bonusMaxStamina;
}
