/*
 * Base for sources that append button events to a frame's InputData.
 */
namespace DalreDex.InputSystem
{
    public abstract class InputButtonLinkBase
    {
        public abstract void GenerateEvents(InputData a_GeneratingData, InputHistory a_InputHistory);
    }
}
