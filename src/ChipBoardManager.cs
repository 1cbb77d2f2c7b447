/*
 * Builds a 6 by 6 board of clickable cells under this object and manages placing multi-cell chips
 * on it. The chip being placed is a set of highlighted cell indexes. AddChip or HighlightChip fill
 * indexCellHighlightList, MoveHighlightByDirection and RotateChip replace it through
 * UpdateIndexCellHighlight, and SaveChip turns it into used cells joined by bridge objects. Each
 * cell has an index from 0 to 35 and a 1-based (row, colum) Vector2, with chipcellPosition and
 * chipCellTranforms sharing the index. GetAllRealWorldPosition, run from Start, fills those lists,
 * so it must run before any other call.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ChipBoardManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the instance that woke. The static CurColor property reads and writes
    /// through it, so CurColor only works after Awake has run.
    /// </summary>
    public static ChipBoardManager staticScript;
    public GameObject chipCamera;
    /// <summary>
    /// Assigned this object's transform in Awake; every generated cell is parented to it.
    /// </summary>
    public Transform chipBoardTranform;
    /// <summary>
    /// Template cloned by SaveChip for each bridge drawn between two adjacent cells of a saved
    /// chip.
    /// </summary>
    public GameObject chipCellBridgeObj;
    /// <summary>
    /// Board origin: cell (1,1) sits here and every other cell is offset from it in
    /// GetAllRealWorldPosition.
    /// </summary>
    Vector3 point11Pos;
    public Material highlightCellMat, cellMat;
    /// <summary>
    /// Indexed by chipNumber % 9 in SaveChip and ChipCellUsed, so it needs at least nine entries.
    /// </summary>
    public Material[] cellUsedMat;
    /// <summary>
    /// Applied by UpdateIndexCellHighlight to a highlighted cell that already belongs to a saved
    /// chip.
    /// </summary>
    public Material cellError;

    /// <summary>
    /// Each bridge object paired with the two cell coordinates it joins, so RemoveBridgeForCell can
    /// find every bridge touching a cell.
    /// </summary>
    List<KeyValuePair<GameObject, Vector2[]>> chipBridgeObjs = new List<KeyValuePair<GameObject, Vector2[]>>();
    /// <summary>
    /// Local cell positions in index order, filled alongside the other per-cell lists.
    /// </summary>
    List<Vector3> realWorldPosition = new List<Vector3>();
    /// <summary>
    /// Cell transforms by index. Its Count, 36, is the bound the neighbour checks test against.
    /// </summary>
    List<Transform> chipCellTranforms = new List<Transform>();
    /// <summary>
    /// The 1-based (row, colum) coordinate of each index, where index = (row - 1) * _height +
    /// (colum - 1), so index 13 is (3,2). IndexOf on this list converts a coordinate back to its
    /// index.
    /// </summary>
    List<Vector2> chipcellPosition = new List<Vector2>();
    /// <summary>
    /// Coordinates not taken by a saved chip. Highlighting does not remove a cell, so the cells of
    /// a chip being moved still count as empty for GetAvaiableSlots. Only ChipCellUsed removes a
    /// coordinate and only RemoveChipCellUsed adds one back.
    /// </summary>
    List<Vector2> allEmptySlot = new List<Vector2>();
    /// <summary>
    /// Cells of the chip being placed, in the order they were highlighted. The rotate methods treat
    /// entry 0 as the pivot and entries 1 and 2 as the cells that show the orientation, so this
    /// order matters.
    /// </summary>
    List<int> indexCellHighlightList = new List<int>();
    /// <summary>
    /// Cells occupied by saved chips. A cell can be in this list and in the highlight list at once
    /// while a moved chip overlaps it.
    /// </summary>
    List<int> indexCellUsed = new List<int>();
    int curColor;
    /// <summary>
    /// Static access to curColor through staticScript; ClearBoard resets it to 0.
    /// </summary>
    public static int CurColor
    {
        get { return staticScript.curColor; }
        set
        {
            staticScript.curColor = value;
        }
    }
    /// <summary>
    /// Indexes are split into row and colum by _height, so each run of six consecutive indexes
    /// shares one row value. A step of ±1 changes colum and a step of ±_height changes row.
    /// </summary>
    int _width = 6;
    int _height = 6;
    /// <summary>
    /// Spacing between cell centres, matching the 1.5 x/z scale given to each cell.
    /// </summary>
    float _cellWidth = 1.5f;
    /// <summary>
    /// Chip indexes currently on the board, each kept once. ChipCellUsed adds them and
    /// RemoveChipCellUsed removes them.
    /// </summary>
    public List<int> inBoardIndexList = new List<int>();

    /// <summary>
    /// Runs before Start, so staticScript is set before the board is built.
    /// </summary>
    void Awake()
    {
        staticScript = this;
        chipBoardTranform = transform;
    }
    /// <summary>
    /// Builds the board. Until this runs the per-cell lists are empty, so any index lookup before
    /// it throws.
    /// </summary>
    void Start()
    {
        GetAllRealWorldPosition();
    }
    void Update()
    {

    }

    #region Initialize
    /// <summary>
    /// Creates the 36 cell objects and fills the per-cell lists in index order. For i = 13, row =
    /// 13 / 6 + 1 = 3 and colum = 13 % 6 + 1 = 2, so the cell is named 3x2 and placed 3.0 along -x
    /// and 1.5 along +z from point11Pos.
    /// </summary>
    void GetAllRealWorldPosition()
    {
        realWorldPosition.Clear();

        Vector3 cellPosi = Vector3.zero;
        Vector2 cellCoor = Vector2.zero;
        // Loops _width * _height times but splits i by _height alone, which covers the board
        // because both are 6.
        for (int i = 0; i < _width * _height; i++)
        {
            int row = i / _height + 1;
            int colum = i % _height + 1;
            cellPosi.x = point11Pos.x - (row - 1) * _cellWidth;
            cellPosi.z = point11Pos.z + (colum - 1) * _cellWidth;
            cellPosi.y = 0;
            cellCoor.x = row;
            cellCoor.y = colum;
            // Spawned one unit below cellPosi in world space, then re-parented and given cellPosi
            // as its local position, so its final place is relative to the board. The 90 degree x
            // rotation lays the prefab flat.
            GameObject chipCellObj = (GameObject)Instantiate(Resources.Load(Common.chipCellPrefab), cellPosi - Vector3.up, Quaternion.Euler(90, 0, 0));
            chipCellObj.name = row + "x" + colum;
            chipCellObj.transform.parent = chipBoardTranform;
            chipCellObj.transform.localPosition = cellPosi;
            chipCellObj.transform.localScale = new Vector3(1.5f, 1, 1.5f);
            // Gives the cell's click handler its index and the camera, so clicks map back to this
            // manager's index scheme.
            ClickChipCell script = chipCellObj.GetComponent<ClickChipCell>();
            script.chipCellNumber = i;
            script.chipCellCamera = chipCamera;

            realWorldPosition.Add(cellPosi);
            chipCellTranforms.Add(chipCellObj.transform);
            chipcellPosition.Add(cellCoor);
            // Every cell starts empty.
            allEmptySlot.Add(cellCoor);
        }
    }

    #endregion
    #region BOARD CONTROL
    /// <summary>
    /// Marks a cell as part of the chip being placed: the Box001 child gets the highlight material,
    /// the cell starts blinking, and its index is appended to indexCellHighlightList with no
    /// duplicate check. Bridges touching the cell's coordinate are destroyed, so a saved chip
    /// pulled back into editing loses its joins.
    /// </summary>
    public void Highlight(int cellIndex)
    {
        GameObject box = chipCellTranforms[cellIndex].FindChild("Box001").gameObject;
        box.renderer.material = highlightCellMat;
        indexCellHighlightList.Add(cellIndex);
        ClickChipCell chipCellScript = chipCellTranforms[cellIndex].GetComponent<ClickChipCell>();
        chipCellScript.StartBlink();
        RemoveBridgeForCell(chipcellPosition[cellIndex]);
    }
    /// <summary>
    /// Reverses Highlight for one cell. If the cell is also in indexCellUsed, RemoveChipCellUsed
    /// then frees it, clearing its chip data and returning its coordinate to allEmptySlot.
    /// </summary>
    public void UnHighlight(int i)
    {
        GameObject box = chipCellTranforms[i].FindChild("Box001").gameObject;
        box.renderer.material = cellMat;
        ClickChipCell chipCellScript = chipCellTranforms[i].GetComponent<ClickChipCell>();
        chipCellScript.StopBlink();
        if (indexCellHighlightList.Contains(i))
        {
            indexCellHighlightList.Remove(i);
        }
        if (indexCellUsed.Contains(i))
        {
            RemoveChipCellUsed(i);
        }
    }
    /// <summary>
    /// Resets curColor and drops every highlighted cell.
    /// </summary>
    public void ClearBoard()
    {
        curColor = 0;
        // Walks from the end because each UnHighlight removes its own entry, which would shift the
        // remaining items under a forward loop.
        for (int i = indexCellHighlightList.Count - 1; i >= 0; i--)
        {
            UnHighlight(indexCellHighlightList[i]);
        }
    }
    /// <summary>
    /// Returns a saved chip's cell to the empty pool. Its coordinate goes back into allEmptySlot,
    /// its chip index leaves inBoardIndexList, and its ClickChipCell links are cleared. On a cell
    /// that is not in indexCellUsed it only logs an error.
    /// </summary>
    public void RemoveChipCellUsed(int i)
    {
        if (indexCellUsed.Contains(i))
        {
            Debug.Log("RemoveChipCellUsed " + i);
            indexCellUsed.Remove(i);
            allEmptySlot.Add(chipcellPosition[i]);
            GameObject box = chipCellTranforms[i].FindChild("Box001").gameObject;
            ClickChipCell chipCellScript = chipCellTranforms[i].GetComponent<ClickChipCell>();
            // List.Remove drops the first match. A chip has one entry however many cells it spans,
            // so freeing its first cell removes it and later cells find nothing to remove.
            inBoardIndexList.Remove(chipCellScript.chipIndex);
            chipCellScript.chipIndex = -1;
            chipCellScript.residedChip = null;
            chipCellScript.StopBlink();
            box.renderer.material = cellMat;
            indexCellUsed.Remove(i);
        }
        else
        {
            Debug.LogError("O chip nay chua duoc su dung");
        }
    }
    /// <summary>
    /// A cell counts as taken if it is highlighted or used; the placement searches treat both cases
    /// the same.
    /// </summary>
    bool CheckCellHighlight(int i)
    {
        if (indexCellHighlightList.Contains(i))
        {
            return true;
        }
        if (indexCellUsed.Contains(i))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Commits the highlighted chip. Each position becomes a used cell, then every pair of
    /// positions one step apart on a single axis gets a bridge. With four cells the nested loop
    /// tests all six pairs; for (2,3) and (2,4) x matches and y differs by 1, so a bridge is
    /// spawned with Euler(90,0,0).
    /// </summary>
    public void SaveChip(BoostChipInfo _chipInfo)
    {
        for (int i = 0; i < _chipInfo.positions.Length; i++)
        {
            ChipCellUsed(_chipInfo.positions[i], _chipInfo);
        }
        for (int j = 0; j < _chipInfo.positions.Length; j++)
        {
            Vector2 firstChip = _chipInfo.positions[j];
            for (int k = j + 1; k < _chipInfo.positions.Length; k++)
            {
                Vector2 secondChip = _chipInfo.positions[k];
                // Exact adjacency test on the 1-based coordinates; diagonal neighbours such as
                // (2,3) and (3,4) get no bridge.
                if ((firstChip.x == secondChip.x && Mathf.Abs(firstChip.y - secondChip.y) == 1) || (firstChip.y == secondChip.y && Mathf.Abs(firstChip.x - secondChip.x) == 1))
                {
                    //Bridge chip together
                    int firstIndex = chipcellPosition.IndexOf(firstChip);
                    int secondIndex = chipcellPosition.IndexOf(secondChip);
                    Vector3 fristPosi = chipCellTranforms[firstIndex].position;
                    Vector3 secondPosi = chipCellTranforms[secondIndex].position;

                    // Midpoint of the two cells' world positions, shifted 0.05 along world -z.
                    Vector3 BridgePosi = (fristPosi + secondPosi) / 2 - (Vector3.forward * 0.05f);
                    GameObject chipCellBridge = Instantiate(chipCellBridgeObj, BridgePosi, Quaternion.identity) as GameObject;
                    if (firstChip.x == secondChip.x)
                    {
                        chipCellBridge.transform.rotation = Quaternion.Euler(90, 0, 0);
                    }
                    else
                    {
                        chipCellBridge.transform.rotation = Quaternion.Euler(0, 90, 90);
                    }
                    chipCellBridge.name = firstChip.ToString() + " to " + secondChip.ToString();
                    // Uses the same colour rule as ChipCellUsed, so the bridge matches its cells.
                    chipCellBridge.renderer.material = cellUsedMat[_chipInfo.chipNumber % 9];

                    //Add to list
                    chipBridgeObjs.Add(new KeyValuePair<GameObject, Vector2[]>(chipCellBridge, new Vector2[] { firstChip, secondChip }));
                }
            }
        }
        // The cells keep their used colour; only the list is emptied, without UnHighlight, because
        // ChipCellUsed has already stopped the blinking.
        indexCellHighlightList.Clear();
    }

    /// <summary>
    /// Iterates backward so RemoveAt does not skip the entry that slides into index i.
    /// </summary>
    void RemoveBridgeForCell(Vector2 cellCoor)
    {
        for (int i = chipBridgeObjs.Count - 1; i >= 0; i--)
        {
            //object find is Vector2
            if (Array.IndexOf(chipBridgeObjs[i].Value, cellCoor) >= 0)
            {
                //if be find will destroy
                Destroy(chipBridgeObjs[i].Key);
                //And remove from list
                chipBridgeObjs.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Returns coordinates in highlight order, so callers can read the chip's shape without the
    /// index scheme.
    /// </summary>
    public List<Vector2> GetPositionHighlight()
    {
        List<Vector2> cellList = new List<Vector2>();
        for (int i = 0; i < indexCellHighlightList.Count; i++)
        {
            cellList.Add(chipcellPosition[indexCellHighlightList[i]]);
        }
        return cellList;
    }
    /// <summary>
    /// Marks one coordinate as occupied by _chipInfo. IndexOf returns -1 for a coordinate that is
    /// not on the board, and indexing with -1 throws ArgumentOutOfRangeException.
    /// </summary>
    public void ChipCellUsed(Vector2 _vec, BoostChipInfo _chipInfo)
    {
        int index = chipcellPosition.IndexOf(_vec);
        GameObject box = chipCellTranforms[index].FindChild("Box001").gameObject;

        ClickChipCell chipCellScript = chipCellTranforms[index].GetComponent<ClickChipCell>();
        chipCellScript.chipIndex = ChipsManager.GetChipIndexInAllchipsList(_chipInfo);
        // Keeps a chip spanning several cells from being listed once per cell.
        if (!inBoardIndexList.Contains(chipCellScript.chipIndex))
        {
            inBoardIndexList.Add(chipCellScript.chipIndex);
        }
        chipCellScript.residedChip = _chipInfo;
        chipCellScript.StopBlink();

        box.renderer.material = cellUsedMat[_chipInfo.chipNumber % 9];
        indexCellUsed.Add(index);
        // List.Remove removes only the first copy of the coordinate.
        allEmptySlot.Remove(_vec);
    }
    #endregion
    #region GETINFOMATION
    /// <summary>
    /// Looks up the chip by index in GameManager.AllChipsInfoList, asks the shape search for the
    /// first spot that fits, and highlights it. If nothing fits, the list is empty and nothing is
    /// highlighted.
    /// </summary>
    public void AddChip(int chipIndex)
    {
        BoostChipInfo chip = GameManager.AllChipsInfoList[chipIndex];
        List<int> cellHighlights = GetCanHighlightCell((ChipShapeType)chip.shapeType);
        for (int i = 0; i < cellHighlights.Count; i++)
        {
            Highlight(cellHighlights[i]);
        }
    }

    /// <summary>
    /// Runs the same search as AddChip without changing the board; returns true when at least one
    /// placement exists.
    /// </summary>
    public bool CanChipBeAdded(int chipIndex)
    {
        BoostChipInfo chip = GameManager.AllChipsInfoList[chipIndex];
        return GetCanHighlightCell((ChipShapeType)chip.shapeType).Count > 0;
    }

    /// <summary>
    /// Pulls a saved chip back into editing. Each cell is freed and then highlighted, so its
    /// coordinates are empty for move searches and its bridges are destroyed.
    /// </summary>
    public void HighlightChip(BoostChipInfo _chip)
    {
        Vector2[] fourChip = _chip.positions;
        for (int i = 0; i < fourChip.Length; i++)
        {
            int index = chipcellPosition.IndexOf(fourChip[i]);
            RemoveChipCellUsed(index);
            Highlight(index);
        }
    }
    #endregion

    #region CREATE NEW CHIP
    /// <summary>
    /// Dispatches to the search for the shape. Each search scans indexes from 0 upward and returns
    /// the first cell set that fits, or an empty list. The default case returns the lowest free
    /// index alone, or nothing on a full board.
    /// </summary>
    List<int> GetCanHighlightCell(ChipShapeType _shape)
    {
        List<int> cells = new List<int>();
        switch (_shape)
        {
            case ChipShapeType.Square2Shape:
                cells = GetSquare2Shape();
                break;
            case ChipShapeType.Square3Shape1:
                cells = GetSquare3Shape1();
                break;
            case ChipShapeType.Square3Shape2:
                cells = GetSquare3Shape2();
                break;
            case ChipShapeType.Square4Shape1:
                cells = GetSquare4Shape1();
                break;
            case ChipShapeType.Square4Shape2:
                cells = GetSquare4Shape2();
                break;
            case ChipShapeType.Square4Shape3:
                cells = GetSquare4Shape3();
                break;
            case ChipShapeType.Square4Shape4:
                cells = GetSquare4Shape4();
                break;
            case ChipShapeType.Square4Shape5:
                cells = GetSquare4Shape5();
                break;
            default:
                for (int i = 0; i < chipCellTranforms.Count; i++)
                {
                    if (!CheckCellHighlight(i))
                    {
                        cells.Add(i);
                        break;
                    }
                }
                break;
        }
        return cells;
    }

    /// <summary>
    /// Finds the first free cell with a free neighbour, trying up (i - 1), down (i + 1), right (i -
    /// _height), then left (i + _height). On an empty board i = 0 has no up cell, so down is taken
    /// and the result is [0, 1].
    /// </summary>
    List<int> GetSquare2Shape()
    {
        List<int> cells = new List<int>();
        for (int i = 0; i < chipCellTranforms.Count; i++)
        {
            if (!CheckCellHighlight(i))
            {
                if (!CheckHighlightIndexUpCell(i))
                {
                    cells.Add(i);
                    cells.Add(i - 1);
                    break;
                }
                if (!CheckHighlightIndexDownCell(i))
                {
                    cells.Add(i);
                    cells.Add(i + 1);
                    break;
                }
                if (!CheckHighlightIndexRightCell(i))
                {
                    cells.Add(i);
                    cells.Add(i - _height);
                    break;
                }
                if (!CheckHighlightIndexLeftCell(i))
                {
                    cells.Add(i);
                    cells.Add(i + _height);
                    break;
                }
            }
        }
        return cells;
    }

    /// <summary>
    /// A straight three centred on i, tried first along colum (i - 1, i + 1) and then along row (i
    /// ± _height). On an empty board i = 0 has no up cell and no right cell, so i = 1 gives [1, 0,
    /// 2].
    /// </summary>
    List<int> GetSquare3Shape1()
    {
        List<int> cells = new List<int>();
        for (int i = 0; i < chipCellTranforms.Count; i++)
        {
            if (!CheckCellHighlight(i))
            {
                if (!CheckHighlightIndexUpCell(i) && !CheckHighlightIndexDownCell(i))
                {
                    cells.Add(i);
                    cells.Add(i - 1);
                    cells.Add(i + 1);
                    break;
                }
                if (!CheckHighlightIndexLeftCell(i) && !CheckHighlightIndexRightCell(i))
                {
                    cells.Add(i);
                    cells.Add(i - _height);
                    cells.Add(i + _height);
                    break;
                }
            }
        }
        return cells;
    }

    /// <summary>
    /// A three-cell corner with i at the bend: one colum neighbour and one row neighbour. On an
    /// empty board i = 0 fails the first two tests for lack of an up cell, and the third gives [0,
    /// 1, 6].
    /// </summary>
    List<int> GetSquare3Shape2()
    {
        List<int> cells = new List<int>();
        for (int i = 0; i < chipCellTranforms.Count; i++)
        {
            if (!CheckCellHighlight(i))
            {
                if (!CheckHighlightIndexUpCell(i) && !CheckHighlightIndexLeftCell(i))
                {
                    cells.Add(i);
                    cells.Add(i - 1);
                    cells.Add(i + _height);
                    break;
                }
                if (!CheckHighlightIndexUpCell(i) && !CheckHighlightIndexRightCell(i))
                {
                    cells.Add(i);
                    cells.Add(i - 1);
                    cells.Add(i - _height);
                    break;
                }
                if (!CheckHighlightIndexDownCell(i) && !CheckHighlightIndexLeftCell(i))
                {
                    cells.Add(i);
                    cells.Add(i + 1);
                    cells.Add(i + _height);
                    break;
                }
                if (!CheckHighlightIndexDownCell(i) && !CheckHighlightIndexRightCell(i))
                {
                    cells.Add(i);
                    cells.Add(i + 1);
                    cells.Add(i - _height);
                    break;
                }
            }
        }
        return cells;
    }

    /// <summary>
    /// A straight four with i at one end. The checks chain: CheckHighlightIndexUpCell(i - 1) only
    /// runs once i - 1 is found free, and it tests i - 2, so three calls cover the three further
    /// cells. On an empty board the result is [0, 1, 2, 3].
    /// </summary>
    List<int> GetSquare4Shape1()
    {
        List<int> cells = new List<int>();
        for (int i = 0; i < chipCellTranforms.Count; i++)
        {
            if (!CheckCellHighlight(i))
            {
                if (!CheckHighlightIndexUpCell(i)
                    && !CheckHighlightIndexUpCell(i - 1)
                    && !CheckHighlightIndexUpCell(i - 2))
                {
                    cells.Add(i);
                    cells.Add(i - 1);
                    cells.Add(i - 2);
                    cells.Add(i - 3);
                    break;
                }
                if (!CheckHighlightIndexDownCell(i)
                    && !CheckHighlightIndexDownCell(i + 1)
                    && !CheckHighlightIndexDownCell(i + 2))
                {
                    cells.Add(i);
                    cells.Add(i + 1);
                    cells.Add(i + 2);
                    cells.Add(i + 3);
                    break;
                }
                if (!CheckHighlightIndexLeftCell(i)
                    && !CheckHighlightIndexLeftCell(i + _height)
                    && !CheckHighlightIndexLeftCell(i + _height * 2))
                {
                    cells.Add(i);
                    cells.Add(i + _height);
                    cells.Add(i + _height * 2);
                    cells.Add(i + _height * 3);
                    break;
                }
                if (!CheckHighlightIndexRightCell(i)
                    && !CheckHighlightIndexRightCell(i - _height)
                    && !CheckHighlightIndexRightCell(i - _height * 2))
                {
                    cells.Add(i);
                    cells.Add(i - _height);
                    cells.Add(i - _height * 2);
                    cells.Add(i - _height * 3);
                    break;
                }
            }
        }
        return cells;
    }

    /// <summary>
    /// A 2 by 2 square with i at one corner: its colum neighbour, then the row neighbour of both
    /// cells. On an empty board i = 0 has no up cell, so the third test succeeds with [0, 1, 6, 7].
    /// </summary>
    List<int> GetSquare4Shape2()
    {
        List<int> cells = new List<int>();
        for (int i = 0; i < chipCellTranforms.Count; i++)
        {
            if (!CheckCellHighlight(i))
            {
                if (!CheckHighlightIndexUpCell(i)
                    && !CheckHighlightIndexLeftCell(i)
                    && !CheckHighlightIndexLeftCell(i - 1))
                {
                    cells.Add(i);
                    cells.Add(i - 1);
                    cells.Add(i + _height);
                    cells.Add(i - 1 + _height);
                    break;
                }
                if (!CheckHighlightIndexUpCell(i)
                    && !CheckHighlightIndexRightCell(i)
                    && !CheckHighlightIndexRightCell(i - 1))
                {
                    cells.Add(i);
                    cells.Add(i - 1);
                    cells.Add(i - _height);
                    cells.Add(i - 1 - _height);
                    break;
                }
                if (!CheckHighlightIndexDownCell(i)
                    && !CheckHighlightIndexLeftCell(i)
                    && !CheckHighlightIndexLeftCell(i + 1))
                {
                    cells.Add(i);
                    cells.Add(i + 1);
                    cells.Add(i + _height);
                    cells.Add(i + 1 + _height);
                    break;
                }
                if (!CheckHighlightIndexDownCell(i)
                    && !CheckHighlightIndexRightCell(i)
                    && !CheckHighlightIndexRightCell(i + 1))
                {
                    cells.Add(i);
                    cells.Add(i + 1);
                    cells.Add(i - _height);
                    cells.Add(i + 1 - _height);
                    break;
                }
            }
        }
        return cells;
    }

    /// <summary>
    /// An L of four in eight orientations: a three-cell line through i plus one cell beside i on
    /// the other axis. On an empty board i = 0 has no up cell and no right cell (0 - 6 &lt; 0), so
    /// the fourth test gives [0, 6, 1, 2].
    /// </summary>
    List<int> GetSquare4Shape3()
    {
        List<int> cells = new List<int>();
        for (int i = 0; i < chipCellTranforms.Count; i++)
        {
            if (!CheckCellHighlight(i))
            {
                if (!CheckHighlightIndexUpCell(i)
                    && !CheckHighlightIndexUpCell(i - 1)
                    && !CheckHighlightIndexRightCell(i))
                {
                    cells.Add(i);
                    cells.Add(i - _height);
                    cells.Add(i - 1);
                    cells.Add(i - 2);
                    break;
                }

                if (!CheckHighlightIndexUpCell(i)
                    && !CheckHighlightIndexUpCell(i - 1)
                    && !CheckHighlightIndexLeftCell(i))
                {
                    cells.Add(i);
                    cells.Add(i + _height);
                    cells.Add(i - 1);
                    cells.Add(i - 2);
                    break;
                }
                if (!CheckHighlightIndexDownCell(i)
                    && !CheckHighlightIndexDownCell(i + 1)
                    && !CheckHighlightIndexRightCell(i))
                {
                    cells.Add(i);
                    cells.Add(i - _height);
                    cells.Add(i + 1);
                    cells.Add(i + 2);
                    break;
                }
                if (!CheckHighlightIndexDownCell(i)
                    && !CheckHighlightIndexDownCell(i + 1)
                    && !CheckHighlightIndexLeftCell(i))
                {
                    cells.Add(i);
                    cells.Add(i + _height);
                    cells.Add(i + 1);
                    cells.Add(i + 2);
                    break;
                }
                if (!CheckHighlightIndexUpCell(i)
                    && !CheckHighlightIndexRightCell(i)
                    && !CheckHighlightIndexRightCell(i - _height))
                {
                    cells.Add(i);
                    cells.Add(i - 1);
                    cells.Add(i - _height);
                    cells.Add(i - _height * 2);
                    break;
                }

                if (!CheckHighlightIndexUpCell(i)
                    && !CheckHighlightIndexLeftCell(i)
                    && !CheckHighlightIndexLeftCell(i + _height))
                {
                    cells.Add(i);
                    cells.Add(i - 1);
                    cells.Add(i + _height);
                    cells.Add(i + _height * 2);
                    break;
                }
                if (!CheckHighlightIndexDownCell(i)
                    && !CheckHighlightIndexRightCell(i)
                    && !CheckHighlightIndexRightCell(i - _height))
                {
                    cells.Add(i);
                    cells.Add(i + 1);
                    cells.Add(i - _height);
                    cells.Add(i - _height * 2);
                    break;
                }

                if (!CheckHighlightIndexDownCell(i)
                    && !CheckHighlightIndexLeftCell(i)
                    && !CheckHighlightIndexLeftCell(i + _height))
                {
                    cells.Add(i);
                    cells.Add(i + 1);
                    cells.Add(i + _height);
                    cells.Add(i + _height * 2);
                    break;
                }
            }
        }
        return cells;
    }

    /// <summary>
    /// A T of four: i plus three of its four neighbours, with one layout for each missing
    /// neighbour. On an empty board i = 0 lacks both an up and a right cell and fails; i = 1 lacks
    /// only a right cell, so the fourth test gives [1, 2, 7, 0].
    /// </summary>
    List<int> GetSquare4Shape4()
    {
        List<int> cells = new List<int>();
        for (int i = 0; i < chipCellTranforms.Count; i++)
        {
            if (!CheckCellHighlight(i))
            {
                if (!CheckHighlightIndexUpCell(i)
                    && !CheckHighlightIndexLeftCell(i)
                    && !CheckHighlightIndexRightCell(i))
                {
                    cells.Add(i);
                    cells.Add(i + _height);
                    cells.Add(i - 1);
                    cells.Add(i - _height);
                    break;
                }

                if (!CheckHighlightIndexDownCell(i)
                    && !CheckHighlightIndexLeftCell(i)
                    && !CheckHighlightIndexRightCell(i))
                {
                    cells.Add(i);
                    cells.Add(i - _height);
                    cells.Add(i + 1);
                    cells.Add(i + _height);
                    break;
                }

                if (!CheckHighlightIndexUpCell(i)
                    && !CheckHighlightIndexDownCell(i)
                    && !CheckHighlightIndexRightCell(i))
                {
                    cells.Add(i);
                    cells.Add(i - 1);
                    cells.Add(i - _height);
                    cells.Add(i + 1);
                    break;
                }

                if (!CheckHighlightIndexUpCell(i)
                    && !CheckHighlightIndexDownCell(i)
                    && !CheckHighlightIndexLeftCell(i))
                {
                    cells.Add(i);
                    cells.Add(i + 1);
                    cells.Add(i + _height);
                    cells.Add(i - 1);
                    break;
                }
            }
        }
        return cells;
    }

    /// <summary>
    /// An S or Z of four made of two offset pairs. The last two tests reach the diagonal cell
    /// through a neighbour of i + _height. On an empty board i = 0 fails, because the up cell of 6
    /// is 5, which lies in another group. For i = 1 the third test gives [1, 7, 0, 8].
    /// </summary>
    List<int> GetSquare4Shape5()
    {
        List<int> cells = new List<int>();
        for (int i = 0; i < chipCellTranforms.Count; i++)
        {
            if (!CheckCellHighlight(i))
            {
                if (!CheckHighlightIndexUpCell(i)
                    && !CheckHighlightIndexRightCell(i - 1)
                    && !CheckHighlightIndexLeftCell(i))
                {
                    cells.Add(i);
                    cells.Add(i - 1);
                    cells.Add(i + _height);
                    cells.Add(i - 1 - _height);
                    break;
                }
                if (!CheckHighlightIndexUpCell(i)
                    && !CheckHighlightIndexRightCell(i)
                    && !CheckHighlightIndexLeftCell(i - 1))
                {
                    cells.Add(i);
                    cells.Add(i - 1);
                    cells.Add(i - _height);
                    cells.Add(i - 1 + _height);
                    break;
                }
                if (!CheckHighlightIndexLeftCell(i)
                    && !CheckHighlightIndexUpCell(i)
                    && !CheckHighlightIndexDownCell(i + _height))
                {
                    cells.Add(i);
                    cells.Add(i + _height);
                    cells.Add(i - 1);
                    cells.Add(i + _height + 1);
                    break;
                }
                if (!CheckHighlightIndexLeftCell(i)
                    && !CheckHighlightIndexUpCell(i + _height)
                    && !CheckHighlightIndexDownCell(i))
                {
                    cells.Add(i);
                    cells.Add(i + _height);
                    cells.Add(i + 1);
                    cells.Add(i + _height - 1);
                    break;
                }
            }
        }
        return cells;
    }

    /// <summary>
    /// Returns false only when the up cell (i - 1) exists in the same group of _height indexes and
    /// is neither highlighted nor used; an off-board cell counts as blocked. For i = 6, i - 1 = 5
    /// lies in group 0 while 6 is in group 1, so the result is true.
    /// </summary>
    bool CheckHighlightIndexUpCell(int cellIndex)
    {
        if (cellIndex - 1 >= 0 && (cellIndex - 1) / _height == cellIndex / _height)
        {
            if (!CheckCellHighlight(cellIndex - 1))
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Same test for i + 1, bounded by the cell count and the group.
    /// </summary>
    bool CheckHighlightIndexDownCell(int cellIndex)
    {
        if (cellIndex + 1 < chipCellTranforms.Count && (cellIndex + 1) / _height == cellIndex / _height)
        {
            if (!CheckCellHighlight(cellIndex + 1))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Neighbour i + _height has the next row and the same colum, so only the upper bound needs
    /// checking.
    /// </summary>
    bool CheckHighlightIndexLeftCell(int cellIndex)
    {
        if (cellIndex + _height < chipCellTranforms.Count)
        {
            if (!CheckCellHighlight(cellIndex + _height))
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// Neighbour i - _height; a negative index counts as blocked.
    /// </summary>
    bool CheckHighlightIndexRightCell(int cellIndex)
    {
        if (cellIndex - _height >= 0)
        {
            if (!CheckCellHighlight(cellIndex - _height))
            {
                return false;
            }
        }
        return true;
    }
    #endregion
    #region MOVE CHIP TO
    /// <summary>
    /// Returns -1 when the coordinate is not a board cell.
    /// </summary>
    public int ConvertVectorToInt(Vector2 _pos)
    {
        return chipcellPosition.IndexOf(_pos);
    }
    /// <summary>
    /// Throws ArgumentOutOfRangeException for an index outside 0 to 35.
    /// </summary>
    public Vector2 ConvertIntToVector(int _index)
    {
        return chipcellPosition[_index];
    }

    /// <summary>
    /// Step directions for moving the highlighted chip; each maps to one of the Get...Slot walks
    /// below.
    /// </summary>
    public enum Direction
    {
        TOP,
        RIGHT,
        BOTTOM,
        LEFT
    }
    /// <summary>
    /// Moves the highlighted chip to the nearest free placement in the given direction.
    /// CanChipMoveToDirection collects every translation of the chip into empty cells,
    /// GetBestAvaiableSlots picks the first one met walking from the chip's first cell, and
    /// UpdateIndexCellHighlight swaps the highlight. When nothing is found, the highlight stays as
    /// it was and a message is logged.
    /// </summary>
    public void MoveHighlightByDirection(Direction _direction)
    {
        List<Vector2[]> avaiableSlots;
        if (CanChipMoveToDirection(indexCellHighlightList, out avaiableSlots, _direction))
        {
            Vector2[] slotIndexes = GetBestAvaiableSlots(indexCellHighlightList, avaiableSlots, _direction);
            if (slotIndexes != null)
            {
                List<int> slotsList = FromSlotsToIndexes(slotIndexes);
                UpdateIndexCellHighlight(slotsList);
            }
            else
            {
                Debug.Log("Chip Khong di chuyen sang " + _direction + " dc");
            }
        }
        else
        {
            Debug.Log("Chip Khong di chuyen sang " + _direction + " dc");
        }
    }

    /// <summary>
    /// Fails early if stepping any cell in the direction yields Vector2.zero, the end marker of the
    /// walks, and sets avaiableSlots to null. Otherwise it returns every translation from
    /// GetAvaiableSlots and succeeds when there is at least one.
    /// </summary>
    bool CanChipMoveToDirection(List<int> slotIndexes, out List<Vector2[]> avaiableSlots, Direction direction)
    {
        for (int i = 0; i < slotIndexes.Count; i++)
        {
            //Determine chip slot coordinate
            Vector2 _slotCoordinate = chipcellPosition[slotIndexes[i]];
            switch (direction)
            {
                case Direction.RIGHT:
                    if (GetRightSlot(_slotCoordinate) == Vector2.zero)
                    {
                        avaiableSlots = null;
                        return false;
                    }
                    break;

                case Direction.LEFT:
                    if (GetLeftSlot(_slotCoordinate) == Vector2.zero)
                    {
                        avaiableSlots = null;
                        return false;
                    }
                    break;

                case Direction.TOP:
                    if (GetTopSlot(_slotCoordinate) == Vector2.zero)
                    {
                        avaiableSlots = null;
                        return false;
                    }
                    break;

                case Direction.BOTTOM:
                    if (GetBottomSlot(_slotCoordinate) == Vector2.zero)
                    {
                        avaiableSlots = null;
                        return false;
                    }
                    break;
            }
        }
        // The loop above only tests a single step per cell; the placement finally chosen can lie
        // further along the walk.
        avaiableSlots = GetAvaiableSlots(slotIndexes);
        if (avaiableSlots.Count > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Lists every translation of the shape whose cells all lie in allEmptySlot. Each empty slot is
    /// tried as the new place of the first cell, and the offset this implies is added to every
    /// other cell. For cells (2,2) and (2,3) and empty slot (4,1), the offset is (2,-1), so (4,2)
    /// must also be empty. Each result keeps the order of slotIndexes.
    /// </summary>
    List<Vector2[]> GetAvaiableSlots(List<int> slotIndexes)
    {
        List<Vector2[]> result = new List<Vector2[]>();
        // The HashSet makes each membership test a lookup instead of a list scan.
        HashSet<Vector2> hashSet = new HashSet<Vector2>(allEmptySlot);
        for (int i = 0; i < allEmptySlot.Count; i++)
        {
            Vector2 firstSlot = allEmptySlot[i];
            Vector2[] slots = new Vector2[slotIndexes.Count];
            slots[0] = firstSlot;
            // Reads slotIndexes[0] for every empty slot, so slotIndexes must not be empty while
            // any slot is free.
            Vector2 offset = firstSlot - chipcellPosition[slotIndexes[0]];
            bool canAddToResult = true;
            for (int j = 1; j < slotIndexes.Count; j++)
            {
                Vector2 currentChipCoordinate = chipcellPosition[slotIndexes[j]];
                Vector2 targetSlot = currentChipCoordinate + offset;
                canAddToResult &= hashSet.Contains(targetSlot);
                if (!canAddToResult) break;
                else slots[j] = targetSlot;
            }
            if (canAddToResult)
            {
                result.Add(slots);
            }
        }
        return result;
    }
    /// <summary>
    /// Maps coordinates back to indexes; a coordinate that is not on the board becomes -1.
    /// </summary>
    List<int> FromSlotsToIndexes(Vector2[] slots)
    {
        List<int> indexes = new List<int>();
        for (int i = 0; i < slots.Length; i++)
        {
            indexes.Add(chipcellPosition.IndexOf(slots[i]));
        }
        return indexes;
    }

    /// <summary>
    /// Walks the board from the chip's first cell, one step at a time in the direction, and returns
    /// the first placement whose first slot equals the current step. The starting cell itself is
    /// never tested because the step comes before the lookup. Returns null once the walk reaches
    /// Vector2.zero with no match.
    /// </summary>
    Vector2[] GetBestAvaiableSlots(List<int> slotIndexes, List<Vector2[]> avaiableSlots, Direction direction)
    {
        Vector2 currentSlot = chipcellPosition[slotIndexes[0]];
        while (currentSlot != Vector2.zero)
        {
            switch (direction)
            {
                case Direction.LEFT:
                    currentSlot = GetLeftSlot(currentSlot);
                    break;
                case Direction.RIGHT:
                    currentSlot = GetRightSlot(currentSlot);
                    break;
                case Direction.TOP:
                    currentSlot = GetTopSlot(currentSlot);
                    break;
                case Direction.BOTTOM:
                    currentSlot = GetBottomSlot(currentSlot);
                    break;
            }
            // Only the first slot is compared, so the walk tracks where the chip's first cell
            // would land.
            int result = avaiableSlots.FindIndex(obj => obj[0] == currentSlot);
            if (result != -1)
            {
                return avaiableSlots[result];
            }
        }
        return null;
    }

    /// <summary>
    /// Step for RIGHT: x falls by one, and from x = 1 it wraps to x = _width on the next y. (3,3)
    /// gives (2,3), (1,3) gives (6,4), and (1,6) ends the walk with Vector2.zero.
    /// </summary>
    Vector2 GetRightSlot(Vector2 currentSlot)
    {
        if (currentSlot.x == 1)
        {
            if (currentSlot.y == _height)
            {
                return Vector2.zero;
            }
            else
            {
                return new Vector2(_width, currentSlot.y + 1);
            }
        }
        else
        {
            return new Vector2(currentSlot.x - 1, currentSlot.y);
        }
    }
    /// <summary>
    /// Step for LEFT, the reverse walk: x rises by one, and from x = _width it wraps to x = 1 on
    /// the previous y. (6,4) gives (1,3); from (6,1) it yields (1,0), then (2,0) through (6,0), and
    /// only then Vector2.zero.
    /// </summary>
    Vector2 GetLeftSlot(Vector2 currentSlot)
    {
        if (currentSlot.x == _width)
        {
            if (currentSlot.y == 0)
            {
                return Vector2.zero;
            }
            else
            {
                return new Vector2(1, currentSlot.y - 1);
            }
        }
        else
        {
            return new Vector2(currentSlot.x + 1, currentSlot.y);
        }
    }
    /// <summary>
    /// Step for TOP: y falls by one, and at y = 0 it wraps to y = _height on the next x. (3,1)
    /// gives (3,0), then (4,6). The walk ends at x = _width, y = 0.
    /// </summary>
    Vector2 GetTopSlot(Vector2 currentSlot)
    {
        if (currentSlot.y == 0)
        {
            if (currentSlot.x == _width)
            {
                return Vector2.zero;
            }
            else
            {
                return new Vector2(currentSlot.x + 1, _height);
            }
        }
        else
        {
            return new Vector2(currentSlot.x, currentSlot.y - 1);
        }
    }
    /// <summary>
    /// Step for BOTTOM: y rises by one, and at y = _height it wraps to y = 0 on the previous x.
    /// (3,6) gives (2,0), then (2,1). The walk ends at x = 0, y = _height.
    /// </summary>
    Vector2 GetBottomSlot(Vector2 currentSlot)
    {
        if (currentSlot.y == _height)
        {
            if (currentSlot.x == 0)
            {
                return Vector2.zero;
            }
            else
            {
                return new Vector2(currentSlot.x - 1, 0);
            }
        }
        else
        {
            return new Vector2(currentSlot.x, currentSlot.y + 1);
        }
    }
    #endregion

    /// <summary>
    /// Returns false when any highlighted cell overlaps a saved chip's cell, the case
    /// UpdateIndexCellHighlight marks with cellError.
    /// </summary>
    public bool CheckCanSaveChip()
    {
        for (int i = 0; i < indexCellHighlightList.Count; i++)
        {
            if (indexCellUsed.Contains(indexCellHighlightList[i]))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Dispatches on the raw shapeType integer. Values 0 and 5 only log, as does anything outside 0
    /// to 8. Each rotate helper reads indexCellHighlightList[0], so a chip must already be
    /// highlighted.
    /// </summary>
    public void RotateChip(BoostChipInfo rotateChipInfo)
    {
        switch (rotateChipInfo.shapeType)
        {
            case 0:
                Debug.Log("Chip 1 o xoay kieu gi cung the");
                break;
            case 1:
                RotateSquare2Shape();
                break;
            case 2:
                RotateSquare3Shape1();
                break;
            case 3:
                RotateSquare3Shape2();
                break;
            case 4:
                RotateSquare4Shape1();
                break;
            case 5:
                Debug.Log("Hinh vuong xoay kieu gi cung the");
                break;
            case 6:
                RotateSquare4Shape3();
                break;
            case 7:
                RotateSquare4Shape4();
                break;
            case 8:
                RotateSquare4Shape5();
                break;
            default:
                Debug.Log("Khong co loai hinh chip nay");
                break;
        }
    }

    /// <summary>
    /// Places a rotated shape. All translations of it into empty cells are collected. The first one
    /// that still covers one of the rotated cells' coordinates is preferred, tested in list order
    /// so the pivot comes first; otherwise the first translation found is used. If there are no
    /// translations, a dialog is shown and the highlight is left unchanged.
    /// </summary>
    void HighlightRotatedChip(List<int> _list)
    {
        // When a rotate branch only logs, _list holds just the pivot, so every empty cell counts
        // as a placement.
        List<Vector2[]> avaiableSlots = GetAvaiableSlots(_list);

        if (avaiableSlots.Count == 0)
        {
            GameManager.ShowDialog("There is no suitable position to rotate this chip", 3f, DialogPosEnum.CENTER);
            return;
        }

        Vector2[] chosenSlots = null;
        for (int i = 0; i < _list.Count; i++)
        {
            Vector2 coor = chipcellPosition[_list[i]];
            // Array.Find returns null when no translation contains coor, and the loop moves on to
            // the next rotated cell.
            chosenSlots = Array.Find(avaiableSlots.ToArray(), obj => Array.IndexOf(obj, coor) >= 0);
            if (chosenSlots != null)
            {
                break;
            }
        }
        if (chosenSlots == null)
        {
            // Fallback: the first translation in allEmptySlot order, which can lie far from the
            // chip.
            chosenSlots = avaiableSlots[0];
        }

        UpdateIndexCellHighlight(FromSlotsToIndexes(chosenSlots));
    }
    #region Chip Shape detail
    /// <summary>
    /// Turns a two-cell chip a quarter turn about entry 0. An up/down pair becomes a row pair,
    /// using the right cell (index - _height) when it exists and the left otherwise. A row pair
    /// becomes an up/down pair, using up and otherwise down. For [7, 8], 8 is below 7 and 7 - 6 = 1
    /// exists, so _list is [7, 1].
    /// </summary>
    void RotateSquare2Shape()
    {
        List<int> _list = new List<int>();
        _list.Add(indexCellHighlightList[0]);

        if (CheckUpOfCell(indexCellHighlightList[0], indexCellHighlightList[1]) || CheckDownOfCell(indexCellHighlightList[0], indexCellHighlightList[1]))
        {
            if (CheckIndexRightCell(indexCellHighlightList[0]))
            {
                _list.Add(indexCellHighlightList[0] - _height);
            }
            else if (CheckIndexLeftCell(indexCellHighlightList[0]))
            {
                _list.Add(indexCellHighlightList[0] + _height);
            }
            else
            {
                Debug.Log("LOI");
            }
        }
        else if (CheckIndexUpCell(indexCellHighlightList[0]))
        {
            _list.Add(indexCellHighlightList[0] - 1);
        }
        else if (CheckIndexDownCell(indexCellHighlightList[0]))
        {
            _list.Add(indexCellHighlightList[0] + 1);
        }
        else
        {
            Debug.Log("LOI");
        }
        HighlightRotatedChip(_list);
    }

    /// <summary>
    /// Same rule for a line of three, which needs two steps of room on the chosen side. From [1, 0,
    /// 2], 0 is above 1; 1 has no right cell, but 7 and 13 exist, giving [1, 7, 13].
    /// </summary>
    void RotateSquare3Shape1()
    {
        List<int> _list = new List<int>();
        _list.Add(indexCellHighlightList[0]);
        if (CheckUpOfCell(indexCellHighlightList[0], indexCellHighlightList[1]) || CheckDownOfCell(indexCellHighlightList[0], indexCellHighlightList[1]))
        {
            if (CheckIndexRightCell(indexCellHighlightList[0]) && CheckIndexRightCell(indexCellHighlightList[0] - _height))
            {
                _list.Add(indexCellHighlightList[0] - _height);
                _list.Add(indexCellHighlightList[0] - _height * 2);
            }
            else if (CheckIndexLeftCell(indexCellHighlightList[0]) && CheckIndexLeftCell(indexCellHighlightList[0] + _height))
            {
                _list.Add(indexCellHighlightList[0] + _height);
                _list.Add(indexCellHighlightList[0] + _height * 2);
            }
            else
            {
                Debug.Log("LOI");
            }
        }
        else if (CheckIndexUpCell(indexCellHighlightList[0]) && CheckIndexUpCell(indexCellHighlightList[0] - 1))
        {
            _list.Add(indexCellHighlightList[0] - 1);
            _list.Add(indexCellHighlightList[0] - 2);
        }
        else if (CheckIndexDownCell(indexCellHighlightList[0]) && CheckIndexDownCell(indexCellHighlightList[0] + 1))
        {
            _list.Add(indexCellHighlightList[0] + 1);
            _list.Add(indexCellHighlightList[0] + 2);
        }
        else
        {
            Debug.Log("LOI");
        }
        HighlightRotatedChip(_list);
    }

    /// <summary>
    /// A three-cell corner. The pivot first moves one step away from any board edge it touches.
    /// Then [1] (up or down of the old pivot) and [2] (left or right of it) pick the turned layout,
    /// each direction moving one step along the cycle up, right, down, left. From [0, 1, 6]: the
    /// missing up cell gives 1 and the missing right cell gives 7. Since 1 is below 0 and 6 is left
    /// of it, _list becomes [7, 6, 13].
    /// </summary>
    void RotateSquare3Shape2()
    {
        List<int> _list = new List<int>();
        _list.Add(indexCellHighlightList[0]);
        //Tinh toan chenh lech
        if (!CheckIndexUpCell(indexCellHighlightList[0]))
        {
            _list[0]++;
        }
        if (!CheckIndexDownCell(indexCellHighlightList[0]))
        {
            _list[0]--;
        }
        if (!CheckIndexLeftCell(indexCellHighlightList[0]))
        {
            _list[0] -= _height;
        }
        if (!CheckIndexRightCell(indexCellHighlightList[0]))
        {
            _list[0] += _height;
        }
        if (CheckUpOfCell(indexCellHighlightList[0], indexCellHighlightList[1]) && CheckLeftOfCell(indexCellHighlightList[0], indexCellHighlightList[2]))
        {
            _list.Add(_list[0] - 1);
            _list.Add(_list[0] - _height);
        }
        else if (CheckUpOfCell(indexCellHighlightList[0], indexCellHighlightList[1]) && CheckRightOfCell(indexCellHighlightList[0], indexCellHighlightList[2]))
        {
            _list.Add(_list[0] + 1);
            _list.Add(_list[0] - _height);
        }
        else if (CheckDownOfCell(indexCellHighlightList[0], indexCellHighlightList[1]) && CheckRightOfCell(indexCellHighlightList[0], indexCellHighlightList[2]))
        {
            _list.Add(_list[0] + 1);
            _list.Add(_list[0] + _height);
        }
        else if (CheckDownOfCell(indexCellHighlightList[0], indexCellHighlightList[1]) && CheckLeftOfCell(indexCellHighlightList[0], indexCellHighlightList[2]))
        {
            _list.Add(_list[0] - 1);
            _list.Add(_list[0] + _height);
        }
        else
        {
            Debug.Log("LOI");
        }
        HighlightRotatedChip(_list);
    }

    /// <summary>
    /// A line of four, as in RotateSquare3Shape1 but needing three steps of room. An up/down line
    /// turns toward the right if possible, otherwise the left; a row line turns up if possible,
    /// otherwise down.
    /// </summary>
    void RotateSquare4Shape1()
    {
        List<int> _list = new List<int>();
        _list.Add(indexCellHighlightList[0]);
        if (CheckUpOfCell(indexCellHighlightList[0], indexCellHighlightList[1]) || CheckDownOfCell(indexCellHighlightList[0], indexCellHighlightList[1]))
        {
            if (CheckIndexRightCell(indexCellHighlightList[0]) && CheckIndexRightCell(indexCellHighlightList[0] - _height) && CheckIndexRightCell(indexCellHighlightList[0] - _height * 2))
            {
                _list.Add(indexCellHighlightList[0] - _height);
                _list.Add(indexCellHighlightList[0] - _height * 2);
                _list.Add(indexCellHighlightList[0] - _height * 3);
            }
            else if (CheckIndexLeftCell(indexCellHighlightList[0]) && CheckIndexLeftCell(indexCellHighlightList[0] + _height) && CheckIndexLeftCell(indexCellHighlightList[0] + _height * 2))
            {
                _list.Add(indexCellHighlightList[0] + _height);
                _list.Add(indexCellHighlightList[0] + _height * 2);
                _list.Add(indexCellHighlightList[0] + _height * 3);
            }
            else
            {
                Debug.Log("LOI");
            }
        }
        else if (CheckIndexUpCell(indexCellHighlightList[0]) && CheckIndexUpCell(indexCellHighlightList[0] - 1) && CheckIndexUpCell(indexCellHighlightList[0] - 2))
        {
            _list.Add(indexCellHighlightList[0] - 1);
            _list.Add(indexCellHighlightList[0] - 2);
            _list.Add(indexCellHighlightList[0] - 3);
        }
        else if (CheckIndexDownCell(indexCellHighlightList[0]) && CheckIndexDownCell(indexCellHighlightList[0] + 1) && CheckIndexDownCell(indexCellHighlightList[0] + 2))
        {
            _list.Add(indexCellHighlightList[0] + 1);
            _list.Add(indexCellHighlightList[0] + 2);
            _list.Add(indexCellHighlightList[0] + 3);
        }
        else
        {
            Debug.Log("LOI");
        }
        HighlightRotatedChip(_list);
    }

    /// <summary>
    /// An L of four. The pivot moves two steps off an edge it touches directly, and one more step
    /// when the neighbour on that side has no further cell, which gives the new line room. [1]
    /// marks the side of the short foot and [2] the way the line runs; each branch writes the foot
    /// and a two-cell line with both directions turned one step along up, right, down, left.
    /// </summary>
    void RotateSquare4Shape3()
    {
        List<int> _list = new List<int>();
        _list.Add(indexCellHighlightList[0]);
        if (!CheckIndexUpCell(indexCellHighlightList[0]))
        {
            _list[0] = _list[0] + 2;
        }
        if (!CheckIndexDownCell(indexCellHighlightList[0]))
        {
            _list[0] = _list[0] - 2;
        }
        if (!CheckIndexLeftCell(indexCellHighlightList[0]))
        {
            _list[0] -= _height * 2;
        }
        if (!CheckIndexRightCell(indexCellHighlightList[0]))
        {
            _list[0] += _height * 2;
        }
        if (!CheckIndexUpCell(indexCellHighlightList[0] - 1))
        {
            _list[0]++;
        }
        if (!CheckIndexDownCell(indexCellHighlightList[0] + 1))
        {
            _list[0]--;
        }
        if (!CheckIndexLeftCell(indexCellHighlightList[0] + _height))
        {
            _list[0] -= _height;
        }
        if (!CheckIndexRightCell(indexCellHighlightList[0] - _height))
        {
            _list[0] += _height;
        }

        if (CheckUpOfCell(indexCellHighlightList[0], indexCellHighlightList[1]))
        {
            if (CheckLeftOfCell(indexCellHighlightList[0], indexCellHighlightList[2]))
            {
                _list.Add(_list[0] - _height);
                _list.Add(_list[0] - 1);
                _list.Add(_list[0] - 2);
            }
            else if (CheckRightOfCell(indexCellHighlightList[0], indexCellHighlightList[2]))
            {
                _list.Add(_list[0] - _height);
                _list.Add(_list[0] + 1);
                _list.Add(_list[0] + 2);
            }
        }
        else if (CheckDownOfCell(indexCellHighlightList[0], indexCellHighlightList[1]))
        {
            if (CheckLeftOfCell(indexCellHighlightList[0], indexCellHighlightList[2]))
            {
                _list.Add(_list[0] + _height);
                _list.Add(_list[0] - 1);
                _list.Add(_list[0] - 2);
            }
            else if (CheckRightOfCell(indexCellHighlightList[0], indexCellHighlightList[2]))
            {
                _list.Add(_list[0] + _height);
                _list.Add(_list[0] + 1);
                _list.Add(_list[0] + 2);
            }
        }
        else if (CheckLeftOfCell(indexCellHighlightList[0], indexCellHighlightList[1]))
        {
            if (CheckUpOfCell(indexCellHighlightList[0], indexCellHighlightList[2]))
            {
                _list.Add(_list[0] - 1);
                _list.Add(_list[0] - _height);
                _list.Add(_list[0] - _height * 2);
            }
            else if (CheckDownOfCell(indexCellHighlightList[0], indexCellHighlightList[2]))
            {
                _list.Add(_list[0] - 1);
                _list.Add(_list[0] + _height);
                _list.Add(_list[0] + _height * 2);
            }
        }
        else if (CheckRightOfCell(indexCellHighlightList[0], indexCellHighlightList[1]))
        {
            if (CheckUpOfCell(indexCellHighlightList[0], indexCellHighlightList[2]))
            {
                _list.Add(_list[0] + 1);
                _list.Add(_list[0] - _height);
                _list.Add(_list[0] - _height * 2);
            }
            else if (CheckDownOfCell(indexCellHighlightList[0], indexCellHighlightList[2]))
            {
                _list.Add(_list[0] + 1);
                _list.Add(_list[0] + _height);
                _list.Add(_list[0] + _height * 2);
            }
        }
        else
        {
            Debug.Log("LOI");
        }
        HighlightRotatedChip(_list);
    }

    /// <summary>
    /// A T of four. The pivot moves one step off any edge, then the direction of [2] from the old
    /// pivot decides which three of the new pivot's neighbours are used. From [1, 2, 7, 0]: 1 has
    /// no right cell, so the pivot becomes 7; 7 is left of 1, so 13, 6 and 1 are added, giving [7,
    /// 13, 6, 1], a bar along colum 2 with its stem at (2,1).
    /// </summary>
    void RotateSquare4Shape4()
    {
        List<int> _list = new List<int>();
        _list.Add(indexCellHighlightList[0]);
        if (!CheckIndexUpCell(indexCellHighlightList[0]))
        {
            _list[0]++;
        }
        if (!CheckIndexDownCell(indexCellHighlightList[0]))
        {
            _list[0]--;
        }
        if (!CheckIndexLeftCell(indexCellHighlightList[0]))
        {
            _list[0] -= _height;
        }
        if (!CheckIndexRightCell(indexCellHighlightList[0]))
        {
            _list[0] += _height;
        }

        if (CheckUpOfCell(indexCellHighlightList[0], indexCellHighlightList[2]))
        {
            _list.Add(_list[0] - 1);
            _list.Add(_list[0] - _height);
            _list.Add(_list[0] + 1);
        }
        else if (CheckRightOfCell(indexCellHighlightList[0], indexCellHighlightList[2]))
        {
            _list.Add(_list[0] - _height);
            _list.Add(_list[0] + 1);
            _list.Add(_list[0] + _height);
        }
        else if (CheckDownOfCell(indexCellHighlightList[0], indexCellHighlightList[2]))
        {
            _list.Add(_list[0] + 1);
            _list.Add(_list[0] + _height);
            _list.Add(_list[0] - 1);
        }
        else if (CheckLeftOfCell(indexCellHighlightList[0], indexCellHighlightList[2]))
        {
            _list.Add(_list[0] + _height);
            _list.Add(_list[0] - 1);
            _list.Add(_list[0] - _height);
        }
        else
        {
            Debug.Log("LOI");
        }
        HighlightRotatedChip(_list);
    }

    /// <summary>
    /// An S or Z of four. The pivot moves off edges as above; then [1] being up or left of the old
    /// pivot, together with [2] on the other axis, picks one of four layouts. Any other arrangement
    /// only logs, leaving _list as the pivot alone.
    /// </summary>
    void RotateSquare4Shape5()
    {
        List<int> _list = new List<int>();
        _list.Add(indexCellHighlightList[0]);
        if (!CheckIndexUpCell(indexCellHighlightList[0]))
        {
            _list[0]++;
        }
        if (!CheckIndexDownCell(indexCellHighlightList[0]))
        {
            _list[0]--;
        }
        if (!CheckIndexLeftCell(indexCellHighlightList[0]))
        {
            _list[0] -= _height;
        }
        if (!CheckIndexRightCell(indexCellHighlightList[0]))
        {
            _list[0] += _height;
        }

        if (CheckUpOfCell(indexCellHighlightList[0], indexCellHighlightList[1]))
        {
            if (CheckLeftOfCell(indexCellHighlightList[0], indexCellHighlightList[2]))
            {
                _list.Add(_list[0] + _height);
                _list.Add(_list[0] + 1);
                _list.Add(_list[0] + _height - 1);
            }
            else if (CheckRightOfCell(indexCellHighlightList[0], indexCellHighlightList[2]))
            {
                _list.Add(_list[0] + _height);
                _list.Add(_list[0] - 1);
                _list.Add(_list[0] + _height + 1);
            }
            else
            {
                Debug.Log("LOI");
            }
        }
        else if (CheckLeftOfCell(indexCellHighlightList[0], indexCellHighlightList[1]))
        {

            if (CheckUpOfCell(indexCellHighlightList[0], indexCellHighlightList[2]))
            {
                _list.Add(_list[0] - 1);
                _list.Add(_list[0] + _height);
                _list.Add(_list[0] - 1 - _height);
            }
            else if (CheckDownOfCell(indexCellHighlightList[0], indexCellHighlightList[2]))
            {
                _list.Add(_list[0] - 1);
                _list.Add(_list[0] - _height);
                _list.Add(_list[0] - 1 + _height);
            }
            else
            {
                Debug.Log("LOI");
            }
        }
        else
        {
            Debug.Log("LOI");
        }
        HighlightRotatedChip(_list);
    }
    #endregion

    /// <summary>
    /// True when cell2 is directly up of cell1 (cell1 - 1) in the same group. For cell1 = 0, -1 / 6
    /// truncates to 0 in C#, so the group test passes and only the index comparison rules it out.
    /// </summary>
    bool CheckUpOfCell(int cell1, int cell2)
    {
        if ((cell1 - 1) / _height == cell1 / _height)
        {
            if (cell1 == cell2 + 1)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// True when cell2 is cell1 + 1 in the same group.
    /// </summary>
    bool CheckDownOfCell(int cell1, int cell2)
    {
        if ((cell1 + 1) / _height == cell1 / _height)
        {
            if (cell1 == cell2 - 1)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// True when cell2 is cell1 + _height and that index is on the board.
    /// </summary>
    bool CheckLeftOfCell(int cell1, int cell2)
    {
        if (cell1 + _height < chipCellTranforms.Count)
        {
            if (cell1 == cell2 - _height)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// True when cell2 is cell1 - _height and that index is not negative.
    /// </summary>
    bool CheckRightOfCell(int cell1, int cell2)
    {
        if (cell1 - _height >= 0)
        {
            if (cell1 == cell2 + _height)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Existence checks only, ignoring whether the neighbour is taken; the rotate methods use them
    /// to find room and to shift the pivot.
    /// </summary>
    bool CheckIndexUpCell(int cellIndex)
    {
        if ((cellIndex - 1) >= 0 && (cellIndex - 1) / _height == cellIndex / _height)
        {
            return true;
        }
        return false;
    }
    bool CheckIndexDownCell(int cellIndex)
    {
        if ((cellIndex + 1) < chipCellTranforms.Count && (cellIndex + 1) / _height == cellIndex / _height)
        {
            return true;
        }
        return false;
    }
    bool CheckIndexLeftCell(int cellIndex)
    {
        if (cellIndex + _height < chipCellTranforms.Count)
        {
            return true;
        }
        return false;
    }
    bool CheckIndexRightCell(int cellIndex)
    {
        if (cellIndex - _height >= 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Replaces the highlighted chip with the cells in _list. The old indexes are copied first
    /// because UnHighlight removes entries from indexCellHighlightList while the loop runs. New
    /// cells already used by a saved chip stay highlighted but get the cellError material, and
    /// CheckCanSaveChip then refuses the save.
    /// </summary>
    void UpdateIndexCellHighlight(List<int> _list)
    {
        List<int> getIndexOldCell = new List<int>();
        for (int i = 0; i < indexCellHighlightList.Count; i++)
        {
            getIndexOldCell.Add(indexCellHighlightList[i]);
        }
        for (int i = getIndexOldCell.Count - 1; i >= 0; i--)
        {
            UnHighlight(getIndexOldCell[i]);
        }
        for (int i = 0; i < _list.Count; i++)
        {
            Highlight(_list[i]);
            if (indexCellUsed.Contains(_list[i]))
            {
                // Set after Highlight so it replaces the highlight material.
                GameObject box_i = chipCellTranforms[_list[i]].FindChild("Box001").gameObject;
                box_i.renderer.material = cellError;
            }
        }
    }
}
