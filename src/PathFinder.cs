/*
 * Finds routes on a fixed grid with an A* search over eight-way moves. FindPath and FindDataPath
 * both run FindPathInner, which snaps start and goal to the grid and expands the cheapest open
 * node from a binary min-heap ordered by totalCostEstimate. It asks a PathFinderControls for tile,
 * step and goal-distance costs, and the chosen node is then walked back through its origin links.
 * The node grid is built once and reused, and a per-search hash marks which nodes belong to the
 * current search instead of resetting them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PathFinder
{
    public enum NodeState
    {
		Unvisited, 
		Open, 
		Closed
    }

    public class PathNode
    {
		public readonly int x;
		public readonly int y;
		/// <summary>
		/// Equals the current search's hash once the node has been reached in that search;
		/// otherwise its other fields are stale.
		/// </summary>
		public int hash;
		public NodeState state;
		public float distanceToGoal;
		public float startToHereCost;
		public float totalCostEstimate;
		/// <summary>
		/// Tile cost from the controls, computed once per search.
		/// </summary>
		public float cost;
		public PathNode origin;
		/// <summary>
		/// Number of steps from the start, used to size the output list.
		/// </summary>
		public int pathIndex;
		/// <summary>
		/// Position in the open heap, kept in sync by every swap so that Update can find the node.
		/// </summary>
		public int heapIndex;

		public TileContainer data;

		public PathNode(int x, int y, TileContainer data)
		{
			this.x = x;
			this.y = y;
			this.data = data;
		}
    }

   	public class PathNodeHeap
    {
		private PathNode[] data;
		private int size;

		public PathNodeHeap(int capacity = 32)
		{
			data = new PathNode[capacity];
		}

		public int Size
		{
			get
			{
				return size;
			}
		}

		public void Clear()
		{
			size = 0;
		}

		public void Insert(PathNode item)
		{
			// Capacity doubles when full: 32, 64, 128.
			if (size == data.Length)
			{
				Resize();
			}
			data[size] = item;
			item.heapIndex = size;
			HeapifyUp(size);
			++size;
		}
		
		public PathNode Pop()
		{
			// Pop needs a non-empty heap; the last node moves to the root and sinks.
			PathNode pop = data[0];
			--size;
			data[0] = data[size];
			data[0].heapIndex = 0;
			HeapifyDown(0);
			return pop;
		}

		public void Update(PathNode node)
		{
			// After a cost change, only one of the two moves has any effect.
			HeapifyUp(node.heapIndex);
			HeapifyDown(node.heapIndex);
		}

		private void Resize()
		{
			PathNode[] bigger = new PathNode[data.Length * 2];
			Array.Copy(data, 0, bigger, 0, data.Length);
			data = bigger;
		}
		
		private void HeapifyUp(int childIdx)
		{
			while(childIdx > 0)
			{
				int parentIdx = (childIdx - 1) >> 1;
				int compare = data[childIdx].totalCostEstimate.CompareTo(data[parentIdx].totalCostEstimate);//max heap: a.CompareTo(b) == +1, min heap: a.CompareTo(b) == -1
				if(compare < 0)
				{
					PathNode temp = data[parentIdx];
					data[parentIdx] = data[childIdx];
					data[parentIdx].heapIndex = parentIdx;
					data[childIdx] = temp;
					data[childIdx].heapIndex = childIdx;
					childIdx = parentIdx;
				}
				else
				{
					break;
				}
			}
		}
		
		private void HeapifyDown(int parentIdx)
		{
			while(true)
			{
				int lChildIdx = parentIdx + parentIdx + 1;
				int rChildIdx = lChildIdx + 1;
				int bestChild = parentIdx;

				// A missing child compares as larger, so it is never chosen.
				int compareL = lChildIdx >= size ? 1 : data[lChildIdx].totalCostEstimate.CompareTo(data[bestChild].totalCostEstimate);
				if(compareL < 0)
				{
					bestChild = lChildIdx;
				}
				int compareR = rChildIdx >= size ? 1 : data[rChildIdx].totalCostEstimate.CompareTo(data[bestChild].totalCostEstimate);
				if(compareR < 0)
				{
					bestChild = rChildIdx;
				}

				if(bestChild != parentIdx)
				{
					PathNode temp = data[parentIdx];
					data[parentIdx] = data[bestChild];
					data[parentIdx].heapIndex = parentIdx;
					data[bestChild] = temp;
					data[bestChild].heapIndex = bestChild;
					parentIdx = bestChild;
				}
				else
				{
					break;
				}
			}
		}
    }	
	
	protected int width;
	protected int height;
	protected PathNode[,] nodes;
	/// <summary>
	/// Incremented for each search, so nodes with an older hash count as unvisited.
	/// </summary>
	protected int currentHash = 0;
	/// <summary>
	/// Starting offset for rotating the order in which neighbours are examined.
	/// </summary>
	public int Seed = 0;
	
	private PathNodeHeap open = new PathNodeHeap(32);

	public PathFinder(int width, int height)
	{
		this.width = width;
		this.height = height;
		
		// Width and height must each be at least 3.
		if (width <= 2 || height <= 2)
		{
			throw new Exception("Map size too small.");
		}
	}

	public void Init()
	{
		// Nodes are built on first use only, and their tile data is fixed from then on.
		if (nodes != null)
		{
			return;
		}

		nodes = new PathNode[width, height];
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				nodes[i, j] = new PathNode(i, j, GetTileData(i, j));
			}
		}
	}

	protected virtual TileContainer GetTileData(int x, int y)
    {
		return new TileContainer(x, y);
    }

	public virtual List<Vector2> FindPath(Vector2 start, Vector2 goal, PathFinderControls parameters)
	{
		PathNode node = FindPathInner(start, goal, parameters);
		if (node != null)
		{
			// Nodes are prepended while following the origin links back, so the list runs from
			// start to goal.
			List<Vector2> path = new List<Vector2>(node.pathIndex + 1);
			do
			{
				path.Insert(0, parameters.GetPosition(node.data));
				node = node.origin;
			} while (node != null);
			return path;
		}
		return null;
	}

	public virtual List<TileContainer> FindDataPath(Vector2 start, Vector2 goal, PathFinderControls parameters)
	{
		PathNode node = FindPathInner(start, goal, parameters);
		if (node != null)
		{
			List<TileContainer> path = new List<TileContainer>();
			do
			{
				path.Add(node.data);
				node = node.origin;
			} while (node != null);
			path.Reverse();
			return path;
		}
		return null;
	}

	private PathNode FindPathInner(Vector2 start, Vector2 goal, PathFinderControls parameters)
	{
		Init();
		// Positions are rounded and clamped onto the grid, so (-1.3, 12.6) on a 10 by 10 grid
		// becomes (0, 9).
		start = RoundClamp(start);
		goal = RoundClamp(goal);

		currentHash++;
		open.Clear();

		PathNode start_node = nodes[(int)start.x, (int)start.y];
		PathNode goal_node = nodes[(int)goal.x, (int)goal.y];
		start_node.hash = currentHash;
		start_node.startToHereCost = 0f;
		start_node.distanceToGoal = parameters.GetDistToGoal(start_node.data, goal_node.data);
		start_node.totalCostEstimate = start_node.distanceToGoal;
		start_node.cost = 0;
		start_node.pathIndex = 0;
		start_node.origin = null;
		open.Insert(start_node);

		PathNode[] neighbours = new PathNode[8];

		int seed = Seed;

		while (open.Size > 0)
		{
			PathNode node = open.Pop();
			if (node == goal_node)
			{
				return node;
			}
			else if (parameters.AcceptEnRouteTile(node.data, goal_node.data))
			{
				return node;
			}

			node.hash = currentHash;
			node.state = NodeState.Closed;

			// Advancing the seed on each expansion rotates which neighbour is tried first.
			seed++;

			int neighbourCount = GetNeighbours(neighbours, node);
			for (int i = 0; i < neighbourCount; i++)
			{
				PathNode neighbour = neighbours[(i + seed) % neighbourCount];
				// hash the node, set the default state and calculate the tile cost the first time
				if (neighbour.hash != currentHash)
				{
					neighbour.hash = currentHash;
					neighbour.state = NodeState.Unvisited;
					neighbour.cost = parameters.GetTileCost(neighbour.data);
					// Tiles priced at float.MaxValue are closed at once and never entered.
					if (neighbour.cost == float.MaxValue)
					{
						neighbour.state = NodeState.Closed;
					}
				}
				// process the node		
				if (neighbour.state == NodeState.Closed)
				{
					continue;
				}
				// A candidate cost is step distance plus tile cost. The passing cost is added only
				// when the candidate could improve, and the second test rechecks with it included.
				// For example, g 5, diagonal 1.414, tile 0.5 and passing 20 give 26.914.
				float startToHereCost = node.startToHereCost + parameters.GetDistToNeighbour(node.data, neighbour.data) + neighbour.cost;
				if (neighbour.state == NodeState.Unvisited || startToHereCost < neighbour.startToHereCost)
				{
					startToHereCost += parameters.GetPassingCost(node.data, neighbour.data);
				}
				if (neighbour.state == NodeState.Unvisited || startToHereCost < neighbour.startToHereCost)
				{
					if (neighbour.state == NodeState.Unvisited)
					{
						// The goal estimate is computed once, on first discovery.
						neighbour.distanceToGoal = parameters.GetDistToGoal(neighbour.data, goal_node.data);
					}
					neighbour.startToHereCost = startToHereCost;
					neighbour.totalCostEstimate = startToHereCost + neighbour.distanceToGoal;
					neighbour.pathIndex = node.pathIndex + 1;
					neighbour.origin = node;
					// An open node is reordered in place, while an unvisited one is inserted.
					if (neighbour.state == NodeState.Open)
					{
						open.Update(neighbour);
					}
					else
					{
						open.Insert(neighbour);
						neighbour.state = NodeState.Open;
					}
				}
			}

		}
		return null; // There is no route
	}	

	private Vector2 RoundClamp(Vector2 pos)
	{
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		if (pos.x < 0)
		{
			pos.x = 0;
		}
		else if (pos.x >= width)
		{
			pos.x = width-1;
		}
		if (pos.y < 0)
		{
			pos.y = 0;
		}
		else if (pos.y >= height)
		{
			pos.y = height-1;
		}
		return pos;
	}

	protected virtual int GetNeighbours(PathNode[] neighbours, PathNode node)
	{
		// Fills up to eight in-bounds neighbours into the reused array and returns how many there
		// are; a corner node gives 3.
		int count = 0;
		int w = width - 1;
		int h = height - 1;
		if (node.x > 0)
		{
			neighbours[count++] = nodes[node.x - 1, node.y];
			if (node.y > 0)
			{
				neighbours[count++] = nodes[node.x - 1, node.y - 1];
			}
			if (node.y < h)
			{
				neighbours[count++] = nodes[node.x - 1, node.y + 1];
			}
		}
		if (node.y > 0)
		{
			neighbours[count++] = nodes[node.x, node.y - 1];
		}
		if (node.y < h)
		{
			neighbours[count++] = nodes[node.x, node.y + 1];
		}
		if (node.x < w)
		{
			neighbours[count++] = nodes[node.x + 1, node.y];
			if (node.y > 0)
			{
				neighbours[count++] = nodes[node.x + 1, node.y - 1];
			}
			if (node.y < h)
			{
				neighbours[count++] = nodes[node.x + 1, node.y + 1];
			}
		}
		return count;
    }
}
