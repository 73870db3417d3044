using UnityEngine;

/// <summary>
/// One entry of CAudioLibrary's library: the name Play looks up, the clip and the volume group
/// it plays in.
/// </summary>
[System.Serializable]
public class CAudioItem
{
    public string m_Name = string.Empty;
    public Object m_AudioFile = null;
    public CAudioLibrary._AudioType m_AudioType = CAudioLibrary._AudioType.SFX;
}
