/*
 * Serializable save root: three profile slots, left null except slot 0 on WebGL, plus the active
 * slot's index.
 */
using UnityEngine;

[System.Serializable]
public class PlayerData
{
    public Profile[] profiles;
    public int currentProfile;

    public PlayerData()
    {
        profiles = new Profile[3];

        if (Application.platform == RuntimePlatform.WebGLPlayer)
            profiles[0] = new Profile();
    }
}
