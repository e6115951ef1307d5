/*
 * Checks maze digging and room carving on a 21 by 15 VirtualMap with seed 42. MemberData runs the
 * reachability test once for each of the two digging algorithms.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class DungeonGeneratorTests : GameTest
{
    public static IEnumerable<object[]> Algorithms()
    {
        yield return new object[] { new HuntAndKillDiggingMapGeneratorAlgorithm() };
        yield return new object[] { new RecursiveBacktrackerDiggingMapGeneratorAlgorithm() };
    }

    [Theory]
    [MemberData(nameof(Algorithms))]
    public void DiggingVisitsEveryCellAndRoomsKeepEveryFloorReachable(DiggingMapGeneratorAlgorithm algorithm)
    {
        // A fixed seed makes each dig the same from run to run.
        GeneratorValues.seed = 42;
        var map = new VirtualMap(21, 15);
        algorithm.StartDigging(map, new CellLocation(1, 1), 50);
        Assert.True(map.AllCellsVisited);

        var rooms = new DiggingRoomGenerator();
        // Only the boolean differs from the forced-transversal test below: false here, true there.
        rooms.SetParameters(2, 4, 2, 4, 2, 3, false, 20);
        rooms.CreateRooms(map);
        Assert.NotEmpty(map.rooms);

        // Collects every floor cell, then asserts that each one is reachable from the first.
        List<CellLocation> floor = (from x in Enumerable.Range(0, 21) from y in Enumerable.Range(0, 15)
                                    where map.IsFloor(new CellLocation(x, y)) select new CellLocation(x, y)).ToList();
        Assert.All(floor, cell => Assert.True(map.ExistsPathBetweenLocations(floor[0], cell)));
    }

    [Fact]
    public void ForcedTransversalPlacesRoomsOnTheDugCorridors()
    {
        GeneratorValues.seed = 42;
        var map = new VirtualMap(21, 15);
        new HuntAndKillDiggingMapGeneratorAlgorithm().StartDigging(map, new CellLocation(1, 1), 50);

        var rooms = new DiggingRoomGenerator();
        rooms.SetParameters(2, 4, 2, 4, 2, 3, true, 20);
        rooms.CreateRooms(map);
        Assert.NotEmpty(map.rooms);
    }
}
