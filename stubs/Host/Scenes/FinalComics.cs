// Stand-in for the Unity scene FinalComics (loaded additively when the trip ends): FinalComics with five pages (images that start
// transparent and fade in) and its button, hidden until the pages are shown; thisComics is the comics' canvas.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace MadDay.Host
{
    static class FinalComicsScene
    {
        [Scene("FinalComics")]
        static void Build()
        {
            GameObject canvas = new GameObject("FinalComicsCanvas", typeof(Canvas));
            FinalComics comics = Wiring.Child(canvas.transform, "FinalComics").AddComponent<FinalComics>();
            List<Image> images = new List<Image>();
            Transform pages = Wiring.Child(comics.transform, "_images").transform;
            for (int i = 1; i <= 5; i++)
            {
                Image image = Wiring.Child(pages, "Page" + i).AddComponent<Image>();
                image.color = new Color(1f, 1f, 1f, 0f);
                images.Add(image);
            }
            typeof(FinalComics).GetField("_images", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(comics, images);
            typeof(FinalComics).GetField("thisComics", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(comics, canvas);
            Wiring.Fill(comics);
            Button next = (Button)typeof(FinalComics).GetField("_garageBtn", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(comics);
            next.GetComponentInChildren<Text>().text = "NEXT";
            next.gameObject.SetActive(false);
        }
    }
}
