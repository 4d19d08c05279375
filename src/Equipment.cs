/*
 * Item subclass holding attack and defence modifiers for weapons and UI.
 */
using UnityEngine;

public class Equipment: Scr_Item
{
    public int atkModifier;
    public int defModifier;
}
