// Stand-in for the Unity scene Comics: Comics with three pages (images that start transparent and fade in one after another) and its
// play button, hidden until the pages are shown.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace MadDay.Host
{
    static class ComicsScene
    {
        [Scene("Comics")]
        static void Build()
        {
            GameObject canvas = new GameObject("ComicsCanvas", typeof(Canvas));
            Comics comics = canvas.AddComponent<Comics>();
            Transform pages = Wiring.Child(canvas.transform, "_images").transform;
            List<Image> images = new List<Image>();
            for (int i = 1; i <= 3; i++)
            {
                Image image = Wiring.Child(pages, "Page" + i).AddComponent<Image>();
                image.color = new Color(1f, 1f, 1f, 0f);
                images.Add(image);
            }
            typeof(Comics).GetField("_images", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(comics, images);
            Wiring.Fill(comics);
            Button play = (Button)typeof(Comics).GetField("_playBtn", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(comics);
            play.GetComponentInChildren<Text>().text = "PLAY";
            play.gameObject.SetActive(false);
        }
    }
}
