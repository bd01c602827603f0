using System;
using UnityEngine;

/// <summary>
/// An id and the prefab it names, as listed in the Inspector.
/// </summary>
[Serializable]
public class PrefabInfo
{
    public string id;
    public GameObject gameObject;
}
