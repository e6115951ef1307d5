/*
 * Two maze-digging strategies share one abstract entry point. Each marks the start cell visited,
 * then loops until the map reports all cells visited, asking a DirectionPicker for a direction
 * biased by the modifier and the last direction dug, carving a one-step corridor that way and
 * flagging the new cell. They differ only when no direction is offered: hunt-and-kill jumps to a
 * cell returned by the map, falling back to a random unvisited cell, while the backtracker returns
 * to its most recent saved position.
 */
using System.Collections.Generic;
using UnityEngine;
	
public abstract class DiggingMapGeneratorAlgorithm {

	/// <summary>
	/// Starts the digging process on the specified map.
	/// </summary>
	/// <param name="map">Map.</param>
	public abstract void StartDigging(VirtualMap map, CellLocation starting_location, int directionChangeModifier);
}

public class HuntAndKillDiggingMapGeneratorAlgorithm : DiggingMapGeneratorAlgorithm {

    /// <summary>
    /// Implementation of the Hunt And Kill algorithm with added non-uniform change direction probability
    /// </summary>
    /// <param name="map">Map.</param>
    public override void StartDigging(VirtualMap map, CellLocation starting_location, int directionChangeModifier) {

        var current_location = starting_location;

        map.MarkAsVisited(current_location);

        // North is only the initial bias for the first picker; later steps use the direction
        // actually dug.
        VirtualMap.DirectionType last_direction = VirtualMap.DirectionType.North;

        while (!map.AllCellsVisited) {

            // A new picker is built each step because its choice depends on the current location
            // and the last direction.
            var directionPicker = new DirectionPicker(map, current_location, directionChangeModifier, last_direction);
            var direction = directionPicker.GetNextDirection(map, current_location);
            if (direction != VirtualMap.DirectionType.None) {
                current_location = map.CreateCorridor(current_location, direction, 1, false);
                map.FlagCellAsVisited(current_location);
                last_direction = direction; 
            }
            else {
                current_location = map.GetRandomVisitedCell(current_location);
                // An x of -1 means the map returned no visited cell; the hunt restarts from a
                // random unvisited cell, marked visited so the loop keeps progressing.
                if (current_location.x == -1) {
                    current_location = map.PickRandomUnvisitedLocation();
                    map.MarkAsVisited(current_location);
                }
            }
        }
    }
}

public class RecursiveBacktrackerDiggingMapGeneratorAlgorithm : DiggingMapGeneratorAlgorithm {

    /// <summary>
    /// Implementation of the Recursive backtracker algorithm with added non-uniform change direction probability
    /// </summary>
    /// <param name="map">Map.</param>
    public override void StartDigging(VirtualMap map, CellLocation starting_location, int directionChangeModifier) {

        var current_location = starting_location;

        map.MarkAsVisited(current_location);

        VirtualMap.DirectionType last_direction = VirtualMap.DirectionType.North;

        // Stack of positions left behind, one pushed per dig, so each dead end pops back exactly
        // one step.
        List<CellLocation> previousLocations = new List<CellLocation>();

        while (!map.AllCellsVisited) {

            //Selecting direction based on the current direction modifier
            var directionPicker = new DirectionPicker(map, current_location, directionChangeModifier, last_direction);
            var direction = directionPicker.GetNextDirection(map, current_location);
            if (direction != VirtualMap.DirectionType.None) {                
                // Pushing before moving makes the popped cell the one this corridor started from.
                previousLocations.Add(current_location);
                last_direction = direction;
                current_location = map.CreateCorridor(current_location, direction, 1, false);
                map.FlagCellAsVisited(current_location);
            }
            else {
                current_location = previousLocations[previousLocations.Count - 1];
                previousLocations.RemoveAt(previousLocations.Count - 1);
            }
        }
    }
}
