// Stand-in for Unity's KeyCode: the keys the game asks for; an input script names them (press T).
namespace UnityEngine
{
    public enum KeyCode
    {
        A, D, E, F, Q, R, S, T, W, Y,
        Alpha1, Alpha2, Alpha3, Alpha4,
        F12,
    }
}
