using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places rooms over already dug floor cells, then opens doors from each room into corridors or
/// other rooms.
/// </summary>
public class DiggingRoomGenerator {

    private int minRooms;
    private int maxRooms;
    private int minRoomWidth;
    private int maxRoomWidth;
    private int minRoomHeight;
    private int maxRoomHeight;
    private bool forceRoomTransversal;
    private int doorsDensityModifier;

    public void SetParameters(int minRooms, int maxRooms, int minRoomWidth, int maxRoomWidth, int minRoomHeight, int maxRoomHeight, bool forceRoomTransversal, int doorsDensityModifier) {
        this.minRooms = minRooms;
        this.maxRooms = maxRooms;
        this.minRoomWidth = minRoomWidth;
        this.maxRoomWidth = maxRoomWidth;
        this.minRoomHeight = minRoomHeight;
        this.maxRoomHeight = maxRoomHeight;
        this.forceRoomTransversal = forceRoomTransversal;
        this.doorsDensityModifier = doorsDensityModifier;
    }

    /// <summary>
    /// Checks the dimensions of the rooms against the map dimensions and warns about the max room dimensions that would fit
    /// </summary>
    /// <param name="map">Map.</param>
    private void CheckDimensions(VirtualMap map) {

        // The shrunk values stay local to this method; only the warnings leave it.
        int boundMaxRoomWidth = minRoomWidth;
        int currentMaxRoomWidth = maxRoomWidth;
        int boundMaxRoomHeight = minRoomHeight;
        int currentMaxRoomHeight = maxRoomHeight;

        // Decrease the max room width and height if they are too big comparing to its min values, 
        // until the combined area of all the rooms is not bigger than the area of the map
        int iteration = 0;
        // The right side counts cells in half-coordinates. E.g. Width 21 and Height 15 give 10 * 7
        // = 70, so 4 rooms of 5x5 (100) keep shrinking.
        while ((currentMaxRoomHeight > boundMaxRoomHeight || currentMaxRoomWidth > boundMaxRoomWidth) && currentMaxRoomHeight * currentMaxRoomWidth * maxRooms > (map.Width - 1) / 2 * ((map.Height - 1) / 2)) {

            // Alternate on iterations between decreasing height or width
            if (iteration % 2 == 0 && currentMaxRoomHeight > boundMaxRoomHeight) {
                currentMaxRoomHeight--;
                Debug.LogWarning("Map is too small. Decreasing max room height to " + currentMaxRoomHeight);
            }
            else {
                currentMaxRoomWidth--;
                Debug.LogWarning("Map is too small. Decreasing max room width to " + currentMaxRoomWidth);
            }
            iteration++;
            if (currentMaxRoomHeight == 2 && boundMaxRoomHeight == 2)
                break;
        }
    }

    /// <summary>
    /// Creates the rooms in the specified map.
    /// </summary>
    /// <param name="map">Map.</param>
    public void CreateRooms(VirtualMap map) {
        RoomGenerator roomGenerator = new RoomGenerator();

        int totalRooms = DungeonGenerator.Random.Instance.Next(minRooms, maxRooms);
        CheckDimensions(map);
        map.rooms = new List<VirtualRoom>();
        for (int i = 0; i < totalRooms; i++) {
            VirtualRoom room = CreateRoom(map, roomGenerator);
            if (room != null) {
                // Rooms that fail are skipped, so sequentialId always equals the room's index in
                // map.rooms.
                room.sequentialId = map.rooms.Count;
                map.rooms.Add(room);
            }
        }
    }

    private VirtualRoom CreateRoom(VirtualMap map, RoomGenerator roomGenerator) {
        var width = DungeonGenerator.Random.Instance.Next(minRoomWidth, maxRoomWidth);
        var height = DungeonGenerator.Random.Instance.Next(minRoomHeight, maxRoomHeight);

        // The (0,0) corner is only a placeholder; PickBestRoomLocation always overwrites it.
        var room = new VirtualRoom(width, height, new CellLocation(0, 0));

        PickBestRoomLocation(map, room);

        // May return null; such a room gets no doors and is not added.
        VirtualRoom created_room = roomGenerator.CreateRoom(map, width, height, room);

        if (created_room != null) {
            CreateDoors(map, created_room, roomGenerator);
        }


        return created_room;
    }

