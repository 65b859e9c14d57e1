/*
 * A named event bus. Listeners register UnityActions under a string, and TriggerEvent invokes
 * every listener stored for that name. The static methods reach the scene's manager through the
 * lazy instance property, which finds it with FindObjectOfType and runs Init to create the
 * dictionary. If no manager exists, it logs an error and returns null. The manager persists across
 * scene loads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class RefreshManager : MonoBehaviour
{
    private Dictionary<string, UnityEvent> refreshDictionary;
    private static RefreshManager refreshManager;

    private static RefreshManager instance
    {
        get
        {
            // The search runs only while no manager is cached; later calls reuse the cached one.
            if (!refreshManager)
            {
                refreshManager = FindObjectOfType(typeof(RefreshManager)) as RefreshManager;

                if (!refreshManager)
                {
                    Debug.LogError("Refresh Manager not found in current scene");
                }
                else
                {
                    refreshManager.Init();
                }
            }
            return refreshManager;
        }
    }

    private void Start()
    {
        DontDestroyOnLoad(this);
    }

    public void Init()
    {
        // The null guard lets Init run more than once without dropping registered listeners.
        if (refreshDictionary == null)
        {
            refreshDictionary = new Dictionary<string, UnityEvent>();
            DontDestroyOnLoad(this);
        }
    }

    public static void StartListening(string name, UnityAction listener)
    {
        UnityEvent activeEvent = null;
        // The first listener for a name creates its UnityEvent; later ones are added to it.
        if (instance.refreshDictionary.TryGetValue(name, out activeEvent))
        {
            activeEvent.AddListener(listener);
        }
        else
        {
            activeEvent = new UnityEvent();
            activeEvent.AddListener(listener);
            instance.refreshDictionary.Add(name, activeEvent);
        }
    }

    public static void StopListening(string name, UnityAction listener)
    {
        // This returns before using the instance property when no manager has been found yet, so
        // unsubscribing never triggers a scene search or the error log.
        if (refreshManager == null) return;
        {
            UnityEvent activeEvent = null;
            if (instance.refreshDictionary.TryGetValue(name, out activeEvent))
            {
                activeEvent.RemoveListener(listener);
            }
        }
    }

    public static void TriggerEvent(string name)
    {
        UnityEvent activeEvent = null;
        // An unknown name does nothing.
        if (instance.refreshDictionary.TryGetValue(name, out activeEvent))
        {
            activeEvent.Invoke();
        }
    }
}
