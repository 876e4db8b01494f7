// Stand-in for DOTween (Demigiant's tween library): our files only import its namespace (InputController,
// GameTools and some enemy AIs); the game's tweens go through LeanTween. DOTween, its entry point,
// stands for the library and starts no tween.
namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
