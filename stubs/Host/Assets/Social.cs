// Stand-in for the Unity asset FBPlayerAvatar (FBAvatarSpawner stands one on the track for each friend): FBGameAvatar with its blank frame
// and default picture.
using UnityEngine;

namespace MadDay.Host
{
    static class SocialAssets
    {
        [Asset("FBPlayerAvatar")]
        static Object Build(string name)
        {
            FBGameAvatar avatar = new GameObject(name).AddComponent<FBGameAvatar>();
            avatar.tex_frame = new Texture2D(64, 64) { name = "tex_frame" };
            avatar.tex_default = new Texture2D(64, 64) { name = "tex_default" };
            return avatar.gameObject;
        }
    }
}
