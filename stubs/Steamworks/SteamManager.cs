// Stand-in for the SteamManager script of Steamworks.NET (Steamworks): Initialized while one is in the world; kept across loads.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    static SteamManager s_instance;

    public static bool Initialized
    {
        get { return s_instance != null; }
    }

    void Awake()
    {
        if (s_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        s_instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void OnDestroy()
    {
        if (s_instance == this)
        {
            s_instance = null;
        }
    }
}
