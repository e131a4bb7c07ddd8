/*
 * Fades a UI Image from startColor to finishColor over inTime, holds it for stayTime, fades it
 * back over outTime and then invokes callback. It starts in Start when startAutomaticaly is set,
 * or whenever Run is called.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AlphaActor : MonoBehaviour {

    public Image target;
    public float startDelay;
    public UnityEngine.Events.UnityEvent callback;
    public bool startAutomaticaly = true;

    public Color startColor = new Color(1, 1, 1, 0);
    public Color finishColor = Color.white;

    public float inTime = 1f;
    public float stayTime =1f;
    public float outTime = 1f;

    void Start() {
        if(startAutomaticaly)
            Run();
    }

    public void Run() {
        // WaitForSeconds and Time.deltaTime follow timeScale, so with a timeScale of zero the
        // delays and fades would never advance.
        Time.timeScale = 1;
        StartCoroutine(RunAnim());
    }

	IEnumerator RunAnim () {
        yield return new WaitForSeconds(startDelay);
        float localTime = 0;
        while (localTime < inTime) {
            localTime += Time.deltaTime;
            // Color.Lerp clamps its factor, so overshoot on the last frame still ends exactly on
            // finishColor. With inTime 1 and 0.3 s frames the factors are 0.3, 0.6, 0.9, then 1.2,
            // which is clamped to 1.
            target.color = Color.Lerp(startColor, finishColor, localTime / inTime);
            yield return null;
        }

        yield return new WaitForSeconds(stayTime);
        // A negative outTime skips the fade back and leaves the image at finishColor. An outTime
        // of zero also skips the loop below but reaches the same callback.
        if (outTime < 0) {
            callback.Invoke();
            yield break;
        }
        localTime = 0;
        while (localTime < outTime) {
            localTime += Time.deltaTime;
            target.color = Color.Lerp(finishColor, startColor, localTime / outTime);
            yield return null;
        }
        localTime = 0;
        callback.Invoke();
    }
}
