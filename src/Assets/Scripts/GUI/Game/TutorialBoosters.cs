/*
 * Runs the boosters tutorial. It first grants one berserk, one repair and one revive booster, then
 * waits for objGO to appear and swaps it for the tutorial window. It closes once the berserk and
 * repair boosters have both been spent.
 */
using UnityEngine;
using System.Collections;

public class TutorialBoosters : MonoBehaviour
{
    public GameObject objBack;
    public GameObject objHealth;
    public GameObject objBers;
    public GameObject objGO;

    public GameObject window;
    public GameObject block;

    void OnEnable()
    {
        // Runs only once, and only after the race tutorial, from the second day on. In any other
        // case the object switches itself off.
        if (!Progress.tutorial.isBoostersShown && Progress.tutorial.isRaceShown && Progress.statistics.days > 1)
        {
            Progress.game.boostBerserk++;
            Progress.game.boostRepair++;
            Progress.game.boostRevive++;

            StartCoroutine(Check());
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    IEnumerator Check()
    {
        block.SetActive(true);

        // objGO is switched on by other code, so polling it each frame makes the tutorial wait for
        // that moment.
        while (!objGO.activeSelf)
        {
            yield return null;
        }

        objGO.SetActive(false);
        
        Progress.tutorial.isBoostersShown = true;
        window.SetActive(true);
        
        // The window stays open until the player has used up both the granted berserk and repair
        // boosters. The revive count is not checked.
        while (Progress.game.boostBerserk != 0 || Progress.game.boostRepair != 0)
        {
            yield return null;
        }
        
        Close();
    }

    public void Close()
    {
        window.SetActive(false);
        block.SetActive(false);
        // Close puts back the objGO that Check hid and replays its Animation, so the tutorial
        // leaves it as it found it.
        objGO.SetActive(true);
        objGO.GetComponent<Animation>().Play();
        gameObject.SetActive(false);
    }
}
