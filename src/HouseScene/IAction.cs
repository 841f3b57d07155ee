/*
 * Something a button starts that can be cut short through Stop.
 */
namespace HouseScene
{
    public interface IAction
    {
        void Stop();
    }
}
