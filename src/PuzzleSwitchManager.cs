/*
 * Decides when a switch puzzle is solved. CheckIfWon requires every switch in switchesToCheck to
 * be active and every switch in incorrectSwitches to be inactive. When both hold, it plays winSFX,
 * reveals the reward with a pooled Break effect and removes itself.
 */
using UnityEngine;

public class PuzzleSwitchManager : MonoBehaviour
{
    public PuzzleSwitch[] switchesToCheck;
    public PuzzleSwitch[] incorrectSwitches;

    private bool puzzleComplete;
    public GameObject reward;
    public AudioClip winSFX;
    public int count = 0;

    private void Start()
    {
        // The reward stays hidden until the puzzle is solved.
        reward.gameObject.SetActive(false);
    }
    public void CheckIfWon()
    {
        count = 0;

        puzzleComplete = true;
        // With both arrays empty, the first check counts as a win.
        foreach (PuzzleSwitch p in switchesToCheck)
        {
            if(!p.isActivated)
            {
                puzzleComplete = false;
                break;
            }
        }

        foreach (PuzzleSwitch p in incorrectSwitches)
        {
            if (p.isActivated)
            {
                puzzleComplete = false;
                Debug.Log("Incorrect Switch: " + p.name);
                break;
            }
        }


        if (puzzleComplete)
        {
            SFXManager.instance.PlaySFX(winSFX, PlayerMother.instance.transform);
            reward.gameObject.SetActive(true);
            GameObject fx = ObjectPooler.sharedInstance.GetPooledObject("Break");
            fx.transform.position = reward.transform.position;
            fx.SetActive(true);

            // Only this component is destroyed; switches test "if (manager)", which is false for a
            // destroyed component, so the win cannot fire twice.
            Destroy(this);
        }
    }
}
