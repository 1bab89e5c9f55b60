/*
 * Camera transitions: an encounter start, and fades to or from black.
 */
namespace DalreDex.CameraSystem
{
    public enum ETransitionType
    {
        EncounterStart,
        FadeToBlack,
        FadeFromBlack,
    }
}
