/*
 * On enable it shows one loading image, either a random entry of images when useRandom is set or
 * else customImage, and on Start it sets the loading text.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreloaderImage : MonoBehaviour {

    public bool useRandom;
    public GameObject customImage;
    public GameObject[] images;

    public Text loadingText;
	
	void OnEnable () {
        if (useRandom) {
            // Random.Range with int arguments excludes the upper bound, so any index from 0 to
            // Length - 1 can be picked.
            images[Random.Range(0, images.Length)].SetActive(true);
        }
        else {
            customImage.SetActive(true);
        }
    }

    void Start() {
        loadingText.text = "LOADING ...";
    }
}
