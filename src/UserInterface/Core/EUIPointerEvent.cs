/*
 * Pointer events a UI element receives: click and alternate click.
 */
namespace DalreDex.UserInterface.Core
{
    public enum EUIPointerEvent
    {
        Click,
        AltClick
    }
}
