/// <summary>
/// Holds only the root node; the rest of the tree hangs off each node's left and right children.
/// </summary>
public class BSPTree {
    public BSPTreeNode root;
}

public class BSPTreeNode {
    public BSPTreeNodeBounds areaBounds;                //Area in the map the current node of the BST represents

    public BSPTreeNodeBounds roomBounds;                //Smaller area of the node in which a room can be created    

    public BSPSplitDirection splitDirection;            //Flag to determine what kind of split was done in the region

    public BSPTreeNode left;                            //Child for the left region from the splitting

    public BSPTreeNode right;                           //Child for the right region from the splitting

    public BSPTreeNode(int min_x, int min_y, int max_x, int max_y) {
        areaBounds = new BSPTreeNodeBounds(min_x, min_y, max_x, max_y);
    }    
}

public class BSPTreeNodeBounds {
	public int min_x;
	public int min_y;
	public int max_x;
	public int max_y;

    public BSPTreeNodeBounds(int min_x, int min_y, int max_x, int max_y) {
        this.min_x = min_x;
        this.min_y = min_y;
        this.max_x = max_x;
        this.max_y = max_y;
    }

    /// <summary>
    /// Halves the location before testing, so bounds are in half-coordinates and max is exclusive.
    /// E.g. (7,4) gives (3,2), which lies inside X[0,4] Y[0,3].
    /// </summary>
    public bool Contain (CellLocation l) {
        int x = l.x / 2;
        int y = l.y / 2;
        return (min_x <= x && x < max_x && min_y <= y && y < max_y);
    }

    public override string ToString() {
        return "X["+min_x+","+max_x+"] Y["+min_y+","+max_y+"]";
    }
}
