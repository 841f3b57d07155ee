/*
 * Checks map and security rules without going through a scene: pathfinding on a two-room map built
 * with MapBuilder, and the range of door and safe box levels, each gathered over 2000 rolls. The
 * constructor resets the engine and seeds Random with 3, so the rolls repeat from run to run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HouseScene;
using UnityEngine;
using Xunit;

public class HeistRulesTests
{
    public HeistRulesTests()
    {
        World.Fresh();
        Engine.Reset();
        UnityEngine.Random.InitState(3);
    }

    static Vector2 Centre(int i, int j)
    {
        return MapBuilder.Corner(i, j) + (Vector3)BaseGame.TILE_CENTER_OFFSET;
    }

    /// <summary>
    /// Collects the distinct outcomes of 2000 calls, taken as every level the rules allow.
    /// </summary>
    static HashSet<T> Rolls<T>(Func<T> roll)
    {
        return new HashSet<T>(Enumerable.Range(0, 2000).Select(_ => roll()));
    }

    [Fact]
    public void APathCrossesTheWallRowOnlyThroughTheOpenDoor()
    {
        HeistParts.BuildCamera();
        HeistParts.BuildPlayer();
        GameObject house = new GameObject("House");
        MapBuilder m = new MapBuilder("TwoRooms", 0, house);
        // Hall covers rows 0 to 1 and Study rows 3 to 4, leaving row 2 as a wall whose only
        // opening is the door at column 0.
        m.Room("Hall", Room.Ambient.INTERIOR, 0, 0, 3, 1);
        m.Room("Study", Room.Ambient.INTERIOR, 0, 3, 3, 4);
        m.Door(0, 2, PlaceHolder.Orientation.SOUTH);
        m.Start(3, 0);
        house.AddComponent<House>();
        House.Instance.InitializeMaps();
        House.Instance.currentMap = m.map;

        Assert.Empty(m.map.FindPath(Centre(3, 0), Centre(3, 4)));
        house.GetComponentInChildren<Door>().Open();
        Vector2[] path = m.map.FindPath(Centre(3, 0), Centre(3, 4));
        // From (3,0) the path goes three tiles left, up four through the door at (0,2) and three
        // right: 10 one-tile steps, the start itself excluded.
        Assert.Equal(10, path.Length);
        Assert.Contains(Centre(0, 2), path);
        Assert.Equal(Centre(3, 4), path.Last());
        Vector2 at = Centre(3, 0);
        foreach (Vector2 p in path)
        {
            Assert.Equal(((Vector2)Utils.RIGHT).sqrMagnitude, (p - at).sqrMagnitude, 3);
            Assert.NotNull(m.map.GetRoomAtPosition(p));
            at = p;
        }
    }

    [Fact]
    public void DoorLevelsFollowTheNeighbourhoodTableAndDepthSkipsTheLowOnes()
    {
        // Neighbourhood 0 at depth 0 yields only NONE or EASY, and at depth 3 even neighbourhood 3
        // never yields EASY.
        Assert.Equal(new HashSet<Door.Level> { Door.Level.NONE, Door.Level.EASY }, Rolls(() => Door.CalculateSecurityLevel(0, 0)));
        Assert.Contains(Door.Level.EASY, Rolls(() => Door.CalculateSecurityLevel(3, 0)));
        Assert.DoesNotContain(Door.Level.EASY, Rolls(() => Door.CalculateSecurityLevel(3, 3)));
    }

    [Fact]
    public void SafeBoxLevelsFollowTheNeighbourhoodTable()
    {
        Assert.Equal(new HashSet<SafeBox.SecurityLevel> { SafeBox.SecurityLevel.EASY },
            Rolls(() => SafeBox.CalculateSecurityLevel((int)Persistence.Neighborhood.POOR)));
        Assert.Equal(new HashSet<SafeBox.SecurityLevel> { SafeBox.SecurityLevel.EASY, SafeBox.SecurityLevel.HARD },
            Rolls(() => SafeBox.CalculateSecurityLevel((int)Persistence.Neighborhood.RICH)));
    }
}
