/*
 * Asset type, created from the asset menu, that holds an icon, a title and a list of heading, text
 * and link sections.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Readme", menuName = "Readme / Create new Readme", order = 1)]
public class Readme : ScriptableObject
{
    public Texture2D icon;
    public string title;
    public Section[] sections;
    public bool loadedLayout;

    [System.Serializable]
    public class Section
    {
        public string heading, text, linkText, url;
    }
}
