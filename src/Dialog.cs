/*
 * Serializable data pairing a set of dialogue lines with an animation name.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Dialog 
{    
    public string[] DialogLines;
    public string dialogAnimation;
}
