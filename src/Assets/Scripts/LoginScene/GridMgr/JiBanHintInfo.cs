/*
 * Stores a FetterBase on a UI object for other scripts to read.
 */
using System.Collections.Generic;
using UnityEngine;

public class JiBanHintInfo : MonoBehaviour
{
    private FetterBase fetterBase;
    List<FetterBase> fetterBases = new List<FetterBase>();
    public FetterBase FetterBase { get => fetterBase; set => fetterBase = value; }
   
}
