// Stand-in for the Unity scene Fortune (loaded additively by the garage): FortuneView with Fortune, its wheel and eight sectors, the
// spin button (with its pulsing Animation child), the texts and animations FortuneView plays, a close button
// (inspector-wired to hide the wheel, which calls FortuneView's close callback), and FreeCandyView with its
// free-candy and no-video panels hidden.
using UnityEngine;
using UnityEngine.UI;

namespace MadDay.Host
{
    static class FortuneScene
    {
        [Scene("Fortune")]
        static void Build()
        {
            GameObject go = new GameObject("FortuneView", typeof(RectTransform));
            Fortune fortune = Wiring.Add<Fortune>(go);
            FortuneSector.SectorType[] types =
            {
                FortuneSector.SectorType.Coins, FortuneSector.SectorType.Berserk, FortuneSector.SectorType.Coins, FortuneSector.SectorType.Repair,
                FortuneSector.SectorType.Coins, FortuneSector.SectorType.Revive, FortuneSector.SectorType.Coins, FortuneSector.SectorType.Berserk
            };
            int[] amounts = { 50, 1, 100, 1, 150, 1, 200, 2 };
            for (int i = 0; i < types.Length; i++)
                fortune.sectors.Add(new FortuneSector { sectorType = types[i], amount = amounts[i] });

            FortuneView view = go.AddComponent<FortuneView>();
            Button spin = (Button)Wiring.Placeholder(typeof(Button), "btnSpin", go.transform);
            Wiring.Child(spin.transform, "Pulse").AddComponent<Animation>();
            view.btnSpin = spin;
            Wiring.Fill(view);
            view.animEatCandy.clip = new AnimationClip { name = "EatCandy", length = 2f };
            view.animSpinStart.clip = new AnimationClip { name = "SpinStart", length = 1f };

            Button close = (Button)Wiring.Placeholder(typeof(Button), "btnClose", go.transform);
            close.onClick.AddListener(() => go.SetActive(false));

            FreeCandyView candy = Wiring.View<FreeCandyView>();
            GameObject main = GarageScene.Get<GameObject>(candy, "_mainPanel");
            GameObject noVideo = GarageScene.Get<GameObject>(candy, "_noVideoPanel");
            GarageScene.Move(candy.transform, main.transform, "_videoBtn", "_closeCandyBtn");
            GarageScene.Move(candy.transform, noVideo.transform, "_closeNoVideoBtn");
            main.SetActive(false);
            noVideo.SetActive(false);
        }
    }
}
