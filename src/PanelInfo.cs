using System;
using UnityEngine;

/// <summary>
/// An id and the panel object it names, as listed in the Inspector.
/// </summary>
[Serializable]
public class PanelInfo
{
    public string id;
    public GameObject gameObject;
}
