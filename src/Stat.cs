/*
 * A serializable integer stat: a base value plus a list of signed modifiers that are added up
 * whenever the value is read.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[System.Serializable]
public class Stat
{
	[SerializeField]
	private int baseValue;

	private List<int> modifiers = new List<int>();


	public int GetValue()
	{
		int finalValue = baseValue;
		modifiers.ForEach(x => finalValue += x);
		return finalValue;
	}

	public int GetBaseValue()
	{
		return baseValue;
	}

	public int GetModifiersValue()
	{
		int finalValue = 0;
		modifiers.ForEach(x => finalValue += x);
		return finalValue;
	}


	public void AddModifier(int _modifier)
	{
		// Zero is ignored both when adding and when removing. Remove drops one equal entry, so
		// base 10 with two +5 modifiers reads 20, and after removing +5 once it reads 15.
		if (_modifier != 0) { modifiers.Add(_modifier); }
	}

	public void RemoveModifier(int _modifier)
	{
		if (_modifier != 0) { modifiers.Remove(_modifier); }
	}

	public void AddToBaseValue(int _amount)
	{
		baseValue += _amount;
	}
}
