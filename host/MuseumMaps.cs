// Stands in for the Unity prefab files of the museum: its three floors under Prefabs/Maps and its final prize.
using HouseScene;
using UnityEngine;

public static class MuseumMaps
{
    public static void Register()
    {
        const PlaceHolder.Type F = PlaceHolder.Type.FLOOR, W = PlaceHolder.Type.WALL;
        const PlaceHolder.Orientation S = PlaceHolder.Orientation.SOUTH, E = PlaceHolder.Orientation.EAST, WE = PlaceHolder.Orientation.WEST;
        const Room.Ambient IN = Room.Ambient.INTERIOR;

        Item prize = HeistContent.LootItem("Prefabs/Items/Special/golden_mask", Pickable.Value.FINAL_PRIZE, F, PlaceHolder.Orientation.NONE, IN,
            false, (0, 0), (1, 0));
        prize.neighborhood = Persistence.Neighborhood.MUSEUM;
        prize.style = House.Style.CLASSIC;
        prize.GetComponent<Pickable>().disposable = false;
        prize.gameObject.AddComponent<PlainName>();

        // floor 0: lobby (start, the access card's cabinet), electronic door, gallery with the stairs up
        MapBuilder m = new MapBuilder("Museum0", 0);
        Room lobby = m.Room("Lobby", IN, 0, 0, 4, 4);
        Room gallery = m.Room("Gallery", IN, 6, 0, 7, 4);
        m.Start(2, 0);
        m.ElectronicDoor(5, 2, WE);
        m.Spot(lobby, 1, 4, W, S);
        m.Spot(lobby, 0, 2, W, WE);
        m.Spot(lobby, 2, 3, F);
        m.Container(lobby, 4, 4);
        m.Spot(gallery, 6, 4, W, S);
        m.Spot(gallery, 7, 1, W, E);
        m.Stairs(gallery, 7, 4, Stairs.Direction.UP);
        m.Register();

        // floor 1: archive with the stairs down, the elevator key's cabinet and the elevator up
        m = new MapBuilder("Museum1", 1);
        Room archive = m.Room("Archive", IN, 0, 0, 4, 4);
        m.Stairs(archive, 4, 4, Stairs.Direction.DOWN);
        m.Stairs(archive, 0, 4, Stairs.Direction.UP, true);
        m.Container(archive, 2, 4);
        m.Spot(archive, 1, 4, W, S);
        m.Spot(archive, 3, 4, W, S);
        m.Spot(archive, 4, 1, W, E);
        m.Spot(archive, 2, 1, F);
        m.Register();

        // floor 2: vault with the elevator down and the final prize
        m = new MapBuilder("Museum2", 2);
        Room vault = m.Room("Vault", IN, 0, 0, 4, 4);
        m.Stairs(vault, 0, 0, Stairs.Direction.DOWN, true);
        m.Predefined(vault, 2, 3, prize.name);
        m.Spot(vault, 1, 4, W, S);
        m.Spot(vault, 4, 2, W, E);
        m.Register();
    }
}
