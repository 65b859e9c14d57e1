using UnityEngine;

public class switchObject : InteractiveObject
{
	public SpriteRenderer sr;
	public Sprite spriteOn;
	public Sprite spriteOff;

	public bool isOn = true;
	private bool active = false;
	public bool hasToInteract = true;

	public ShutterDoor[] openWhenSwitchOn;
	public ShutterDoor[] openWhenSwitchOff;

	public AudioClip switchSFX;

	private void Start()
	{
		// Load switch state on start
		if (SaveManager.instance.hasString("SwitchIsOn", gameObject))
		{
			// If the state is already set after entering the level
			var load = SaveManager.instance.GetString("SwitchIsOn", gameObject);
			// An automatic switch saved in the other state has fired already and stays hidden.
			if (!hasToInteract && load.Contains("true") != isOn)
				gameObject.SetActive(false);
			// Any saved text containing true restores the switch as on; everything else means off.
			if (load.Contains("true"))
				isOn = true;
			else
				isOn = false;
		}
		else
		{
			// If this is the first time entering the level
			if (isOn)
				SaveManager.instance.SetString("SwitchIsOn", gameObject, "true");
			else
				SaveManager.instance.SetString("SwitchIsOn", gameObject, "false");
		}

		// Switches that need interaction reapply their state on load so sprite and shutters match
		// the saved value.
		if (hasToInteract)
			switchOnOff();

		// Loads all shutters if they are open/close after entering the level
		foreach (ShutterDoor s in openWhenSwitchOn)
		{
			if (s != null)
				s.LoadState();
		}
		foreach (ShutterDoor s in openWhenSwitchOff)
		{
			if (s != null)
				s.LoadState();
		}
	}

	private void OnTriggerStay2D(Collider2D collision)
	{
		if (checkPlayer(collision))
		{
			// Automatically switch on and hide itself, only if player enters
			if (hasToInteract == false && active == false)
			{
				isOn = !isOn;
				timer = 0f;
				active = true;
				switchOnOff();
			}

			timer += Time.deltaTime;
			if (hasToInteract)
			{
				// Update interact UI
				if (isOn == false)
				{
					UIManager.instance.UpdateInteractUI(this.transform, "Turn On");
				}
				else
				{
					UIManager.instance.UpdateInteractUI(this.transform, "Turn Off");
				}

			}
			// Interaction toggles the state and resets the timer used by the input check.
			if (hitInput() && hasToInteract)
			{
				isOn = !isOn;
				switchOnOff();
				timer = 0;
			}
		}
	}

	public void switchOnOff()
	{
		// Doors tied to the opposite state close before the matching ones open, and the new state
		// is saved each time.
		if (isOn)
		{
			sr.sprite = spriteOn;
			foreach (ShutterDoor s in openWhenSwitchOff)
			{
				if (s != null)
				{
					s.state = shutterState.Closing;
					s.ActivateShutterDoor();
				}
			}

			foreach (ShutterDoor s in openWhenSwitchOn)
			{
				if (s != null)
				{
					s.state = shutterState.Opening;
					s.ActivateShutterDoor();
				}
			}

			SaveManager.instance.SetString("SwitchIsOn", gameObject, "true");

		}
		else
		{
			sr.sprite = spriteOff;
			foreach (ShutterDoor s in openWhenSwitchOn)
			{
				if (s != null)
				{
					s.state = shutterState.Closing;
					s.ActivateShutterDoor();
				}
			}

			foreach (ShutterDoor s in openWhenSwitchOff)
			{
				if (s != null)
				{
					s.state = shutterState.Opening;
					s.ActivateShutterDoor();
				}
			}

			SaveManager.instance.SetString("SwitchIsOn", gameObject, "false");

		}

		// Hide switches that trigger automatically once they have been used
		if (!hasToInteract)
			gameObject.SetActive(false);
	}
}
