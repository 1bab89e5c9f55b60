/*
 * Contract for objects updated with a float delta time.
 */
namespace DalreDex.UserInterface.Core
{
    public interface IUpdateable
    {
        void Update(float a_DeltaTime);
    }
}
