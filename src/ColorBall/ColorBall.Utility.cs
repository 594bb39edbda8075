/*
 * Basic board values and the search that finds how a ball can move. BallData and BoardPosition are
 * small mutable records with byte serialization, and BoardPosition.adjacent decides neighbours by
 * the rule's board type. BoardPositionGroups merges positions into connected groups as they are
 * added. getPath then runs a level-by-level search inside the group holding both ends to build a
 * move path.
 */
using System;

using System.Collections.Generic;

using System.IO;



using System.Windows;



using System.Windows.Controls;



namespace ColorBall
{
    class BallData
    {
	public byte x;
	public byte y;
	public byte color;

	/// <summary>
	/// Coordinates are bytes, so only the upper bounds and a zero color can fail the check; with
	/// Width 9, x 8 passes and x 9 fails.
	/// </summary>
	public bool isValid(ColorBallRule rule)
	{
	    if (x < 0 || y < 0 || color <= 0)
		return false;

	    if (x > rule.Width - 1 || y > rule.Height - 1)
		return false;

	    return true;
	}

	public BallData(byte x, byte y, byte color)
	{
	    this.x = x;
	    this.y = y;
	    this.color = color;
	}

	public bool equals(BallData b)
	{
	    if (x == b.x && y == b.y && color == b.color)
		return true;

	    return false;
	}

	public BallData clone()
	{
	    return new BallData(x, y, color);
	}

	public static BallData read(BinaryReader input)
	{
	    BallData d = new BallData(input.ReadByte(), input.ReadByte(), input.ReadByte());
	    return d;
	}

	public static void write(BallData data, BinaryWriter output)
	{
	    output.Write(data.x);
	    output.Write(data.y);
	    output.Write(data.color);
	}
    }

    class BoardPosition
    {
	public byte x;
	public byte y;

	public BoardPosition(byte x, byte y)
	{
	    this.x = x;
	    this.y = y;
	}

	public static BoardPosition read(BinaryReader input)
	{
	    BoardPosition d = new BoardPosition(input.ReadByte(), input.ReadByte());
	    return d;
	}

	public static void write(BoardPosition data, BinaryWriter output)
	{
	    output.Write(data.x);
	    output.Write(data.y);
	}

	/// <summary>
	/// Goe counts only the four orthogonal neighbours, Dao also wraps across both pairs of opposite
	/// edges, and Yuan wraps only left to right; any other type gives false. Example with Width 9:
	/// (0,3) and (8,3) differ by 8 = Width - 1, so they are adjacent under Dao and Yuan but not
	/// under Goe.
	/// </summary>
	internal bool adjacent(BoardPosition p, ColorBallRule rule)
	{
	    switch (rule.Type)
	    {
		case ColorBallType.Goe:
		    return adjacentGoe(p);
		case ColorBallType.Dao:
		    return adjacentDao(p, rule);
		case ColorBallType.Yuan:
		    return adjacentYuan(p, rule);
		default:
		    break;

	    }

	    return false;
	}

	private bool adjacentGoe(BoardPosition p)
	{
	    if (Math.Abs(x - p.x) == 1 && y == p.y)
		return true;

	    if (Math.Abs(y - p.y) == 1 && x == p.x)
		return true;

	    return false;
	}

	private bool adjacentDao(BoardPosition p, ColorBallRule rule)
	{
	    if (Math.Abs(x - p.x) == 1 && y == p.y)
		return true;

	    if (Math.Abs(y - p.y) == 1 && x == p.x)
		return true;

	    if (Math.Abs(x - p.x) == rule.Width - 1 && y == p.y)
		return true;

	    if (Math.Abs(y - p.y) == rule.Height - 1 && x == p.x)
		return true;

	    return false;
	}

	private bool adjacentYuan(BoardPosition p, ColorBallRule rule)
	{
	    if (Math.Abs(x - p.x) == 1 && y == p.y)
		return true;

	    if (Math.Abs(y - p.y) == 1 && x == p.x)
		return true;

	    if (Math.Abs(x - p.x) == rule.Width - 1 && y == p.y)
		return true;

	    return false;
	}

	public bool equals(BoardPosition p)
	{
	    if (p.x == x && p.y == y)
		return true;

	    return false;
	}

	public BoardPosition clone()
	{
	    return new BoardPosition(x, y);
	}
    }






    /// <summary>
    /// A partial path in getPath: dest is its end, and path holds the positions before it, in
    /// order.
    /// </summary>
    internal class BoardPath
    {
	public LinkedList<BoardPosition> path = new LinkedList<BoardPosition>();
	public BoardPosition dest;

	public void add(BoardPosition b)
	{
	    path.AddLast(b);
	}

