using UnityEngine;

//Script to check player's health to see if a barrel is broken for a prayer
public class CheckHealth : MonoBehaviour {
    public GameObject Activate;
    public GameObject DeActivate;
  
	public void CheckPlayerHealth()
    {
        //If Max health is at 175 then we know the barrel is broken and is the second sheltor prayer
        if(GameController.instance.maxHealth >= 175)
        {
            // Both references must be assigned once the threshold is reached.
            Activate.SetActive(true);
            DeActivate.SetActive(false);
        }
    }

    //WHere it should be done
    private void LateUpdate()
    {
        // Checked every frame, so the objects switch as soon as maxHealth is raised.
        CheckPlayerHealth();
    }
}
