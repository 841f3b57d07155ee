/*
 * Callbacks for the player entering or leaving an object's interactive area.
 */
namespace HouseScene
{
    public interface Interactive
    {
        void OnPlayerEntersInteractiveArea();
        void OnPlayerExitsInteractiveArea();
    }
}
