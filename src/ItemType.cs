/// <summary>
/// Kind of an item; decides where Scr_Inventory puts it when picked up.
/// </summary>
public enum ItemType
{
    CONSUMABLE,
    WEAPON,
    ARMOR,
    SHIELD
}
