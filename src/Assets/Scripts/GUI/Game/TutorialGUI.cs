/*
 * Shows the jump and shoot prompts of the race tutorial. Static calls reach the one enabled
 * instance. Each prompt slides 200 units up to show and 200 units down to hide. Once both prompts
 * have been asked to hide, the object turns itself off and the level generator's loop pattern is
 * switched off.
 */
using System.Collections;
using UnityEngine;

public class TutorialGUI : MonoBehaviour
{
    /// <summary>
    /// Set in OnEnable and cleared in OnDisable, so the static calls do nothing while no tutorial
    /// is active.
    /// </summary>
    static TutorialGUI instance;

    public GameObject jump, shoot;
    public AnimationCurve curveShow, curveHide;
    
    /// <summary>
    /// Counts hide requests. It reaches 2 once both jump and shoot have been hidden.
    /// </summary>
    int countShown;

    void OnEnable()
    {
        instance = this;

        if (!Progress.tutorial.isRaceShown)//---ok it's not shown yet --set all tutorial show state
        {
            Progress.tutorial.isRaceShown = true;//---remember it's shown
            TutorialLogic.OnGameTutorialStarted(); //---start tutorial
        }
    }

    void OnDisable()
    {
        instance = null;
    }

    public static void TutorialJump(bool enable)
    {
        if (instance == null)
            return;

        instance.StartCoroutine(instance.Animate(instance.jump, enable));

        // Counted when the hide is requested, not when its animation ends. Any animation that
        // finishes after both hides were requested ends the tutorial.
        if (!enable)
            instance.countShown++;
    }

    public static void TutorialShoot(bool enable)
    {
        if (instance == null)
            return;

        instance.StartCoroutine(instance.Animate(instance.shoot, enable));

        if (!enable)
            instance.countShown++;
    }

    IEnumerator Animate(GameObject go, bool show)
    {
        if (show)
            go.SetActive(true);

        RectTransform t = go.GetComponent<RectTransform>();
        float startY = t.anchoredPosition.y;
        float dt = 0;

        // This value is always overwritten inside the loop before it is used.
        float y = startY + (show ? 200 * curveShow.Evaluate(0) : -200 * curveHide.Evaluate(0));

        while (dt < 1)
        {
            // dt grows by 0.015 per frame, so each animation lasts about 67 frames whatever the
            // frame rate. The curves are sampled up to just past 1.
            dt += 15f / 1000;
            y = startY + (show ? 200 * curveShow.Evaluate(dt) : -200 * curveHide.Evaluate(dt));
            // Offsets are measured from the y at the start of the animation, so every call moves
            // the prompt relative to where it currently sits.
            t.anchoredPosition = new Vector2(t.anchoredPosition.x, y);
            yield return null;
        }

        if (!show)
            go.SetActive(false);

        if (countShown == 2)
        {
            
            gameObject.SetActive(false);
            LevelGenerator.SetLoopPattern(false);
        }

        yield break;
    }
}
