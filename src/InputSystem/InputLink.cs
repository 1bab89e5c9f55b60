/*
 * Holds one handler delegate for InputManager to call; a link without a delegate counts as invalid
 * and is dropped from the manager's lists.
 */
namespace DalreDex.InputSystem
{
    public class InputLink
    {
        public delegate EInputHandled InputDelegate(InputData a_Data);

        private InputDelegate m_InputFunction;

        public InputLink()
        {
            
        }

        public void SetData(InputDelegate a_InputFunction)
        {
            m_InputFunction = a_InputFunction;
        }

        /// <summary>
        /// No null check here; callers test IsValid first.
        /// </summary>
        public EInputHandled Signal(InputData a_Data)
        {
            return m_InputFunction(a_Data);
        }

        public bool IsValid()
        {
            return m_InputFunction != null;
        }

        public void Reset()
        {
            m_InputFunction = null;
        }
    }
}
