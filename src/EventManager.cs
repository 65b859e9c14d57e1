/*
 * Routes named, parameterless events between components through one scene-wide EventManager, whose
 * dictionary maps each name to a UnityEvent. StartListening, StopListening and TriggerEvent all
 * reach that shared dictionary through the static instance property, which finds and initializes
 * the manager on first use.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EventManager : MonoBehaviour {

	
	private Dictionary<string, UnityEvent> eventDictionary;

	private static EventManager eventManager;

	public static EventManager instance
	{
		get
		{
			// Found lazily on first use; Init runs once since eventDictionary is created only
			// once.
			if (!eventManager)
			{
				eventManager = FindObjectOfType (typeof (EventManager)) as EventManager;

				if (!eventManager)
				{
					Debug.LogError ("Event Manager not found in current scene");
				}
				else
				{
					eventManager.Init (); 
				}
			}

			return eventManager;
		}
	}

	public void Init()
	{
        if (eventDictionary == null)
		{
			eventDictionary = new Dictionary<string, UnityEvent>();
			// Keeps the manager, and with it every registered listener, alive across scene loads.
			DontDestroyOnLoad(this);
		}
	}

	public static void StartListening (string name, UnityAction listener)
	{
		UnityEvent thisEvent = null;
		if (instance.eventDictionary.TryGetValue (name, out thisEvent))
		{
			thisEvent.AddListener (listener);
		} 
		else
		{
			// The first subscriber to a name creates its event, so listeners can register before
			// anything triggers it.
			thisEvent = new UnityEvent ();
			thisEvent.AddListener (listener);
			instance.eventDictionary.Add (name, thisEvent);
		}
	}

	public static void StopListening (string name, UnityAction listener)
	{
		// Skips the instance lookup, and the error it would log, when no manager has ever been
		// found.
		if (eventManager == null) return;
		UnityEvent thisEvent = null;
		if (instance.eventDictionary.TryGetValue (name, out thisEvent))
		{
			thisEvent.RemoveListener (listener);
		}
	}

	public static void TriggerEvent (string name)
	{
		UnityEvent thisEvent = null;
		// A name that nobody has subscribed to is ignored.
		if (instance.eventDictionary.TryGetValue (name, out thisEvent)) //if event name exists in the eventDictionary it will invoke
		{
			thisEvent.Invoke();
		}
	}
}
