// Stand-in for the Unity scene StartUp (the first scene): StartUpLoader starts the services and the fuel; AlphaActor fades the splash
// in and out and its callback is StartUpLoader.ShowMenu; PreloaderImage shows its picture and LOADING text.
using UnityEngine;
using UnityEngine.UI;

namespace MadDay.Host
{
    static class StartUpScene
    {
        [Scene("StartUp")]
        static void Build()
        {
            StartUpLoader loader = Wiring.Object<StartUpLoader>("StartUpLoader");
            GameObject canvas = new GameObject("StartUpCanvas", typeof(Canvas));

            PreloaderImage preloader = Wiring.Object<PreloaderImage>("PreloaderImage", canvas.transform);
            preloader.customImage.SetActive(false);

            AlphaActor actor = Wiring.Object<AlphaActor>("AlphaActor", canvas.transform);
            actor.target.name = "Splash";
            actor.target.color = actor.startColor;
            if (actor.callback == null) actor.callback = new UnityEngine.Events.UnityEvent();
            actor.callback.AddListener(loader.ShowMenu);
        }
    }
}
