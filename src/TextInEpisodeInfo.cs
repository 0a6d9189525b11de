/*
 * One dialogue line, plus an optional event invoked when it is shown.
 */
using Sirenix.OdinInspector;
using UnityEngine;

[System.Serializable]
public struct TextInEpisodeInfo
{
    [Multiline] public string Content;

    public bool HasExtraEvent;
    
    [ShowIf("HasExtraEvent", true)]
    public EventOfTextInEpisode EventOfTextInEpisodeInstance;
}
