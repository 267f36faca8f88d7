using System;
using UnityEngine;

#pragma warning disable 0649

/// <summary>
/// Used to store information used by the Readme editor.
///
/// <para>
/// Some information may be parsed from the object's asset path by matching
/// /{section id}/<see cref="updateDirectory"/>/{update version}.{extension}.
/// For example, "Assets/Path/To/MyAssetName/Documentation/v0.1.2.asset"
/// has the section name "MyAssetName" and update version "0.1.2", from the
/// path "Documentation/v0.1.2.asset".
/// </para>
/// </summary>
public class Readme : ScriptableObject
{
    public Texture2D icon;
    public string title;
    public Section[] sections;
    /// <summary>
    /// Flag stored on the asset for the editor; nothing here reads or sets it.
    /// </summary>
    public bool loadedLayout;

    [Serializable]
    public class Section
    {
        public string heading, text, linkText, url;
    }
}