    /// <summary>
    /// Picks the best room location for a room that will yield the best results.
    /// 
    /// The candidates for best location are iterated and for each, a score is computed considering
    /// whether is a location that if selected will join two or more corridors, or will create double walls, 
    /// by using the <see cref="VirtualMap.HasAdjacentFloor"/> and <see cref="VirtualMap.IsSurroundedByWalls"/>, 
    /// depending on the algorithm's option <see cref="DiggingRoomGenerator.forceRoomTransversal"/>  
    /// This is done by going over all the cells corresponding to a room with the current candidate as source
    /// location and computing an aggregate score incremented with the scores of each independent cell.
    /// 
    /// When a candidate with lower score than the previously selected one is found, it becomes the currently selected one.
    /// At the end of the iteration, the best option is selected randomly among the candidates.
    /// </summary>
    /// <param name="map"></param>
    /// <param name="r"></param>
    /// <returns></returns>
    private void PickBestRoomLocation(VirtualMap map, VirtualRoom r) {
            
        // Lower scores are better. This start value lets the first score become the best.
        int lastScore = 1000000;
        int currentScore;
        List<CellLocation> finalCandidates = new List<CellLocation>();
        
        // Loops over a copy, so the loop is not affected by changes to map.floorCells.
        foreach (CellLocation location in new List<CellLocation>(map.floorCells)) {
            r.leftCorner = location;
            if (IsRoomLocationValid(map, r)) {
                currentScore = 0;
                //iterate over all cells that link the current candidate with the right and bottom extremities of the room
                for (int cellX = 0; cellX < r.Width; cellX++) {
                    for (int cellY = 0; cellY < r.Height; cellY++) {
                        // Room cell (cellX, cellY) sits 2 * cell from the corner. E.g. a 3x2 room
                        // at (1,1) covers x 1,3,5 and y 1,3.
                        CellLocation cellLocation = new CellLocation(r.leftCorner.x + 2 * cellX, r.leftCorner.y + 2 * cellY);

                        // Walled-in cells next to floor add a small cost.
                        if(map.IsSurroundedByWalls(cellLocation) && map.HasAdjacentFloor(cellLocation))
                        {
                            currentScore++;
                        }

                        bool isFloor = map.IsFloor(cellLocation);
                        // Costs 3 for each cell on existing floor, or off it when
                        // forceRoomTransversal is set.
                        if(!this.forceRoomTransversal & isFloor)
                        {
                            currentScore += 3;
                        }
                        else if(this.forceRoomTransversal && !isFloor)
                        {
                            currentScore += 3;
                        }

                        if(map.IsRoomFloor(cellLocation))
                        {
                            // Landing on another room's floor costs far more than anything else,
                            // so overlap is only picked when nothing else fits.
                            currentScore += 100;
                        }
                    }
                }

                // Equal scores are gathered and one is drawn at random below.
                if (currentScore <= lastScore) {
                    if (currentScore == lastScore) {
                        finalCandidates.Add(location);
                    }
                    else if (currentScore < lastScore) {
                        lastScore = currentScore;
                        finalCandidates.Clear();
                        finalCandidates.Add(location);
                    }   
                }
            }
        }
        
        if (finalCandidates.Count == 0) {
            // (-1,-1) marks that no valid location was found; it is still passed on to
            // RoomGenerator.CreateRoom.
            r.leftCorner = new CellLocation(-1, -1);
            return;
        }
        r.leftCorner = finalCandidates[DungeonGenerator.Random.Instance.Next(0, finalCandidates.Count - 1)];
    }

