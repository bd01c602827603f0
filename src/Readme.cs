/*
 * Asset data made of an icon, a title, a layout flag and a list of sections, each holding heading,
 * text, link text and URL strings.
 */
using System;
using UnityEngine;

// ReSharper disable InconsistentNaming
public class Readme : ScriptableObject
{
    public Texture2D icon;
    public string title;
    public Section[] sections;
    public bool loadedLayout;

    [Serializable]
    public class Section
    {
        public string heading, text, linkText, url;
    }
}
