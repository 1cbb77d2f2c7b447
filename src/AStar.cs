/*
 * Grid A* pathfinding over Map cells, kept in static shared state. Start waits for Map to finish
 * loading, then fills a pool with one reusable AStarPoint per cell. MovePath resets that state,
 * closes the start, enemy-unit and exception cells, runs the recursive Search, and traces parent
 * links back into a path. The open list is a 1-based binary min-heap on Fvalue; its slot 0 holds a
 * sentinel point at coordinate zero, and reaching that sentinel means no path was found.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AStarPoint
{
	public Vector2 coordinate;
	public AStarPoint parent;
	/// <summary>
	/// F is G plus the heuristic. G is the cost from the start in tenths of a step: 10 per step, or
	/// 14 when Map.DistanceBetweenCells reports 2.
	/// </summary>
	public int Fvalue;
	public int Gvalue;
}

public class AStar : MonoBehaviour
{
	/// <summary>
	/// Recursion depth of Search, reset by each MovePath; past 300 the search gives up.
	/// </summary>
	int searchDepth = 0;
	bool isContinue = false;
	public bool isDebug = false;
	public static AStar staticScript;

	public static float totalTimeForAddOpen = 0, totalTimeForRemoveOpen = 0,
	totalTimeToAddNeighbour = 0, totalTimeToFindnearestPoint = 0, totalTimeToCalculateScore = 0;

	AStarPoint debugBestPoint;

	/// <summary>
	/// Holds one point per cell in x-major order, so cell (x, y), both 1-based, sits at
	/// (x-1)*Map.Height + (y-1).
	/// </summary>
	public static List<AStarPoint> pointPool = new List<AStarPoint>();
	/// <summary>
	/// The heap children of index i sit at 2i and 2i+1; index 0 is the sentinel.
	/// </summary>
	static List<AStarPoint> openList = new List<AStarPoint>(); //Need to be get min
	static List<AStarPoint> closeList = new List<AStarPoint>();
	/// <summary>
	/// These coordinate sets mirror the lists so membership tests take constant time.
	/// </summary>
	static HashSet<Vector2> openPointList = new HashSet<Vector2>();
	static HashSet<Vector2> closePointList = new HashSet<Vector2>();

	static float topMost, leftMost, bottomMost, rightMost;
	private static AStarPoint emptyStarPoint = new AStarPoint();

	/// <summary>
	/// MovePath indexes the pool, so it can only run after this coroutine has polled Map every 0.1
	/// s until loading ends and then built the pool.
	/// </summary>
	IEnumerator Start ()
	{
		staticScript = this;

		debugBestPoint = new AStarPoint();
		//Wait until Map class finished load
		while (!Map.staticScript.finishedLoading)
		{
			yield return new WaitForSeconds(0.1f);
		}

		InitPointPool();
	}

	/// <summary>
	/// Stores the bounds and rebuilds the pool. With Map.Height 20, cell (3, 5) is created after
	/// the 40 points of columns 1 and 2 plus 4 of column 3, so it lands at index 44, the same value
	/// GetPointByCoordinate computes.
	/// </summary>
	public static void UpdateBounds(int _topMost, int _bottomMost, int _leftMost, int _rightMost)
	{
		topMost = _topMost;
		bottomMost = _bottomMost;
		leftMost = _leftMost;
		rightMost = _rightMost;

		pointPool.Clear();
		int count = 0;
		for (int i = 1; i <= Map.Width; ++i)
		{
			for (int j = 1; j <= Map.Height; ++j)
			{
				++count;
				AStarPoint newPoint = new AStarPoint();
				newPoint.coordinate = new Vector2(i, j);
				pointPool.Add(newPoint);
			}
		}
	}

	public static void InitPointPool()
	{
		UpdateBounds(Map.Height, 1, 1, Map.Width);
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// Pooled points are reused across searches, so their parent and scores must be cleared; a null
	/// parent is how NearestWalkablePoint spots an unscored point. A fresh sentinel with F 0 and
	/// coordinate zero goes back into slot 0.
	/// </summary>
	static void ResetLists ()
	{
		openList.Clear();
		openList.Add(new AStarPoint());

		closeList.Clear();
		openPointList.Clear();
		openPointList.Add(Vector2.zero);

		closePointList.Clear();

		for (int i = 0; i < pointPool.Count; ++i)
		{
			pointPool[i].parent = null;
			pointPool[i].Gvalue = 0;
			pointPool[i].Fvalue = 0;
		}
	}

	AStarPoint GetPointByCoordinate (Vector2 coordinate)
	{
		int index = (int)((coordinate.x - 1) * Map.Height + coordinate.y - 1);
		if (index < 0 || index >= pointPool.Count)
		{
			Debug.Log(pointPool.Count);
			Debug.Log(index);
		}
		return pointPool[index];
	}

	public static List<Vector2> MovePath(Vector2 startPoint, Vector2 endPoint)
	{
		int moveCost = 0;
		return MovePath(startPoint, endPoint, null, out moveCost);
	}
	public static List<Vector2> MovePath(Vector2 startPoint, Vector2 endPoint, HashSet<Vector2> exceptionCoors)
	{
		int moveCost = 0;
		// This removes endPoint from the caller's own set, so the destination is never closed as
		// an obstacle.
		exceptionCoors.Remove(endPoint);
		return MovePath(startPoint, endPoint, null, exceptionCoors, out moveCost);
	}
	public static List<Vector2> MovePath (Vector2 startPoint, Vector2 endPoint, CharacterScript unit)
	{
		int moveCost = 0;
		return MovePath(startPoint, endPoint, unit, out moveCost);
	}
	public static List<Vector2> MovePath(Vector2 startPoint, Vector2 endPoint, CharacterScript unit, out int moveCost)
	{
		return MovePath(startPoint, endPoint, unit, new HashSet<Vector2>(), out moveCost);
	}
	public static List<Vector2> MovePath(Vector2 startPoint, Vector2 endPoint, CharacterScript unit, 
	                                     HashSet<Vector2> exceptionCoors, out int moveCost)
	{
		// All search state is static, so it is reset before every run.
		staticScript.searchDepth = 0;
		ResetLists();

		AStarPoint startStarPoint = staticScript.GetPointByCoordinate(startPoint);
		startStarPoint.Gvalue = 0; // 0 par move with unoccupy
		// The open list holds only the sentinel here, so AddClose pops nothing.
		AddClose(startStarPoint);

		if (unit != null)
		{
			// The cells of every unit on the opposing side (1 - OwnerSide) are closed, so the path
			// routes around them.
			for (int i = 0; i < GameModel.Units[1 - unit.OwnerSide].Count; ++i)
			{
				AStarPoint playerPoint = staticScript.GetPointByCoordinate(GameModel.Units[1 - unit.OwnerSide][i].CurrentCoor);
				playerPoint.Gvalue = 0; // 0 par move with unoccupy
				AddClose(playerPoint);
			}
		}

		exceptionCoors.Remove(endPoint);
		foreach (Vector2 coor in exceptionCoors)
		{
			AStarPoint exceptionStarPoint = staticScript.GetPointByCoordinate(coor);
			exceptionStarPoint.Gvalue = 0; // 0 par move with unoccupy
			AddClose(exceptionStarPoint);
		}

		AStarPoint endStarPoint = staticScript.GetPointByCoordinate(endPoint);

		endStarPoint = Search(startStarPoint, endPoint);
		// This is integer division: two straight steps and one diagonal give G 34, so moveCost is
		// 3.
		moveCost = endStarPoint.Gvalue / 10;
		// Search returns the sentinel when it hits the depth cap or empties the open list.
		if (endStarPoint.coordinate == Vector2.zero)
		{
			moveCost = 9999;
			return null;
		}

		List<Vector2> pathResult = new List<Vector2>();

		// Traceback if not add abstacle to close list before
		while (endStarPoint.coordinate != startPoint)
		{
			pathResult.Add(endStarPoint.coordinate);
			endStarPoint = endStarPoint.parent;
		}
		pathResult.Reverse();

		return pathResult;
	}

	/// <summary>
	/// Frames a box 10 cells beyond both points. Start (3, 5) and end (8, 2) give left -7, right
	/// 18, top 15, bottom -8.
	/// </summary>
	static void UpdateBoundaries (Vector2 startPoint, Vector2 endPoint)
	{
		int verticalOffset = 10;
		int horizontalOffset = 10;
		if (startPoint.x < endPoint.x)
		{
			leftMost = startPoint.x - verticalOffset;
			rightMost = endPoint.x + verticalOffset;
		}
		else
		{
			leftMost = endPoint.x - verticalOffset;
			rightMost = startPoint.x + verticalOffset;
		}
		
		if (startPoint.y < endPoint.y)
		{
			topMost = endPoint.y + horizontalOffset;
			bottomMost = startPoint.y - horizontalOffset;
		}
		else
		{
			topMost = startPoint.y + horizontalOffset;
			bottomMost = endPoint.y - horizontalOffset;
		}
	}
	
	/// <summary>
	/// Gets in-bounds walkable neighbours from Map. Those not yet open and without a parent get the
	/// center as parent and are scored. Returns the ones not closed whose G is under 10000.
	/// </summary>
	static List<AStarPoint> NearestWalkablePoint(AStarPoint centerAStarPoint, Vector2 endPoint)
	{
		Vector2 centerPoint = centerAStarPoint.coordinate;
		
		List<AStarPoint> result = new List<AStarPoint>();
		List<Vector2> nearestCells = Map.staticScript.GetNearestWalkableCells(centerPoint, topMost, leftMost, bottomMost, rightMost);

		// If nearest cell is in open or close, set new parent, if equal f then no change
		foreach (Vector2 cell in nearestCells)
		{
			AStarPoint cellPoint = staticScript.GetPointByCoordinate(cell);
			if (!openPointList.Contains(cell) && cellPoint.parent == null)
			{
				cellPoint.parent = centerAStarPoint;
				int[] scores = PathScore(cell, cellPoint.parent, endPoint);
				cellPoint.Fvalue = scores[0];
				cellPoint.Gvalue = scores[1];
			}
			if (!closePointList.Contains(cell) && cellPoint.Gvalue < 10000) // AddNeighbours is recursive, 
				// so when nearest cells be closed, they dont need to be open, because it already exists in close
			{
				result.Add(cellPoint);
			}
		}
		return result;
	}

	/// <summary>
	/// Returns {F, G}. With parent G 20, a diagonal step and distance 3 to the end, G is 34, H is
	/// 30 and F is 64.
	/// </summary>
	static int[] PathScore (Vector2 currentPoint, AStarPoint parent, Vector2 endPoint)
	{
		int stepCost = 10; // newly added h, parent g
		if (Map.DistanceBetweenCells(currentPoint, parent.coordinate) == 2)
		{
			stepCost = 14;
		}
		int Gvalue = parent.Gvalue + stepCost;
		int Hvalue = 10 * Map.DistanceBetweenCells(currentPoint, endPoint);
		int Fvalue = Gvalue + Hvalue;
		
		int[] scores = {Fvalue, Gvalue};
		return scores;
	}

	/// <summary>
	/// Appends, then sifts up by swapping with i/2; the sentinel's F of 0 stops the climb at index
	/// 1.
	/// </summary>
	static void AddOpen(AStarPoint pointToAdd)
	{
		openList.Add(pointToAdd);
		openPointList.Add(pointToAdd.coordinate);
		int i = openList.Count - 1;
		int j = i / 2;

		while (openList[j].Fvalue > openList[i].Fvalue)
		{
			AStarPoint swap = openList[j];
			openList[j] = openList[i];
			openList[i] = swap;

			i = j;
			j = i / 2;
		}
	}

	/// <summary>
	/// Pops the root at index 1. With at most two real entries, RemoveAt(1) shifts the other one
	/// into the root. Otherwise the last entry replaces the root and sinks toward its smaller child
	/// until neither child is smaller.
	/// </summary>
	static void RemoveOpen()
	{
		if (openList.Count <= 3)
		{
			openPointList.Remove(openList[1].coordinate);
			openList.RemoveAt(1);
		}
		else 
		{
			openPointList.Remove(openList[1].coordinate);
			openList[1] = openList[openList.Count - 1];
			openList.RemoveAt(openList.Count - 1);
			
			int i = 1;
			int j = i * 2;
			int k = i * 2 + 1;
			
			int swapIndex = j;
			if (k < openList.Count && openList[j].Fvalue > openList[k].Fvalue)
			{ 
				swapIndex = k;
			}
			
			bool isEnd = openList[swapIndex].Fvalue >= openList[i].Fvalue;
			
			while (!isEnd)
			{
				AStarPoint swap = openList[swapIndex];
				openList[swapIndex] = openList[i];
				openList[i] = swap;
				
				i = swapIndex;
				
				j = i * 2;
				k = i * 2 + 1;
				
				swapIndex = j;
				if (j >= openList.Count)
				{
					isEnd = true;
				}
				else if (k >= openList.Count)
				{
					swapIndex = j;
				}
				else if ( openList[j].Fvalue > openList[k].Fvalue)
				{ 
					swapIndex = k;
				}
				
				if (!isEnd && (openList[swapIndex].Fvalue >= openList[i].Fvalue))
				{ 
					isEnd = true;
				}
			}
		}
	}

	/// <summary>
	/// Pops the heap root whenever a real entry exists. Search's call passes openList[1], so the
	/// popped root is the point being closed.
	/// </summary>
	static void AddClose(AStarPoint pointToAdd)
	{
		if (openList.Count > 1)
		{
			RemoveOpen();
		}
		closeList.Add(pointToAdd);
		closePointList.Add(pointToAdd.coordinate);
	}

	/// <summary>
	/// Adds one recursion level per expanded point. Neighbours not yet open are opened, returning
	/// at once if one is endPoint; open ones are reparented when the current point gives a cheaper
	/// G. Then the cheapest open point is closed and expanded next.
	/// </summary>
	static AStarPoint Search(AStarPoint currentPoint, Vector2 endPoint)
	{
		++staticScript.searchDepth;

		// Impossbile to move because too far, or because character isnt movable to that point
		if (staticScript.searchDepth > 300)
		{
			return openList[0];
		}

		List<AStarPoint> nearestPoints = NearestWalkablePoint(currentPoint, endPoint);

		foreach (AStarPoint point in nearestPoints)
		{
			if (!openPointList.Contains(point.coordinate))
			{
				if (point.coordinate == endPoint)
				{
					return point;
				}
				AddOpen(point);
			}
			else
			{
				//Recalculate ParentPoint if needed
				int[] scores = PathScore(point.coordinate, currentPoint, endPoint);
				// Reparents when the current point offers a cheaper G, then sifts the lowered F up.
				if (scores[1] < point.Gvalue)
				{
					point.parent = currentPoint;
					point.Fvalue = scores[0];
					point.Gvalue = scores[1];
					int i = openList.IndexOf(point);
					// Sifts the lowered F up in place, the same way AddOpen does.
					while (openList[i / 2].Fvalue > openList[i].Fvalue)
					{
						openList[i] = openList[i / 2];
						openList[i / 2] = point;
						i /= 2;
					}
				}
			}
		}
		
		// If only the sentinel remains, it is closed here and returned below as failure.
		AStarPoint toClosePoint = openList[0];
		if (openList.Count >= 2)
		{
			toClosePoint = openList[1];
		}
		AddClose(toClosePoint);

		if (toClosePoint.coordinate == endPoint)
		{
			return toClosePoint;
		}
		if (toClosePoint.coordinate == Vector2.zero)
		{
			return toClosePoint;
		}
		return Search(toClosePoint, endPoint);
	}

	void OnGUI ()
	{
		if (isDebug)
		{
			if (GUI.Button(new Rect(Screen.width * 0.7f, Screen.height * 0.9f, Screen.width * 0.1f, Screen.height * 0.1f), "Next"))
			{
				isContinue = true;
			}
		}
	}
}
