/*
 * Item subclass that adds one integer value field.
 */
using UnityEngine;

public class Scr_Coins : Scr_Item
{
    public int value;
}
