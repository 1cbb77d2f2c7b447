/*
 * Fills a rectangular room with randomly placed obstacles once Map.OnMapFinishedLoading fires.
 * Init turns the min and max points into a grid rectangle, registers its cells in Map.IndoorCoors
 * and keeps a list of free cells that excludes the doors. For each indoor obstacle type,
 * RandomObstacle rolls a chance, picks a random spot and checks the footprint against the free
 * cells and the wall or corner rules. A placement is kept only if A* still finds a path between
 * consecutive doors; accepted cells leave the free list and the obstacle prefab is loaded and
 * instantiated.
 */
using UnityEngine;
using System.Collections.Generic;

public class Room : MonoBehaviour {

	public Transform minPoint, maxPoint;
	Vector2 minCoor, maxCoor;
	public  Transform[] doorPoints;
	Vector2[] doorCoors;
	/// <summary>
	/// Cells still open for obstacles; doors and placed footprints are removed from it.
	/// </summary>
	List<Vector2> availableCoors = new List<Vector2>();
	
	void Awake()
	{
		
	}
	
	void OnEnable()
	{
		Map.OnMapFinishedLoading += Init;
	}
	
	void OnDisable()
	{
		Map.OnMapFinishedLoading -= Init;
	}
	
	void Init()
	{
		minCoor = Map.GetApproximateCoordinate(minPoint.position);
		maxCoor = Map.GetApproximateCoordinate(maxPoint.position);
		Vector2 coor = Vector2.zero;
		for (int x=(int)minCoor.x; x<=maxCoor.x; x++)
		{
			coor.x = x;
			for (int y=(int)minCoor.y; y<=maxCoor.y; y++)
			{
				coor.y = y;
				// Vector2 is a struct, so each Add stores the current x and y.
				availableCoors.Add(coor);
			}
		}
		Map.IndoorCoors.AddRange(availableCoors);
		
		doorCoors = new Vector2[doorPoints.Length];
		for (int i=0; i<doorCoors.Length; i++)
		{
			doorCoors[i] = Map.GetApproximateCoordinate(doorPoints[i].position);
			availableCoors.Remove(doorCoors[i]);
		}
		
		// Chance out of 100 for each attempt; with 20 types it is 10. RandomObstacle scales it
		// tenfold for corner types and tenfold for wall types.
		float percent = 200f/GameManager.IndoorObstacleDict.Count;
		foreach (KeyValuePair<string, Vector2> obstacleType in GameManager.IndoorObstacleDict )
		{
			bool isCorner = GameManager.CornerObstacleDict.ContainsKey(obstacleType.Key);
			bool isTop = GameManager.TopWallObstacleDict.ContainsKey(obstacleType.Key);
			bool isBottom = GameManager.BottomWallObstacleDict.ContainsKey(obstacleType.Key);
			bool isLeft = GameManager.LeftWallObstacleDict.ContainsKey(obstacleType.Key);
			bool isRight = GameManager.RightWallObstacleDict.ContainsKey(obstacleType.Key);
			
			bool isRepeatable = GameManager.RepeatableObstacle.Contains(obstacleType.Key);
			
			RandomObstacle(obstacleType, percent, isCorner, isTop, isBottom, isLeft, isRight);
			if (isRepeatable)
			{
				// Repeatable types get three extra attempts.
				for (int i=0; i<3; ++i)
				{
					RandomObstacle(obstacleType, percent, isCorner, isTop, isBottom, isLeft, isRight);
				}
			}
			
				
		}
	}
	
