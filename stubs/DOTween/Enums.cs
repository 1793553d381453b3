// Stand-in for DOTween (Demigiant): the enums the game uses.
namespace DG.Tweening
{
    public enum Ease { Linear, InSine, OutSine, OutQuad, InExpo, InBack, OutBack, OutBounce }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, FastBeyond360 }

    public enum PathType { CatmullRom }

    public enum PathMode { Full3D }

    public delegate void TweenCallback();
}
