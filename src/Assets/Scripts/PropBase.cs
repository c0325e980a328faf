/*
 * Declares the prop definition record, with name, description, image and PropType. PropBases holds
 * the config list under simple_prop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class PropBase
{
    public int id;
    public string name;
    public string des;
    public string image;
    public PropType type;
}

[Serializable]
public class PropBases
{
    public List<PropBase> simple_prop;
}