	public void add(LinkedList<BoardPosition> p)
	{
	    foreach (BoardPosition b in p)
	    {
		path.AddLast(b);
	    }
	}
    }

    class BoardPositionGroup
    {
	public LinkedList<BoardPosition> mem = new LinkedList<BoardPosition>();

	/// <summary>
	/// Adds to the front, so members end up in reverse order of addition.
	/// </summary>
	public void add(BoardPosition p)
	{
	    mem.AddFirst(p);
	}

	public void add(BoardPositionGroup g)
	{
	    foreach (BoardPosition p in g.mem)
	    {
		add(p);
	    }
	}

	public bool adjacent(BoardPosition p, ColorBallRule rule)
	{
	    foreach (BoardPosition tmp in mem)
	    {
		if (p.adjacent(tmp, rule))
		    return true;
	    }

	    return false;
	}

	public bool adjacent(BoardPositionGroup g, ColorBallRule rule)
	{
	    foreach (BoardPosition p in mem)
	    {
		if (g.adjacent(p, rule))
		    return true;
	    }

	    return false;
	}

	public bool contain(BoardPosition p)
	{
	    foreach (BoardPosition tmp in mem)
	    {
		if (p.equals(tmp))
		    return true;
	    }

	    return false;
	}
    }

    class BoardPositionGroups
    {
	protected LinkedList<BoardPositionGroup> mem = new LinkedList<BoardPositionGroup>();

	/// <summary>
	/// Builds a group from b plus every existing group adjacent to it, removes those groups and
	/// puts the merged one first, so the groups stay separate connected areas. Example: groups {A}
	/// and {C}, with B touching both, become one group holding A, B and C.
	/// </summary>
	public void add(BoardPosition b, ColorBallRule rule)
	{
	    LinkedList<BoardPositionGroup> retList = new LinkedList<BoardPositionGroup>();
	    BoardPositionGroup g = new BoardPositionGroup();

	    g.add(b);
	    foreach (BoardPositionGroup tmp in mem)
	    {
		if (tmp.adjacent(b, rule))
		{
		    retList.AddLast(tmp);
		    g.add(tmp);
		}
	    }

	    foreach (BoardPositionGroup tmp in retList)
	    {
		mem.Remove(tmp);
	    }

	    mem.AddFirst(g);
	}

	/// <summary>
	/// Returns the first group holding both positions, or null when they lie in different groups.
	/// </summary>
	public BoardPositionGroup isInOneArea(BoardPosition p1, BoardPosition p2)
	{
	    foreach (BoardPositionGroup tmp in mem)
	    {
		if (tmp.contain(p1) && tmp.contain(p2))
		    return tmp;
	    }

	    return null;
	}

	/// <summary>
	/// Returns null when source and dest are in different groups. Otherwise each round extends
	/// every current path by the group positions adjacent to its end and removes those positions
	/// from the group, so the group object itself is emptied as the search goes. The first time
	/// dest is adjacent, the result is the path so far, its end, then dest; if the group runs out
	/// first, the result is empty. Example under Goe: source (0,0) and dest (2,0) on a free row
	/// give (0,0), (1,0), (2,0).
	/// </summary>
	public LinkedList<BoardPosition> getPath(BoardPosition source, BoardPosition dest, ColorBallRule rule)
	{
	    BoardPositionGroup group = isInOneArea(source, dest);
	    if (group == null)
		return null;

	    LinkedList<BoardPosition> retPath = new LinkedList<BoardPosition>();	    
	    
	    LinkedList<BoardPath> tree = new LinkedList<BoardPath>();
	    BoardPath root = new BoardPath();
	    root.dest = source;
	    tree.AddFirst(root);

	    while (true)
	    {
		if (group.mem.Count == 0)
		    break;

		LinkedList<BoardPath> nextTree = new LinkedList<BoardPath>();
		foreach (BoardPath p in tree)
		{
		    LinkedList<BoardPosition> radio = new LinkedList<BoardPosition>();
		    foreach (BoardPosition pos in group.mem)
		    {
			if (pos.adjacent(p.dest, rule))
			{
			    if (pos.equals(dest))
			    {
				retPath = p.path;
				retPath.AddLast(p.dest);
				retPath.AddLast(pos);
				return retPath;
				}
			    BoardPath tmp = new BoardPath();
			    tmp.dest = pos;
			    tmp.add(p.path);
			    tmp.add(p.dest);
			    nextTree.AddLast(tmp);

			    radio.AddLast(pos);
			}
		    }
		    
		    foreach (BoardPosition pos in radio)
		    {
			group.mem.Remove(pos);
		    }

		    tree = nextTree;
		}
	    }

	    return retPath;
	}
    }
}
