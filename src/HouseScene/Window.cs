/*
 * A window is an entrance with no behaviour of its own.
 */
namespace HouseScene
{
    public class Window : Entrance
    {
    }
}
