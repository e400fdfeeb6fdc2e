/// <summary>
/// One entry of an enemy's loot table: the item and its chance to drop, from 0 to 100.
/// </summary>
[System.Serializable]
public class LootDrop
{
    public ItemData itemToDrop;
    public float dropChance = 100f;
}
