// Stand-in for 2D Toolkit's tk2dSpriteCollectionSize (sprite sizing settings, unused without rendering).
namespace tk2dRuntime
{
    public class tk2dSpriteCollectionSize
    {
    }
}
