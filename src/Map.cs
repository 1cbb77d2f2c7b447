/*
 * Builds and queries a grid of 1-based cells, 31 by 31 by default, that other code uses for
 * walkability checks, path smoothing and conversion between cell coordinates and world positions.
 * Start runs as a coroutine in this order: it precomputes every cell's world position, randomly
 * enables up to three room objects, marks every cell walkable over several frames, picks spawn
 * points on the edges, resets the AStar pool and raises OnMapFinishedLoading. Walkability is held
 * in three structures that AddWalkable and AddUnwalkable keep in step: the movableFlag array read
 * by IsWalkable, and the two coordinate sets copied out by the GetAll methods. Obstacle and fence
 * generation first mark their cells unwalkable, then undo this if IsAllPathsValid finds a
 * spawn-to-tactic route cut. Most static members read through staticScript, so they only work
 * after a Map has run Awake.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// 实例化地图、单元格，用AStar生成的专属地图
/// </summary>
public class Map : MonoBehaviour {

    /// <summary>
    /// The instance registered in Awake. Static properties and helpers read and write its fields,
    /// so a second Map running Awake would replace the first.
    /// </summary>
    public static Map staticScript;
    /// <summary>
    /// Size of one cell in world units. Conversions multiply or divide by it, and at 1 a step of
    /// one cell equals one world unit.
    /// </summary>
    static int _cellWidth = 1;
	private int currentFloor  = 1;
	/// <summary>
	/// IsEndFloor compares currentFloor against this value, and nothing in this class changes
	/// currentFloor.
	/// </summary>
	private int endFloor  = 3;

    /// <summary>
    /// Cell coordinates run from 1 to _width on x and from 1 to _height on y, and every flat index
    /// is (x - 1) * _height + (y - 1). The arrays sized from these values at Start keep their old
    /// length if the Width or Height setters change them later.
    /// </summary>
    private int _width = 31;
    private Transform mapTransform;
	
	private int _height = 31;
	
	
	/// <summary>
	/// World position of cell (1, 1). Increasing cell x moves toward negative world x, and
	/// increasing cell y moves toward positive world z.
	/// </summary>
	private Vector3 point11Pos;

	/// <summary>
	/// Cells excluded from random obstacle and fence placement in GenerateAllObstacles.
	/// </summary>
	private List<Vector2> indoorCoors = new List<Vector2>();

	/// <summary>
	/// One entry per room in roomObj, refilled by RandomRoom each time Start runs.
	/// </summary>
	public static bool[] shouldRoomExist;
	public GameObject[] roomObj;
	
    public static int CurrentFloor{
        get{return staticScript.currentFloor;}
    }

    public static int Width {
        get { return staticScript._width; }
        set { staticScript._width = value; }
    }

    public static int Height {
        get { return staticScript._height; }
        set { staticScript._height = value; }
    }
	
	public static bool IsEndFloor
	{
		get{return staticScript.currentFloor == staticScript.endFloor;}
	}

    public static int CellWidth
    {
        get { return Map._cellWidth; }
    }
	
	private int floorHealth;
	public static int FloorHealth
	{
		get{return staticScript.floorHealth;}
		set{staticScript.floorHealth = value;}
	}
	
    /// <summary>
    /// These sets mirror movableFlag only as long as every change goes through AddWalkable and
    /// AddUnwalkable. The unwalkable set starts empty because InitMovableSquares marks every cell
    /// walkable.
    /// </summary>
    HashSet<Vector2> movableSquares = new HashSet<Vector2>();
	HashSet<Vector2> unwalkableSquares = new HashSet<Vector2>();	
	/// <summary>
	/// Indexed the same way as movableFlag, so entry (x - 1) * _height + (y - 1) holds cell (x, y).
	/// </summary>
	List<Vector3> realWorldPosition = new List<Vector3>();			//记录地图上的actual点位, 以提高GetRealWorldPosition法的效率

	public static List<Vector2> IndoorCoors{
		get{return staticScript.indoorCoors;}
		set{staticScript.indoorCoors = value;}
	}
	
    /// <summary>
    /// Stored separately from tacticPoints and not derived from that array's length.
    /// </summary>
    private int numberOfTacticPoints = 1;			//战术点数目，目前有几个战术点需要保卫
	/// <summary>
	/// The single default point is the middle cell of a 31 by 31 grid. IsAllPathsValid routes every
	/// spawn point to the first entry.
	/// </summary>
	private Vector2[] tacticPoints = {new Vector2(16, 16)};
	
    /// <summary>
    /// Filled by InitSpawnPoints with eight edge cells and null until then, so IsAllPathsValid
    /// cannot run any earlier.
    /// </summary>
    private Vector2[] spawnPoints;			//刷怪点，即用来搜索主角和战术点之间的路径

	public static Vector2[] SpawnPoints {
		get { return staticScript.spawnPoints; }
		set { staticScript.spawnPoints = value; }
	}
	
	public static int NumberOfTacticPoints
	{
		get{return staticScript.numberOfTacticPoints;}
		set{staticScript.numberOfTacticPoints = value;}
	}

	public static Vector2[] TacticPoints
	{
		get{return staticScript.tacticPoints;}
		set{staticScript.tacticPoints = value;}
	}
	
	private GameObject[] tacticFlagObjects;
	
	public static GameObject[] TacticFlagObjects
	{
		get{return staticScript.tacticFlagObjects;}
		set{staticScript.tacticFlagObjects = value;}
	}

	public static bool IsBreakingGround
	{
		get{return staticScript._isBreakingGround;}
	}
	
	/// <summary>
	/// True while numberOfGeneratingObstacle is positive. CreatObstacleObj decrements that counter
	/// once for each object it creates.
	/// </summary>
	public static bool IsRebuildingObstacles
	{
		get{return staticScript.numberOfGeneratingObstacle > 0;}
	}

    /// <summary>
    /// Registers the instance before Start, so static accessors resolve early, but walkability data
    /// does not exist until InitMovableSquares has finished.
    /// </summary>
    void Awake() {
        staticScript = this;
        mapTransform = transform;
    }
	
	
	// Use this for initialization
	public delegate void OnMapFinishedLoadingEvent();
	/// <summary>
	/// Raised once at the end of Start, after the grid, spawn points and AStar pool are ready.
	/// finishedLoading is set just before, so handlers already see it as true.
	/// </summary>
	public static event OnMapFinishedLoadingEvent OnMapFinishedLoading;
	/// <summary>
	/// The order matters. The position list must exist before anything calls GetRealWorldPosition,
	/// and InitMovableSquares is awaited so movableFlag is filled before spawn points are chosen
	/// and the AStar pool is reset.
	/// </summary>
	IEnumerator Start (){
        InitAllRealWorldPositionAndObj();
		
		RandomRoom();
		yield return StartCoroutine(InitMovableSquares());
		
		InitSpawnPoints();
		
		AStar.InitPointPool();
		
		finishedLoading = true;
        if (OnMapFinishedLoading != null) OnMapFinishedLoading();
		
		yield return new WaitForSeconds(0.1f);
	}

	/// <summary>
	/// Each of three rooms rolls Random.Range(0, 100) &lt; 50: 50 of the 100 values pass, so each
	/// room has an even chance. Rooms that pass are activated and the others are left as they are.
	/// roomObj is only indexed for a passing roll, so it needs an entry at each such index.
	/// </summary>
	void RandomRoom ()
	{
		shouldRoomExist = new bool[3];
		for (int i = 0; i < 3; i++)
		{
			shouldRoomExist[i] = Random.Range(0, 100) < 50;
			if (shouldRoomExist[i])
			{
				roomObj[i].SetActive(true);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// 根据cells的坐标，转成从上到下，从左到右的Index
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
	public int FromCoordinateToIndex(float x, float y)
	{
		// Converts 1-based coordinates to the column-major index used by movableFlag and
		// realWorldPosition. For example, (2, 3) on a 31-high grid gives 1 * 31 + 2 = 33. The int
		// cast truncates only after the multiply, and no range is checked here, so callers test
		// bounds themselves.
		float actuallyX = x - 1;
		float actuallyY = y - 1;
		
		return (int)(actuallyX*_height+actuallyY);
	}

	/// <summary>
	/// Cells outside 1..Width and 1..Height report unwalkable instead of throwing. The second check
	/// guards against movableFlag having a length that no longer matches Width * Height.
	/// movableFlag must already be filled by InitMovableSquares.
	/// </summary>
	public static bool IsWalkable(float x, float y)
	{
		if (x > Width || x < 1 || y > Height || y < 1)
			return false;
		else
		{
			int index = staticScript.FromCoordinateToIndex(x , y);
			if (index >= staticScript.movableFlag.Length || index < 0)
				return false;
			else
				return staticScript.movableFlag[index];
		}
	}

    /// <summary>
    /// 输入坐标，和人物朝向，判断该方向是否可以走
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <param name="walkerSide"></param>
    /// <returns></returns>
    public static bool IsWalkable(float x, float y,int walkerSide)
    {
        // walkerSide is not read, so this gives the same answer as the two-argument overload.
        if (x > Width || x < 1 || y > Height || y < 1)
            return false;
        else
        {
            int index = staticScript.FromCoordinateToIndex(x, y);
            if (index >= staticScript.movableFlag.Length || index < 0)
                return false;
            else
                return staticScript.movableFlag[index];
        }
    }

	
	/// <summary>
	/// The accepted range is inclusive on both ends, the same range IsWalkable uses.
	/// </summary>
	public static bool IsInbound(Vector2 coor)
    {
        if (coor.x > Width || coor.x < 1 || coor.y > Height || coor.y < 1)
			return false;
		else
			return true;
		
	}
	
	/// <summary>
	/// True when x or y equals an edge value, for example (1, 17) or (17, 31) on a 31 by 31 grid.
	/// Corner cells match on both axes.
	/// </summary>
	public static bool IsInboundLine(Vector2 coor)
	{
		if (coor.x == Width || coor.x == 1 || coor.y == Height || coor.y == 1)
			return true;
		else
			return false;
	}

    
    /// <summary>
    /// 初始化所有可以走的Square，并且把对应的Square gameObject实例化好
    /// </summary>
    /// <returns></returns>
    IEnumerator InitMovableSquares()
    {
		movableFlag  = new bool[Width * Height];
		// counter advances with x in the outer loop and y in the inner loop, so it always equals
		// (i - 1) * _height + (j - 1), the index FromCoordinateToIndex produces.
		int counter = 0;
        for (int i = 1; i <= _width; i++)
        {
			Vector2 singleSquare;
			singleSquare.x = i;
			
			// Yields after each tenth column (10, 20 and 30 on a 31-wide grid) to spread the work
			// over frames. Start waits for the whole coroutine to finish.
			if (i % 10 == 0)
				yield return new WaitForEndOfFrame();
			
			for (int j = 1; j <= _height; j++)
            {
				singleSquare.y = j;
					
				movableSquares.Add(singleSquare);
				movableFlag[counter] = true;	
				counter ++;
            }
        }
		
		yield return new WaitForEndOfFrame();
    }

	/// <summary>
	/// Walkability is updated before the prefab is spawned, so queries see the cell as blocked
	/// straight away.
	/// </summary>
	public void AddObstacle(Vector2 position)
	{
		AddUnwalkable(position);
		UpdateObstacleObj(position, false);
	}
	private int numberOfGeneratingObstacle = 0;
	void UpdateObstacleObj(Vector2 position, bool forceRebuildAnimation)
	{
		// The object is placed one unit below the cell's world position and named like "3x5".
		// RemoveObstacle looks it up by that name.
		CreatObstacleObj(GetRealWorldPosition(position) - Vector3.up, position.x + "x" + position.y, 0.5f);
	}

	/// <summary>
	/// Waits delay seconds, then creates the object.
	/// </summary>
	IEnumerator IECreatObstacleObj(Vector3 position, string cubeName, float delay)
	{
		yield return new WaitForSeconds(delay);
		CreatObstacleObj(position, cubeName, delay);
	}
	/// <summary>
	/// Loads the prefab from Common.obstaclePrefabPath on every call and parents the new object
	/// under obstacleParent.
	/// </summary>
	void CreatObstacleObj(Vector3 position, string cubeName, float delay)
	{
		string objName = Common.obstaclePrefabPath;
		GameObject newObj = (GameObject)Instantiate(Resources.Load(objName), position, Quaternion.identity);
        
		newObj.name = cubeName;
		
		newObj.transform.parent = obstacleParent.transform;
        numberOfGeneratingObstacle--;
	}

	/// <summary>
	/// Marks the cell walkable even when obstacleParent has no child with that name.
	/// </summary>
	private void RemoveObstacle(Vector2 position)
	{
		AddWalkable(position);
		Transform oldObstacle = obstacleParent.transform.FindChild(position.x + "x" + position.y);
		if (oldObstacle != null)
		{
			Destroy(oldObstacle.gameObject);
		}
	}
	
	private void RemoveObstacles(List<Vector2> positions)
	{
		for (int i = 0; i < positions.Count; i++)
		{
			RemoveObstacle(positions[i]);
		}
	}

	/// <summary>
	/// Builds a new list on each call, holding obstacleParent's direct children in sibling order.
	/// </summary>
	public static List<GameObject> GetObstacleObjs()
	{	
		List<GameObject> gameobjects = new List<GameObject>();
		for (int i = 0; i < staticScript.obstacleParent.transform.childCount; i++)
		{
			GameObject gameobject = staticScript.obstacleParent.transform.GetChild(i).gameObject;
			gameobjects.Add(gameobject);
		}
		return gameobjects;
	}
	
	/// <summary>
	/// Inverse of GetRealWorldPosition, rounded to the nearest cell. With point11Pos at the origin,
	/// world (-4.4, 0, 2.6) gives x = round(4.4) + 1 = 5 and y = round(2.6) + 1 = 4. World y is
	/// ignored, and the result is not clamped, so positions off the map give coordinates outside
	/// the grid.
	/// </summary>
	public static Vector2 GetApproximateCoordinate(Vector3 position){
		float x = Mathf.Round((staticScript.point11Pos.x - position.x) / CellWidth) + 1;
		float y = Mathf.Round((position.z - staticScript.point11Pos.z) / CellWidth) + 1;
		
		return new Vector2(x, y);
	}

    /// <summary>
    /// 获得附近可以走的cell的坐标
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    public static Vector2 GetApproximateWalkableCoordinate(Vector3 position)
    {
        Vector2 cell = GetApproximateCoordinate(position);
        // A position off the map looks from the nearest cell on its edge.
        cell.x = Mathf.Clamp(cell.x, 1, Width);
        cell.y = Mathf.Clamp(cell.y, 1, Height);

        // Tries Manhattan radius 1, then 2 and up to 9, stopping at the first radius that has any
        // walkable cell. If none is found, the clamped cell is returned even though it is blocked.
        if (!IsWalkable(cell.x, cell.y))
        {
            List<Vector2> nearCells = staticScript.GetNearWalkableCells(cell, 1);
            int distance;
            for (distance = 2; nearCells.Count == 0 && distance < 10; distance++)
            {
                nearCells = staticScript.GetNearWalkableCells(cell, distance);
            }
            // Picks the candidate whose world position is nearest to the original, unclamped
            // position. A candidate at a squared distance of 9999 or more is never picked, and the
            // clamped cell is kept instead.
            float closestDist = 9999;
            for (int i = 0; i < nearCells.Count; i++)
            {
                float dist = (Map.GetRealWorldPosition(nearCells[i]) - position).sqrMagnitude;
                if (dist < closestDist)
                {
                    closestDist = dist;
                    cell = nearCells[i];
                }
            }
        }
        return cell;
    }

	/// <summary>
	/// Same rounding as the single-argument overload, but measured from the given origin, so it
	/// does not touch staticScript.
	/// </summary>
	public static Vector2 GetApproximateCoordinate(Vector3 position, Vector3 firstPoint){
		float x = Mathf.Round((firstPoint.x - position.x) / CellWidth) + 1;
		float y = Mathf.Round((position.z - firstPoint.z) / CellWidth) + 1;
		
		return new Vector2(x, y);
	}

	/// <summary>
	/// Reads the precomputed list at the flat index. For an out-of-range coordinate, the three logs
	/// are written first and the list indexer then throws ArgumentOutOfRangeException.
	/// </summary>
	public static Vector3 GetRealWorldPosition(Vector2 coordinate)
	{
        if (staticScript != null)
        {
            int index = (int)((coordinate.x - 1) * staticScript._height + coordinate.y - 1);
            if (index >= staticScript.realWorldPosition.Count || index < 0)
            {
                Debug.Log("index: " + index);
                Debug.Log("staticScript.realWorldPosition: " + staticScript.realWorldPosition.Count);
                Debug.Log("coordinate: " + coordinate);
            }
            return staticScript.realWorldPosition[index];
        }
        else
            return new Vector3(staticScript.point11Pos.x - (coordinate.x - 1) * CellWidth, 0, staticScript.point11Pos.z + (coordinate.y - 1) * CellWidth);
	}

	bool _isBreakingGround;
    void InitAllRealWorldPositionAndObj()
    {
        // Clearing first means a repeated call rebuilds the list instead of appending to it.
        this.realWorldPosition.Clear();
        Vector3 realWorldPosition = Vector3.zero;

        for (int i = 0; i < _width * _height; i++)
        {
            // n and j invert the flat index. On a 31-high grid, i = 32 gives n = 2 and j = 2,
            // which FromCoordinateToIndex maps back to 32. World y is always 0.
            int n = i / _height + 1;
            int j = i % _height + 1;
            Vector2 coordinate = new Vector2(n, j);
            realWorldPosition.x = point11Pos.x - (n - 1) * CellWidth;
            realWorldPosition.z = point11Pos.z + (j - 1) * CellWidth;
            realWorldPosition.y = 0;

            this.realWorldPosition.Add(realWorldPosition);
        }
    }
    /// <summary>
    /// 获得附近9个点
    /// </summary>
    /// <param name="coordinate"></param>
    /// <returns></returns>
    public List<Vector2> GetNearCells(Vector2 coordinate, float distance)
    {
        // Collects cells within Manhattan distance of the centre, excluding the centre and clipped
        // to the map. Radius 1 gives at most 4 cells and radius 2 at most 12.
        List<Vector2> results = new List<Vector2>();

        for (float i = Mathf.Max(1, coordinate.x - distance); i <= Mathf.Min(Width, coordinate.x + distance); i++)
        {
            for (float j = Mathf.Max(1, coordinate.y - distance); j <= Mathf.Min(Height, coordinate.y + distance); j++)
            {
                float distanceFromOrigin = Mathf.Abs(i - coordinate.x) + Mathf.Abs(j - coordinate.y);
                if (distanceFromOrigin <= distance && distanceFromOrigin > 0)
                    results.Add(new Vector2(i, j));
            }
        }
        return results;
    }

    /// <summary>
    /// 获得附近能到达给的的一个cell的distance内的附近9个点
    /// </summary>
    /// <param name="coordinate"></param>
    /// <returns></returns>
    public List<Vector2> GetNearCells(List<Vector2> coordinates, float distance)
    {
        // Null or empty input gives an empty list. The inputs' bounding box, grown by distance and
        // clipped to the grid, limits the scan.
        if (coordinates == null || coordinates.Count == 0)
            return new List<Vector2>();

        float minX = coordinates[0].x, minY = coordinates[0].y, maxX = coordinates[0].x, maxY = coordinates[0].y;
        for (int i = 0; i < coordinates.Count; i++)
        {
            if (coordinates[i].x < minX)
                minX = coordinates[i].x;
            if (coordinates[i].x > maxX)
                maxX = coordinates[i].x;
            if (coordinates[i].y < minY)
                minY = coordinates[i].y;
            if (coordinates[i].y > maxY)
                maxY = coordinates[i].y;
        }
        minX -= distance;
        if (minX <= 0)
            minX = 1;
        maxX += distance;
        if (maxX >= Width)
            maxX = Width;
        minY -= distance;
        if (minY <= 0)
            minY = 1;
        maxY += distance;
        if (maxY >= Height)
            maxY = Height;

        HashSet<Vector2> cellHash = new HashSet<Vector2>(coordinates);
        // Results start with the inputs themselves, unlike the single-cell overload, and the set
        // removes duplicates. For example, (5,5) and (6,5) at distance 1 give those two cells plus
        // (4,5), (7,5), (5,4), (5,6), (6,4) and (6,6). The returned order follows HashSet
        // enumeration.
        HashSet<Vector2> results = new HashSet<Vector2>(coordinates);
        Vector2 nearCell = Vector2.zero;
        for (float i = minX; i <= maxX; i++)
        {
            nearCell.x = i;
            for (float j = minY; j <= maxY; j++)
            {
                nearCell.y = j;
                if (!cellHash.Contains(nearCell))
                {
                    foreach (Vector2 origin in cellHash)
                    {
                        if (Mathf.Abs((i - origin.x)) + Mathf.Abs((j - origin.y)) <= distance)
                        {
                            results.Add(nearCell);
                            break;
                        }
                    }
                }
            }
        }
        return new List<Vector2>(results);
    }

    /// <summary>
    /// 获得一定距离内的格子，除了自已
    /// </summary>
    /// <param name="coordinate"></param>
    /// <returns></returns>
    public List<Vector2> GetAroundCells(Vector2 coordinate, float distance)
    {
        // Uses a square neighbourhood rather than a diamond: radius 1 gives up to 8 cells and
        // radius 2 up to 24, with the centre excluded and the result clipped to the grid.
        List<Vector2> results = new List<Vector2>();

        for (float i = Mathf.Max(1, coordinate.x - distance); i <= Mathf.Min(Width, coordinate.x + distance); i++)
        {
            for (float j = Mathf.Max(1, coordinate.y - distance); j <= Mathf.Min(Height, coordinate.y + distance); j++)
            {
                float distanceFromOrigin = Mathf.Abs(i - coordinate.x) + Mathf.Abs(j - coordinate.y);
                if (distanceFromOrigin > 0)
                    results.Add(new Vector2(i, j));
            }
        }
        return results;
    }

    /// <summary>
    /// 获取该点周围的点(上下左右)
    /// </summary>
    /// <param name="coordinate"></param>
    /// <returns></returns>
    public List<Vector2> GetNearestCells(Vector2 coordinate, bool isExceptDiagonal)
    {
        // Order is the x - 1 column first, with its diagonals, then x + 1, then y - 1 and y + 1.
        // Corner (1, 1) with diagonals yields (2,1), (2,2), (1,2).
        List<Vector2> results = new List<Vector2>();

        if (coordinate.x > 1)
        {
            results.Add(new Vector2(coordinate.x - 1, coordinate.y));
            if (coordinate.y > 1 && !isExceptDiagonal)
                results.Add(new Vector2(coordinate.x - 1, coordinate.y - 1));
            if (coordinate.y < Height && !isExceptDiagonal)
                results.Add(new Vector2(coordinate.x - 1, coordinate.y + 1));
        }
        if (coordinate.x < Width)
        {
            results.Add(new Vector2(coordinate.x + 1, coordinate.y));
            if (coordinate.y > 1 && !isExceptDiagonal)
                results.Add(new Vector2(coordinate.x + 1, coordinate.y - 1));
            if (coordinate.y < Height && !isExceptDiagonal)
                results.Add(new Vector2(coordinate.x + 1, coordinate.y + 1));
        }

        if (coordinate.y > 1)
            results.Add(new Vector2(coordinate.x, coordinate.y - 1));
        if (coordinate.y < Height)
            results.Add(new Vector2(coordinate.x, coordinate.y + 1));

        return results;
    }

    /// <summary>
    /// 获得一个list 附近的cells(上下左右)
    /// </summary>
    /// <param name="coordinate"></param>
    /// <returns></returns>
    public List<Vector2> GetNearestCells(List<Vector2> obstacleCluster)
    {
        // Checks unwalkableSquares rather than movableFlag. A cell touching two inputs appears
        // twice, and inputs that are adjacent list each other unless they are in that set.
        List<Vector2> results = new List<Vector2>();

        for (int i = 0; i < obstacleCluster.Count; i++)
        {
            List<Vector2> temp = GetNearestCells(obstacleCluster[i], true);
            foreach (Vector2 tempI in temp)
            {
                if (!unwalkableSquares.Contains(tempI))
                {
                    results.Add(tempI);
                }
            }
        }
        return results;
    }

    /// <summary>
    /// 获取该点周围能走的点
    /// </summary>
    /// <param name="coordinate"></param>
    /// <returns></returns>
    public List<Vector2> GetNearWalkableCells(Vector2 coordinate, float distance)
    {
        // Keeps the walkable cells of the Manhattan neighbourhood. A candidate that differs in
        // both x and y also needs (coordinate.x, candidate.y) or (candidate.x, coordinate.y) to be
        // walkable. So from (5,5), (6,6) is dropped when both (5,6) and (6,5) are blocked.
        List<Vector2> tempList = GetNearCells(coordinate, distance);
        List<Vector2> results = new List<Vector2>();

        for (int i = 0; i < tempList.Count; i++)
        {
            int index = FromCoordinateToIndex(tempList[i].x, tempList[i].y);

            if(movableFlag[index])
            {
                if (coordinate.x != tempList[i].x && coordinate.y != tempList[i].y)
                {
                    int firstNeiboughSquareIndex = this.FromCoordinateToIndex(coordinate.x, tempList[i].y);
                    int secondNeiboughSquareIndex = this.FromCoordinateToIndex(tempList[i].x, coordinate.y);
                    // If coordinate lies off the grid, those corner indexes can fall outside
                    // movableFlag. The catch then logs the values, and the candidate is left out.
                    try
                    {
                        if (movableFlag[firstNeiboughSquareIndex] || movableFlag[secondNeiboughSquareIndex])
                            results.Add(tempList[i]);
                    }
                    catch 
                    {
                        Debug.LogError("coordinate: " + coordinate);
                        Debug.LogError("tempList[i]: " + tempList[i]);
                        Debug.LogError("movableFlag.Count: " + movableFlag.Length);
                        Debug.LogError("firstNeiboughSquareIndex: " + firstNeiboughSquareIndex);
                        Debug.LogError("secondNeiboughSquareIndex: " + secondNeiboughSquareIndex);
                    }
                }
                else
                    results.Add(tempList[i]);
            }
        }
        return results;
    }

    public List<Vector2> GetNearestWalkableCells(Vector2 coordinate)
    {
        // Passes the whole grid as bounds, in the order top = height, left = 1, bottom = 1, right
        // = width.
        return this.GetNearestWalkableCells(coordinate, this._height, 1f, 1f, _width);
    }

    /// <summary>
    /// 获取该点周围能走的点,有边界限制
    /// </summary>
    /// <param name="coordinate"></param>
    /// <returns></returns>
    public List<Vector2> GetNearestWalkableCells(Vector2 coordinate, float topMost, float leftMost, float bottomMost, float rightMost)
    {
        // Only the four orthogonal neighbours are considered. The bounds are inclusive, and
        // neighbours outside them are skipped before walkability is checked.
        List<Vector2> tempList = GetNearestCells(coordinate, true);
        List<Vector2> results = new List<Vector2>();

        for (int i = 0; i < tempList.Count; i++)
        {
            if (tempList[i].x < leftMost || tempList[i].x > rightMost || tempList[i].y < bottomMost || tempList[i].y > topMost)
                continue;

            bool isValid = Map.IsWalkable(tempList[i].x, tempList[i].y);

            if (isValid)
            {
                if (coordinate.x != tempList[i].x && coordinate.y != tempList[i].y)
                {
                    int firstNeiboughSquareIndex = this.FromCoordinateToIndex(coordinate.x, tempList[i].y);
                    int secondNeiboughSquareIndex = this.FromCoordinateToIndex(tempList[i].x, coordinate.y);
                    if (movableFlag[firstNeiboughSquareIndex] || movableFlag[secondNeiboughSquareIndex])
                        results.Add(tempList[i]);
                }
                else
                    results.Add(tempList[i]);
            }
        }
        return results;
    }

    /// <summary>
    /// 根据方向，获取对应的可以走的点
    /// </summary>
    /// <param name="origionalCells"></param>
    /// <param name="translateVector"></param>
    /// <returns></returns>
	public List<Vector2> GetTranslatedWalkableCells(List<Vector2> origionalCells, Vector2 translateVector)
	{
		// Keeps input order. Shifted cells that land off the grid are dropped too, because
		// UnwalkableContains treats them as unwalkable.
		List<Vector2> result = new List<Vector2>();
		for (int i = 0; i < origionalCells.Count; ++i)
		{
			Vector2 cell = origionalCells[i] + translateVector;
			if(!UnwalkableContains(cell))
			{
				result.Add(cell);
			}
		}
		return result;
	}
	
	/// <summary>
	/// Clamps each axis on its own, so (0, 40) becomes (1, 31) on a 31 by 31 grid.
	/// </summary>
	public static Vector2 FindNearestValidCoor(Vector2 coor)
    {
        if (coor.x < 1)
            coor.x = 1;
        if (coor.x > Width)
            coor.x = Width;
        if (coor.y < 1)
            coor.y = 1;
        if (coor.y > Height)
            coor.y = Height;

        return coor;
    }

	
	/// <summary>
	/// Manhattan distance, for example (1,1) to (4,3) is 3 + 2 = 5. Fractional parts are truncated
	/// by the int cast.
	/// </summary>
	public static int DistanceBetweenCells(Vector2 firstCell, Vector2 secondCell){
		return (int)(Mathf.Abs(firstCell.x - secondCell.x) + Mathf.Abs(firstCell.y - secondCell.y));
	}
		
	
	/// <summary>
	/// The square must lie inside the grid, because the index is not range-checked before
	/// movableFlag is written. Repeating the call changes nothing further.
	/// </summary>
	public static void AddWalkable(Vector2 square)
	{
		staticScript.movableSquares.Add(square);
		int index = staticScript.FromCoordinateToIndex(square.x, square.y);
		staticScript.movableFlag[index] = true;
		RemoveUnwalkable(square);
	}
	
	/// <summary>
	/// Mirror of AddWalkable. Generation code relies on the pair to undo a trial placement exactly.
	/// </summary>
	public static void AddUnwalkable(Vector2 square)
    {
        staticScript.unwalkableSquares.Add(square);
		int index = staticScript.FromCoordinateToIndex(square.x, square.y);
		staticScript.movableFlag[index] = false;
        RemoveWalkable(square);
    }

	
	/// <summary>
	/// Reads movableFlag through IsWalkable, not unwalkableSquares, so cells off the grid count as
	/// unwalkable.
	/// </summary>
	public static bool UnwalkableContains(Vector2 square)
    {
        return !IsWalkable(square.x, square.y);
    }

    /// <summary>
    /// Doesn't take care of realorld object
    /// </summary>
    /// <param name="square"></param>
    public static void RemoveWalkable(Vector2 square)
    {
        staticScript.movableSquares.Remove(square);
    }

	/// <summary>
	/// Searches the Map's own transform for a child named like "3x5". The Vector2 overload formats
	/// whole-number components the same way.
	/// </summary>
	public static Transform GetWalkableObj(int x, int y)
    {
        return staticScript.mapTransform.FindChild(x + "x" + y);
    }

    public static Transform GetWalkableObj(Vector2 square)
    {
        return staticScript.mapTransform.FindChild(square.x + "x" + square.y);
    }
	
	/// <summary>
	/// The check skips objects destroyed during the wait, since a destroyed Unity object compares
	/// as false.
	/// </summary>
	IEnumerator DelayDeactive(GameObject objectToDeactive, float delay)
	{
		yield return new WaitForSeconds(delay);
		if(objectToDeactive)
			objectToDeactive.SetActive(false);
	}

    /// <summary>
    /// Doesn't take care of realorld object
    /// </summary>
    /// <param name="square"></param>
    public static void RemoveUnwalkable(Vector2 square)
    {
        staticScript.unwalkableSquares.Remove(square);
    }

    /// <summary>
    /// 获得检验过正确性的所有点
    /// </summary>
    /// <returns></returns>
    public static HashSet<Vector2> GetAllMovableSquares()
    {
        // Returns a copy, so callers can modify it without changing the map.
        HashSet<Vector2> results = new HashSet<Vector2>(staticScript.movableSquares);
        return results;
    }

    public static HashSet<Vector2> GetAllUnWalkableSquares()
    {
        HashSet<Vector2> results = new HashSet<Vector2>(staticScript.unwalkableSquares);
        return results;
    }

	private bool[] movableFlag;

    /// <summary>
    /// 判断两个点之间是否是直线，并且没有被障碍物占据
    /// </summary>
    /// <param name="startCoor"></param>
    /// <param name="endCoor"></param>
    /// <returns></returns>
    public static bool IsStraightWalkable(Vector2 startCoor, Vector2 endCoor)
    {
        return Map.IsStraightWalkable(startCoor, endCoor, 0);
    }

    /// <summary>
    /// 判断两个点之间是否是直线，并且没有被障碍物占据
    /// </summary>
    /// <param name="startCoor"></param>
    /// <param name="endCoor"></param>
    /// <returns></returns>
    public static bool IsStraightWalkable(Vector2 startCoor, Vector2 endCoor,int side)
    {
        // Ordering the points by x lets the first loop step rightward. k and b are then used as y
        // = k * x + b.
        if (startCoor.x > endCoor.x)
        {
            Vector2 temp = startCoor;
            startCoor = endCoor;
            endCoor = temp;
        }

        float[] factors = MathUtility.StraightLineEquation(startCoor, endCoor);
        float k = factors[0];
        float b = factors[1];

        // These count the grid boundaries crossed. From (1, 1) to (4, 3) there are 3 column
        // boundaries (x = 1.5, 2.5, 3.5) and 2 row boundaries (y = 1.5, 2.5).
        int yAxisCrossNumber = (int)(endCoor.x - startCoor.x);
        int xAxisCrossNumber = (int)Mathf.Abs(endCoor.y - startCoor.y);

        float[] xInYAxis = new float[yAxisCrossNumber + xAxisCrossNumber];
        float[] yInXAxis = new float[yAxisCrossNumber + xAxisCrossNumber];
        for (int i = 0; i < yAxisCrossNumber; i++)
        {
            xInYAxis[i] = startCoor.x + i + 0.5f;
            yInXAxis[i] = k * xInYAxis[i] + b;
            Vector2 upCube = Vector2.zero;
            Vector2 downCube = Vector2.zero;
            upCube.x = startCoor.x + i;
            downCube.x = startCoor.x + i + 1;
            // y is rounded half up to a row, and the cells on both sides of the boundary in that
            // row must be walkable. On the line y = 2x/3 + 1/3, x = 1.5 gives y ≈ 1.33, so row 1
            // and cells (1,1) and (2,1); x = 3.5 gives y ≈ 2.67, so cells (3,3) and (4,3).
            if (Mathf.Abs(yInXAxis[i] - (int)yInXAxis[i]) < 0.5f)
            {
                upCube.y = downCube.y = (int)yInXAxis[i];
            }
            else
            {
                upCube.y = downCube.y = (int)yInXAxis[i] + 1;
            }
            // Cells are only tested when side is 0 or more. The two-argument overload passes 0,
            // as IsWalkable does not read the side.
            if (side >= 0)
            {
                if (!IsWalkable(upCube.x, upCube.y, side) || !IsWalkable(downCube.x, downCube.y, side))
                    return false;
            }
        }

        for (int i = 0; i < xAxisCrossNumber; i++)
        {
            int symbol = 1;
            if (startCoor.y > endCoor.y)
                symbol = -1;

            // Steps y by half cells toward end.y and solves x = (y - b) / k. For the same line, y
            // = 1.5 gives x = 1.75, so column 2 and cells (2,1) and (2,2). A horizontal line has
            // zero row crossings, so this division never runs for it.
            yInXAxis[i] = startCoor.y + (i + 0.5f) * symbol;

            xInYAxis[i] = (yInXAxis[i] - b) / k;
            Vector2 leftCube = Vector2.zero;
            Vector2 rightCube = Vector2.zero;
            leftCube.y = startCoor.y + i * symbol;
            rightCube.y = startCoor.y + (i + 1) * symbol;
            if (Mathf.Abs(xInYAxis[i] - (int)xInYAxis[i]) < 0.5f)
            {
                leftCube.x = rightCube.x = (int)xInYAxis[i];
            }
            else
            {
                leftCube.x = rightCube.x = (int)xInYAxis[i] + 1;
            }
            
            if (side >= 0)
            {
                if (!IsWalkable(leftCube.x, leftCube.y, side) || !IsWalkable(rightCube.x, rightCube.y, side))
                    return false;
            }
        }

        // For a vertical segment, the cells strictly between the two ends are read straight from
        // movableFlag. The ends themselves are not tested in this block.
        if (startCoor.x == endCoor.x)
        {
            if (startCoor.y > endCoor.y)
            {
                float temp = startCoor.y;
                startCoor.y = endCoor.y;
                endCoor.y = temp;
            }

            for (int i = 1; i < xAxisCrossNumber; i++)
            {
                int index = staticScript.FromCoordinateToIndex(startCoor.x, startCoor.y + i);
                if (!staticScript.movableFlag[index])
                    return false;
            }
        }
        return true;
    }

    public static List<Vector2> RealisticPath(List<Vector2> AStarPath)
    {
        // Null gives a new empty list, while a path with fewer than two points is returned as the
        // same instance.
        if (AStarPath == null)
            return new List<Vector2>();
        if (AStarPath.Count < 2)
            return AStarPath;

        List<Vector2> turningPoints = new List<Vector2>();
        turningPoints.Add(AStarPath[0]);
        // Keeps a point only where the step into it differs from the step out of it. From (1,1),
        // (2,1), (3,1), (3,2), the point (2,1) is dropped and (3,1) is kept.
        for (int i = 1; i < AStarPath.Count - 1; i++)
        {
            if (AStarPath[i].y - AStarPath[i - 1].y == AStarPath[i + 1].y - AStarPath[i].y &&
                AStarPath[i].x - AStarPath[i - 1].x == AStarPath[i + 1].x - AStarPath[i].x)
                continue;
            turningPoints.Add(AStarPath[i]);
        }
        turningPoints.Add(AStarPath[AStarPath.Count - 1]);

        int currentIndex = 0;
        int checkIndex = turningPoints.Count - 1;

        // Smoothing removes points from turningPoints in place, so the list returned is the
        // trimmed one.
        SmootherTurningPoints(turningPoints, currentIndex, checkIndex);


        return turningPoints;
    }

    /// <summary>
    /// Lists of two or fewer points are left alone. If the straight line from currentIndex to
    /// checkIndex is walkable, the points between are removed, currentIndex takes the old
    /// checkIndex and checkIndex becomes the new last index. Otherwise checkIndex moves one point
    /// closer. Either way it recurses only while the two are at least two apart, so recursion depth
    /// grows with the number of points.
    /// </summary>
    private static void SmootherTurningPoints(List<Vector2> turningPoints, int currentIndex, int checkIndex)
    {
        if (turningPoints.Count > 2)
        {
            bool isValid = IsStraightWalkable(turningPoints[currentIndex], turningPoints[checkIndex]);

            if (isValid)
            {
                for (int j = currentIndex + 1; j < checkIndex; j++)
                    turningPoints.RemoveAt(currentIndex + 1);

                currentIndex = checkIndex;
                checkIndex = turningPoints.Count - 1;

                if (checkIndex - currentIndex >= 2)
                    SmootherTurningPoints(turningPoints, currentIndex, checkIndex);
            }
            else
            {
                if (checkIndex - currentIndex >= 2)
                {
                    checkIndex--;
                    SmootherTurningPoints(turningPoints, currentIndex, checkIndex);

                }
            }
        }
    }

    void GenerateAllObstacles()
    {
        // Each obstacle type rolls 50%. After a passing roll, candidates are rebuilt from the
        // current movableSquares, so cells taken by earlier obstacles are excluded. A repeatable
        // type decrements i and rolls again, so three passes followed by a fail place it three
        // times. A rejected placement still counts as a pass.
        for (int i = 0; i < GameManager.OutdoorObstacleDict.Count; i++)
        {
            if (Random.Range(0, 100) < 50)
            {
                List<Vector2> temp = new List<Vector2>(this.movableSquares);
                // Width / 2 is integer division, so on a 31 by 31 grid the excluded cell is (15,
                // 15).
                temp.Remove(new Vector2(Mathf.CeilToInt(Width / 2), Mathf.CeilToInt(Height / 2)));
                Vector2[] availableCoors = temp.Except(IndoorCoors).ToArray();

                bool repeatable = GameManager.RepeatableObstacle.Contains(GameManager.OutdoorObstacleDict[i]);
                GenerateSingleObstacle(GameManager.OutdoorObstacleDict[i], availableCoors);
                if (repeatable)
                {
                    i--;
                }
            }
        }

        if (Random.Range(0, 100) < 50)
            GenerateFence(this.movableSquares.Except(IndoorCoors).ToArray());
    }

    void GenerateSingleObstacle(string obstacleType, Vector2[] availableCoors)
    {
        // availableCoors must not be empty: Random.Range(0, 0) returns 0, and indexing the empty
        // array would throw.
        int index = Random.Range(0, availableCoors.Length);
        Vector2 randomCoor = availableCoors[index];
        Vector3 position = Map.GetRealWorldPosition(randomCoor);
        
        GameObject obstacle = (GameObject)Instantiate(
            Resources.Load(obstacleType), position, Quaternion.identity);
        BoxCollider[] colliders = obstacle.GetComponentsInChildren<BoxCollider>();
        Vector2[] corrospondedCoors = new Vector2[colliders.Length];
        bool isValid = true;
        // Each BoxCollider under the prefab maps to one cell. If any of those cells is outside
        // availableCoors, the whole obstacle is rejected. Matching uses exact Vector2 equality,
        // which works because GetApproximateCoordinate returns whole values.
        for (int i = 0; i < colliders.Length; i++)
        {
            corrospondedCoors[i] = Map.GetApproximateCoordinate(colliders[i].transform.position);
            if (System.Array.IndexOf(availableCoors, corrospondedCoors[i]) < 0)   //beyond available coordinates
            {
                isValid = false;
                break;
            }
        }

        if (isValid)
        {
            for (int i = 0; i < corrospondedCoors.Length; i++)
            {
                AddUnwalkable(corrospondedCoors[i]);
            }
            // The cells are marked first so the path check sees them, then reverted if any route
            // gets blocked.
            isValid = IsAllPathsValid();
            if (!isValid)
            {
                for (int i = 0; i < corrospondedCoors.Length; i++)
                {
                    AddWalkable(corrospondedCoors[i]);
                }
            }
        }

        // A rejected obstacle is destroyed; any cells it marked were already reverted above.
        if (!isValid)
            Destroy(obstacle);
    }

    void GenerateFence(Vector2[] availableCoors)
    {
        List<Vector2> fenceCoors = new List<Vector2>();
        // The fence is a straight run from a random cell in one of four directions. It grows while
        // the next cell is in availableCoors and stops at the first cell that is not, so it may be
        // a single cell long. Each step is a linear search through the array.
        Vector2 randomCoor = availableCoors[Random.Range(0, availableCoors.Length)];
        fenceCoors.Add(randomCoor);
        Vector2 nextGrowDirection = Vector2.zero;
        int grow = Random.Range(0, 4);
        switch (grow)
        {
            case 0: nextGrowDirection = Vector2.right; break;
            case 1: nextGrowDirection = -Vector2.right; break;
            case 2: nextGrowDirection = Vector2.up; break;
            case 3: nextGrowDirection = -Vector2.up; break;
        }
        bool isValid = System.Array.IndexOf(availableCoors, randomCoor + nextGrowDirection) >= 0;
        while (isValid)
        {
            randomCoor += nextGrowDirection;
            fenceCoors.Add(randomCoor);
            isValid = System.Array.IndexOf(availableCoors, randomCoor + nextGrowDirection) >= 0;
        }

        for (int i = 0; i < fenceCoors.Count; i++)
        {
            AddUnwalkable(fenceCoors[i]);
        }
        // All fence cells are marked before the path check. On success, one FenceA per cell is
        // loaded and its right axis is set along the growth direction, with cell y mapped to world
        // z. These objects are not parented under obstacleParent, so GetObstacleObjs does not
        // return them.
        isValid = IsAllPathsValid();
        if (isValid)
        {
            for (int i = 0; i < fenceCoors.Count; i++)
            {
                GameObject fence = (GameObject)Instantiate(
                    Resources.Load("Prefabs/Obstacles/FenceA"), Map.GetRealWorldPosition(fenceCoors[i]), Quaternion.identity);
                fence.transform.right = new Vector3(nextGrowDirection.x, 0, nextGrowDirection.y);
            }
        }
        else
        {
            for (int i = 0; i < fenceCoors.Count; i++)
            {
                AddWalkable(fenceCoors[i]);
            }
        }
    }

    /// <summary>
    /// The AStar pool is reset before searching, as in Start. Every spawn point must reach the
    /// first tactic point, and each tactic point must reach the next. A null path from MovePath
    /// means no route, and the first such failure returns false.
    /// </summary>
    bool IsAllPathsValid()         //验证目前已经改变的地图所有从主角生成点到战术点的路径是否可达
    {
        AStar.InitPointPool();
        for (int i = 0; i < spawnPoints.Length; i++)
        {
            if (AStar.MovePath(spawnPoints[i], tacticPoints[0]) == null)
                return false;
        }
        for (int i = 0; i < tacticPoints.Length - 1; i++)
        {
            if (AStar.MovePath(tacticPoints[i], tacticPoints[i + 1]) == null)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Places two points on each edge. Random.Range with ints excludes the upper bound, so the free
    /// coordinate is 2..Height-1 or 2..Width-1 (2..30 on a 31 by 31 grid) and corners are never
    /// picked. The two points on one edge can coincide.
    /// </summary>
    void InitSpawnPoints()
    {
        spawnPoints = new Vector2[8];
        spawnPoints[0] = new Vector2(1, Random.Range(2, Height));
        spawnPoints[1] = new Vector2(1, Random.Range(2, Height));
        spawnPoints[2] = new Vector2(Width, Random.Range(2, Height));
        spawnPoints[3] = new Vector2(Width, Random.Range(2, Height));
        spawnPoints[4] = new Vector2(Random.Range(2, Width), 1);
        spawnPoints[5] = new Vector2(Random.Range(2, Width), 1);
        spawnPoints[6] = new Vector2(Random.Range(2, Width), Height);
        spawnPoints[7] = new Vector2(Random.Range(2, Width), Height);
    }

    public bool finishedLoading = false;
	/// <summary>
	/// Parent of spawned obstacle objects. RemoveObstacle and GetObstacleObjs search its direct
	/// children.
	/// </summary>
	public GameObject obstacleParent;
}
