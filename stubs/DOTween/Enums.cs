// Stand-in for DOTween's enums and delegates (DG.Tweening, not available here): Ease, LoopType, TweenCallback.
namespace DG.Tweening
{
    /// <summary>
    /// Unlike DOTween's own Ease, this enum has no Flash eases and no internal values.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public delegate void TweenCallback();
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}
