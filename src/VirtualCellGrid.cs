/*
 * A serializable two-dimensional grid of VirtualCell, stored as an array of inner array objects.
 * Unity can serialize this form, unlike a multidimensional or directly nested array. Indexing [i,
 * j] reads column array i, then cell j. Enumeration uses the stored sizes and yields cells with i
 * as the outer loop and j as the inner loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class VirtualCellGrid : IEnumerable<VirtualCell>
{
    [SerializeField]
    private VirtualCellArray[] grid;

    /// <summary>
    /// Serialized with the grid, because enumeration relies on them.
    /// </summary>
    [SerializeField]
    private int size_x;
    [SerializeField]
    private int size_y;

    public VirtualCellGrid(int size_x, int size_y)
    {
        this.size_x = size_x;
        this.size_y = size_y;
        // The first index ranges over size_x. Each inner array holds size_y cells, which start at
        // their default value.
        grid = new VirtualCellArray[size_x];
        for (int i = 0; i < size_x; i++)
        {
            grid[i] = new VirtualCellArray(size_y);
        }
    }

    [System.Serializable]
    private class VirtualCellArray
    {
        [SerializeField]
        private VirtualCell[] array;

        public VirtualCellArray(int size)
        {
            array = new VirtualCell[size];
        }

        public VirtualCell this[int i]
        {
            get
            {
                // An index past the end is logged before the access, and the access then still
                // throws IndexOutOfRangeException.
                if(i >= array.Length)
                {
                    Debug.Log((i + " " + array.Length));
                }
                return array[i];
            }
            set
            {
                array[i] = value;
            }
        }
    }

    public VirtualCell this[int i, int j]
    {
        get
        {
            return grid[i][j];
        }
        set
        {
            grid[i][j] = value;
        }
    }

    public IEnumerator<VirtualCell> GetEnumerator()
    {
        for (int i = 0; i < size_x; i++)
        {
            for (int j = 0; j < size_y; j++)
            {
                // For a 2 x 3 grid the order is [0,0], [0,1], [0,2], [1,0], [1,1], [1,2].
                yield return grid[i][j];
            }
        }
     }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