    /// <summary>
    /// Checks if the current room can fit inside the dungeon, starting from the room's top left corner
    /// </summary>
    /// <param name="map"></param>
    /// <param name="r"></param>
    /// <returns></returns>
    public bool IsRoomLocationValid(VirtualMap map, VirtualRoom r) {
        for (int cellX = 0; cellX < r.Width; cellX++) {

            for (int cellY = 0; cellY < r.Height; cellY++) {
                CellLocation cellLocation = new CellLocation(r.leftCorner.x + 2 * cellX, r.leftCorner.y + 2 * cellY);
                // Every room cell must already be a floor cell, or the corner is rejected.
                if (map.floorCells.Contains(cellLocation) == false)
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Goes around the perimeter of the room determining valid locations for doors
    /// </summary>
    /// <param name="map">Map.</param>
    /// <param name="r">Room</param>
    /// <param name="roomGenerator">Room generator.</param>
    public void CreateDoors(VirtualMap map, VirtualRoom r, RoomGenerator roomGenerator) {

        List<CellLocation> perimeter_floor_cells = new List<CellLocation>();

        //Select the perimeter of the room
        for (int cellX = 0; cellX < r.Width; cellX++) {
            for (int cellY = 0; cellY < r.Height; cellY++) {

                // For a room one cell wide or high, every cell counts as perimeter.
                if (cellX == 0 || cellY == 0 || cellX == r.Width - 1 || cellY == r.Height - 1) {
                    CellLocation cellLocation = new CellLocation(r.leftCorner.x + 2 * cellX, r.leftCorner.y + 2 * cellY);

                    perimeter_floor_cells.Add(cellLocation);
                }
            }
        }

        List<CellLocation> doorLocations = new List<CellLocation>();
        List<CellLocation> startDoorLocations = new List<CellLocation>();
        List<VirtualMap.DirectionType> doorDirections = new List<VirtualMap.DirectionType>();

        //Check all the neighbours of the cells in the perimeter
        foreach (CellLocation floor_loc in perimeter_floor_cells) {
            foreach (var direction in map.directions) {
                CellLocation neighbour = map.GetNeighbourCellLocation(floor_loc, direction);
                CellLocation target_loc = map.GetTargetLocation(floor_loc, direction);

                // A door candidate needs a target inside the map, a wall between, and a target
                // that is not walled in.
                if (!map.LocationIsOutsideBounds(target_loc) && map.GetCell(neighbour).IsWall() && !map.IsSurroundedByWalls(target_loc)) {
                    doorLocations.Add(target_loc);
                    startDoorLocations.Add(floor_loc);
                    doorDirections.Add(direction);
                }
            }
        }

        // Holds candidates not yet known to be connected. Such a candidate always gets a door;
        // others only when Next(0,100) falls below doorsDensityModifier, which works as a
        // percentage.
        var doorLocationsToCheck = new List<CellLocation>(doorLocations);

        //Create real corrridors from all the door cells
        for (int l = 0; l < doorLocations.Count; l++) {
            var roomExitPoint = doorLocations[l];
            if (doorLocationsToCheck.Contains(roomExitPoint) || DungeonGenerator.Random.Instance.Next(0, 100) < doorsDensityModifier) {
                CreateDoor(map, r, roomGenerator, startDoorLocations[l], roomExitPoint, doorDirections[l]);
                doorLocationsToCheck.Remove(roomExitPoint);

                // Runs backwards because items are removed while looping.
                for (int j = doorLocationsToCheck.Count - 1; j >= 0; j--) {
                    var nextRoomLocation = doorLocationsToCheck[j];
                    // Candidates already reachable from this exit lose their guaranteed door.
                    if (map.ExistsPathBetweenLocations(roomExitPoint, nextRoomLocation)) {
                        doorLocationsToCheck.Remove(nextRoomLocation);
                    }
                }
                
            }
        }
    }
    
    /// <summary>
    /// General method helper for creating a door
    /// </summary>
    /// <param name="map">Map.</param>
    /// <param name="r">Room.</param>
    /// <param name="roomGenerator">Room generator.</param>
    /// <param name="start_floor_loc">Start floor location.</param>
    /// <param name="end_floor_loc">End floor location.</param>
    /// <param name="direction">Direction.</param>
    private void CreateDoor(VirtualMap map, VirtualRoom r, RoomGenerator roomGenerator, CellLocation start_floor_loc, CellLocation end_floor_loc, VirtualMap.DirectionType direction) {
        var wall_loc = map.GetNeighbourCellLocation(start_floor_loc, direction);
        // Opens a door into another room when the target is room floor, otherwise into a corridor.
        if (map.IsRoomFloor(end_floor_loc)) {
            roomGenerator.OpenRoomDoor(map, r, start_floor_loc, end_floor_loc, wall_loc, direction);
        }
        else {
            roomGenerator.OpenCorridorDoor(map, r, start_floor_loc, end_floor_loc, wall_loc, direction);
        }
    }
}
