// Asset FBPlayerAvatar (FBAvatarSpawner stands one on the track for each friend): FBGameAvatar with its blank frame
// and default picture.
using UnityEngine;

namespace MadDay.Host
{
    static class SocialAssets
    {
        [Asset("FBPlayerAvatar")]
        static Object Build(string name)
        {
            return Wiring.Object<FBGameAvatar>(name).gameObject;
        }
    }
}
