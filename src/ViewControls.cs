/*
 * Shows one entry from each of two parallel arrays, chosen by the input scheme saved under
 * ControlType.
 */
using UnityEngine;
using UnityEngine.UI;


public class ViewControls : MonoBehaviour {

	public GameObject[] catergoryOn;

	public GameObject[] controlDisplay;

	// Each time the screen opens, so a scheme changed in Options shows.
	void OnEnable () {
		string controlType = PlayerPrefs.GetString("ControlType");
		
		// Keyboard maps to index 0, Xbox to 1, and any other value, including an unset key read as
		// empty, to 2.
		if (controlType.Contains("Keyboard"))
		{
			SetCategory(0);
		}
		else if (controlType.Contains("Xbox"))
		{
			SetCategory(1);
		}
		else
			SetCategory(2);
	}

	public void SetCategory (int display){
		foreach (GameObject go in catergoryOn)
		{
			go.SetActive(false);
		}
		foreach (GameObject go in controlDisplay)
		{
			go.SetActive(false);
		}
		// display indexes both arrays, so they must stay parallel and long enough for it.
		catergoryOn [display].SetActive (true);
		controlDisplay [display].SetActive (true);
	}
}