	void RandomObstacle(KeyValuePair<string, Vector2> obstacleType, float percent, bool isCorner, bool isTop, bool isBottom, bool isLeft, bool isRight)
	{
		// The multipliers stack: a percent of 10 becomes 100, a certain roll, for a wall type, and
		// a type that is both a corner and a wall type gets a hundredfold increase.
		if (isCorner)
			percent *= 10;
		if (isTop || isBottom || isLeft || isRight)
			percent*= 10;
		if (Random.Range(0, 100) < percent)
		{
			Vector2 obSize = obstacleType.Value;
            // Random.Range with ints excludes the upper bound, hence the +1 so that the maximum
            // column and row can be picked.
            int startRandom_x = Random.Range((int)minCoor.x, (int)maxCoor.x + 1);
            int startRandom_y = Random.Range((int)minCoor.y, (int)maxCoor.y + 1);

            List<Vector2> checkList = new List<Vector2>();
            Vector2 tempCoor = Vector2.zero;
            for (int i = startRandom_x; i < startRandom_x + obSize.x; i++)
            {
			 	tempCoor.x = i;
                for (int j = startRandom_y; j < startRandom_y + obSize.y; j++)
                {
                    tempCoor.y = j;
                    checkList.Add(tempCoor);
                }
            }
            // A footprint fails if any of its cells lies outside the room, on a door or on a cell
            // already taken.
            bool isValid = true;
            for (int i = 0; i < checkList.Count; i++)
            {
                if (!availableCoors.Contains(checkList[i]))
                {
                    isValid = false;
                    break;
                }

            }
			
			Vector2 topLeft = new Vector2(startRandom_x, startRandom_y + obSize.y -1);
			Vector2 topRight = new Vector2(startRandom_x + obSize.x -1, startRandom_y + obSize.y -1);
			Vector2 bottomLeft = new Vector2(startRandom_x, startRandom_y);
			Vector2 bottomRight = new Vector2(startRandom_x + obSize.x -1, startRandom_y);
			Vector2 realTopLeft = new Vector2(minCoor.x, maxCoor.y);
			Vector2 realTopRight = maxCoor;
			Vector2 realBottomLeft = minCoor;
			Vector2 realBottomRight = new Vector2(maxCoor.x, minCoor.y);
			// Corner types need at least one footprint corner on the matching room corner.
			if (isValid && isCorner)
			{
				if (topLeft != realTopLeft && topRight != realTopRight && bottomLeft != realBottomLeft &&  bottomRight != realBottomRight)
				{
					isValid = false;
				}else{
					Debug.Log(topLeft);
					Debug.Log(topRight);
					Debug.Log(bottomLeft);
					Debug.Log(bottomRight);
					Debug.Log(realTopLeft);
					Debug.Log(realTopRight);
					Debug.Log(realBottomLeft);
					Debug.Log(realBottomRight);
				}
			}
			
			// Wall types need the footprint's edge on the matching room edge.
			if (isValid && isTop)
			{
				if (topLeft.y != maxCoor.y)
				{
					isValid = false;
				}
			}
			
			if (isValid && isBottom)
			{
				if (bottomLeft.y != minCoor.y)
				{
					isValid = false;
				}
			}
			
			if (isValid && isLeft)
			{
				if (topLeft.x != minCoor.x)
				{
					isValid = false;
				}
			}
			
			if (isValid && isRight)
			{
				if (topRight.x != maxCoor.x)
				{
					isValid = false;
				}
			}
			
			if (isValid)
			{
				for (int i = 0; i < checkList.Count; i++)
				{
					Map.AddUnwalkable(checkList[i]);
				}
				//Test connectivity
				AStar.UpdateBounds((int)maxCoor.y, (int)minCoor.y, (int)minCoor.x, (int)maxCoor.x);
				for (int i=0; i<doorCoors.Length - 1; ++i)
				{
					List<Vector2> result = AStar.MovePath(doorCoors[i], doorCoors[i + 1]);
					if (result == null)
					{
						isValid = false;
						break;
					}
				}
				AStar.UpdateBounds(Map.Height, 1, 1, Map.Width);
				if (!isValid)
				{
					for (int i = 0; i < checkList.Count; i++)
					{
						Map.AddWalkable(checkList[i]);
					}
				}
			}
			
			if (isValid)
            {
				//All places pass
				//Remove this positions out of available list
                for (int i = 0; i < checkList.Count; i++)
                {
                    availableCoors.Remove(checkList[i]);
                }
				
				// The prefab is placed at the footprint's first cell, the one with the lowest x
				// and y.
				GameObject toInstantiate = GameObject.Instantiate(Resources.Load(obstacleType.Key), Map.GetRealWorldPosition(checkList[0]), Quaternion.identity) as GameObject;
            }
				
			
		}
	}

}
