/*
 * Runs the chip-installation screen with Unity's immediate-mode GUI. It shows
 * GameManager.AllChipsInfoList as pages of five chip rows, lets the player pick a chip, shift or
 * rotate its highlight on the ChipBoardManager grid, and then confirm or remove it. Layout rects
 * and styles are built once in Start from the screen size, and OnGUI redraws the rows, page arrows
 * and control buttons every frame. currentChipIndex holds the selection, with -1 meaning none;
 * confirmed placements go into GameManager.BoostPack for curBoardIndex and are stored through
 * PlayerData.SaveBoostPacks. Update steps through the choose, move and confirm tutorials.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
public class ChipsManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake so the static ConfirmButtonRect and ChipButtons properties can return this
    /// instance's rects. Those rects hold real values only after Start has run InitRect.
    /// </summary>
    private static ChipsManager staticScript;
    /// <summary>
    /// Collects the five chip row rects as InitRect builds them.
    /// </summary>
    private List<Rect> hoverableRects = new List<Rect>();
    //GUI variables
    private Rect backButton;
    //chip robot variables
    private int chipsPerPage = 5;
    private int currentChipPage;
    /// <summary>
    /// Global index into GameManager.AllChipsInfoList of the selected chip, or -1 when nothing is
    /// selected. OnGUI shows BACK only at -1, and CONFIRM/REMOVE only at 0 or above.
    /// </summary>
    private int currentChipIndex = -1;
    private int totalChipPage;
    public ChipBoardManager chipBoard;
    public ChipBoardManager chipBoardDisable;
    //GUI chip variables
    public int hoverChipNumber = -1;
    /// <summary>
    /// The four move methods set movingChipUsed only when this is above zero.
    /// </summary>
    public int clickChipNumber = -1;

    private string lastChipDescription;
    private bool hoverChipCell;
    private bool isHoveringChipBtn;

    private Rect nextButtonRect;
    private Rect prevButtonRect;
    private Rect chipPageLabelRect;

    private Rect currentChipRect;
    private Rect currentChip1Per2Rect;
    private Rect currentChip1Per4Rect;

    private Rect confirmButtonRect;
    private Rect removeButtonRect;

    private Rect rotateButtonRect;

    private Rect[] chipButtons;

    public GameObject chipControlButtonParent;
    public int curBoardIndex;

    private bool _haveChangeChip;
    /// <summary>
    /// Chooses what CONFIRM does: false saves a newly placed chip through SaveCurrentBoard, true
    /// repositions an installed one through ChangePosChipUsed. It also chooses which list
    /// RotateChipBoard reads.
    /// </summary>
    public bool clickChipUsed = false;
    public bool movingChipUsed = false;
    /// <summary>
    /// Three shape rect variants per row, shifted right by 0, 1/4 and 3/8 of the frame size.
    /// DrawChipButtons draws into the Rate12 variant.
    /// </summary>
    private Rect[] selectedShapeChipRate11Rects   = new Rect[5];
    private Rect[] selectedShapeChipRate12Rects   = new Rect[5];
    private Rect[] selectedShapeChipRate14Rects   = new Rect[5];
    private Rect[] selectedChipNameRects      = new Rect[5];
    private Rect[] selectedChipDescRects      = new Rect[5];
    /// <summary>
    /// Rects local to a description group: entry 0 is the chip name line and entry 1 is the
    /// description body.
    /// </summary>
    private Rect[] selectedChipDescLineLocalRects = new Rect[3];

    /// <summary>
    /// Star slots laid out right to left from the right edge of the description box.
    /// </summary>
    private Rect[] starLocalRects = new Rect[3];

    private Rect selectedChipsBGRect;
    private Rect currentChipBGRect;

    private int[] chipNameFontSizes = new int[] { 12, 14, 18, 24, 30, 36, 48 };

    /// <summary>
    /// One texture per shape, indexed by BoostChipInfo.shapeType and loaded from Shapes/0 through
    /// Shapes/8.
    /// </summary>
    private Texture[] shapeChipTex = new Texture[9];
    private Texture selectedHLTex;

    private Texture selectedChipsBGTex;

    public Texture starTex;

    private GUIStyle chipNameStyle;
    private GUIStyle chipDescriptionStyle;

    private GUIStyle buttonStyle;
    private GUIStyle chipPageStyle;

    private Rect tabUnitRect;
    private Rect tabChipRect;

    private GUIStyle tabActive;
    private GUIStyle tabInactive;

    private GUIStyle arrowStyle;
    private GUIStyle rotateStyle;

    private float leftRightOffset = 1;

    private GUIStyle chipButtonStyle;
    private GUIStyle lockedChipButtonStyle;

    /// <summary>
    /// Static hook raised by each move method before the highlight is shifted.
    /// </summary>
    public static Action OnChipMoved;

    public static Rect ConfirmButtonRect
    {
        get
        {
            return staticScript.confirmButtonRect;
        }
    }

    public static Rect[] ChipButtons
    {
        get
        {
            return staticScript.chipButtons;
        }
    }

    void Awake()
    {
        staticScript = this;
    }

    // Use this for initialization
    void Start()
    {
        // Every rect and style is sized from Screen.width and Screen.height here, once; OnGUI
        // reuses them every frame.
        InitRect();
        InitTextures();
        InitStyle();
        
        // The page count computed below is a ceiling division. For example, 11 chips give (11 - 1)
        // / 5 + 1 = 3 pages. Zero chips give -1 / 5 + 1 = 1, because C# integer division truncates
        // toward zero.
        GameManager.UpdateBoostChipScripts();

        //Load current board info
        LoadCurrentBoard();

        //Total pages
        this.totalChipPage = (GameManager.AllChipsInfoList.Count - 1) / this.chipsPerPage + 1;
    }

    public bool haveChangeChip
    {
        get
        {
            return _haveChangeChip;
        }
        set
        {
            // Logs every assignment; it is set to true after a failed save and after a removal.
            Debug.Log("set _haveChangeChip: " + value);
            _haveChangeChip = value;
        }
    }
    
    /// <summary>
    /// Row height is 18% of screen height and row width is four row heights, so five stacked rows
    /// fill 90% of the screen. The bottom 10% strip holds the page label and arrows. At 1080 px
    /// high, rows are 194.4 px tall and 777.6 px wide, and the strip starts at y 972.
    /// </summary>
    void InitRect()
    {
        chipButtons = new Rect[5];
        float _smallHeight = Screen.height * 0.18f;
        float _smallWidth = _smallHeight * 4;
        for (int i = 0; i < chipButtons.Length; i++)
        {
            // Rows touch with no gap: row i starts at i * _smallHeight, with a 1% screen-width
            // left margin.
            chipButtons[i] = new Rect(Screen.width * 0.01f, _smallHeight * i, _smallWidth, _smallHeight);
            this.hoverableRects.Add(chipButtons[i]);
        }
        //dien vao selectedChipsBGRect, each item height = _smallHeight, width = _smallWidth
        selectedChipsBGRect = new Rect(Screen.height * 18f / 1080, Screen.height * 10f / 1080, _smallWidth, Screen.height * 1042f / 1080);

        //Tabs
        tabUnitRect = new Rect(selectedChipsBGRect.x, selectedChipsBGRect.y, selectedChipsBGRect.width / 2, selectedChipsBGRect.height / 18);
        tabChipRect = new Rect(selectedChipsBGRect.x + tabUnitRect.width, selectedChipsBGRect.y, selectedChipsBGRect.width / 2, selectedChipsBGRect.height / 18);
        
        //Arrow box
        float _x = chipButtons[0].x;
        // The page label is a square 80% as tall as the bottom strip and centered in it. At 1080
        // px this gives a 86.4 px label at y 972 + 10.8.
        float _height = 0.8f * (Screen.height - 5 * _smallHeight);
        float _y = 5 * _smallHeight + (Screen.height - 5 * _smallHeight - _height) / 2;
        float _width = _height;
        chipPageLabelRect = new Rect(_x, _y, _width, _height);

        //Arrow buttons
        float _buttonWidth = (_smallWidth - _width * 1.1f) / 2;
        // Arrow buttons keep a 116:32 aspect. Width is half of the row width left after the label
        // plus its 10% gap. If the height would exceed 80% of the strip, height is clamped and
        // width recomputed to keep the ratio.
        float _buttonHeight = _buttonWidth * 32 / 116;
        if (_buttonHeight > 0.8f * (Screen.height - 5 * _smallHeight))
        {
            _buttonHeight = 0.8f * (Screen.height - 5 * _smallHeight);
            _buttonWidth = _buttonHeight * 116 / 32;
        }

        float _prevButtonX = chipButtons[0].x + _width * 1.1f + ((_smallWidth - _width) / 2 - _buttonWidth) / 2;
        float _prevButtonY = 5 * _smallHeight + (Screen.height - 5 * _smallHeight - _buttonHeight) / 2;
        prevButtonRect = new Rect(_prevButtonX, _prevButtonY, _buttonWidth, _buttonHeight);
        // NEXT sits half of the row width left after the label to the right of PREV, with the same
        // size and height.
        nextButtonRect = new Rect(prevButtonRect.x + (_smallWidth - _width) / 2 , prevButtonRect.y, prevButtonRect.width, prevButtonRect.height);

        //Create button style for back, next and pre button
        float _fontHeight = _buttonHeight;
        float _backWidth  = _buttonWidth;

        // Shared by BACK, NEXT, PREV, CONFIRM, REMOVE and the selected row's box. Font size is
        // half the button height, and bottom padding is the top padding plus a tenth of the font
        // size.
        buttonStyle = new GUIStyle(GameManager.Skin.button);
        buttonStyle.fontSize = Mathf.RoundToInt(0.5f * _fontHeight);
        buttonStyle.padding = new RectOffset(buttonStyle.padding.left, buttonStyle.padding.right, buttonStyle.padding.top, buttonStyle.padding.top + buttonStyle.fontSize / 10);

        // Anchored to the right edge with a margin of a tenth of its width, level with the arrow
        // buttons.
        backButton = new Rect(Screen.width - 1.1f * _backWidth, _prevButtonY, _backWidth, _fontHeight);

        //UnitChip/selectedChipsBG: 122x1042
        //frameRect1: 27;20;81;128 kich thuoc va toa do, quy tac tuong tu
        float _frameRect1Width = selectedChipsBGRect.height * 128 / 1042;
        // Frame proportions come from a 122x1042 background layout. The Rect constructors below
        // pass _frameRect1Height as width and _frameRect1Width as height.
        float _frameRect1Height = _frameRect1Width * 81 / 122;
        float _frameRect1X = selectedChipsBGRect.x + selectedChipsBGRect.width * 27 / 758;
        float _frameRect1Y = selectedChipsBGRect.y + selectedChipsBGRect.height * 20f / 1042;
        float _frameSpacing = selectedChipsBGRect.height * 64 / 1042; //spacing is 64/1042 * height of selectedChipsBGRect

        for (int i = 0; i < selectedShapeChipRate11Rects.Length; i++)
        {
            // Row pitch is _frameSpacing + _frameRect1Width, which is (64 + 128) / 1042 of the
            // background height. The name and description rects below reuse this pitch so they
            // line up with each row.
            float _rowY = _frameRect1Y + i * (_frameSpacing + _frameRect1Width);
            selectedShapeChipRate11Rects[i] = new Rect(_frameRect1X, _rowY, _frameRect1Height, _frameRect1Width);
        }

        for (int i = 0; i < selectedShapeChipRate11Rects.Length; i++)
        {
            float _rowY = _frameRect1Y + i * (_frameSpacing + _frameRect1Width);
            selectedShapeChipRate12Rects[i] = new Rect(_frameRect1X + _frameRect1Height / 4, _rowY, _frameRect1Height, _frameRect1Width);
        }

        for (int i = 0; i < selectedShapeChipRate11Rects.Length; i++)
        {
            float _rowY = _frameRect1Y + i * (_frameSpacing + _frameRect1Width);
            selectedShapeChipRate14Rects[i] = new Rect(_frameRect1X + 3 * _frameRect1Height / 8, _rowY, _frameRect1Height, _frameRect1Width);
        }
        //chip ten
        float _chipNameRectRate24X = selectedChipsBGRect.x + selectedChipsBGRect.width * 14 / 658;
        float _chipNameRectRate24Y = selectedChipsBGRect.y + selectedChipsBGRect.height * 70 / 1042;
        float _chipNameRectRate24width = selectedChipsBGRect.width * 158 / 658;//chip name width
        float _chipNameRectRate24Height = selectedChipsBGRect.height * 40 / 1042;//chip name height

        for (int i = 0; i < selectedChipNameRects.Length; i++)
        {
            float _rowY = _chipNameRectRate24Y + i * (_frameSpacing + _frameRect1Width);
            selectedChipNameRects[i] = new Rect(_chipNameRectRate24X, _rowY, _chipNameRectRate24width, _chipNameRectRate24Height);
        }

        //chip description
        float chipRateX = selectedChipsBGRect.x + selectedChipsBGRect.width * 180 / 658;
        float chipRateWidth = selectedChipsBGRect.width * 456 / 658;
        float chipRateHeight = selectedChipsBGRect.height * 162 / 1042;
        // The description block starts 5% of its own height below the top of the background.
        float chipRateY = selectedChipsBGRect.y + chipRateHeight * 0.05f;
        for (int i = 0; i < selectedChipDescRects.Length; i++)
        {
            float _rowY = chipRateY + i * (_frameSpacing + _frameRect1Width);
            selectedChipDescRects[i] = new Rect(chipRateX, _rowY, chipRateWidth, chipRateHeight);
        }

        // Offsets are relative to the GUI.BeginGroup on each description rect, so x 0 is the
        // rect's left edge.
        selectedChipDescLineLocalRects[0] = new Rect(0, chipRateHeight * 0.05f, chipRateWidth, chipRateHeight * 0.2f);
        selectedChipDescLineLocalRects[1] = new Rect(0, chipRateHeight * 0.3f, chipRateWidth, chipRateHeight * 0.7f);

        //Stars
        float _starHeight = chipRateHeight / 4;
        float _starWidth = _starHeight;
        float _starY = 0;
        // The first star touches the right edge, and each further star sits 1.1 star widths
        // further left.
        float _starX = chipRateWidth - _starWidth;

        for (int i = 0; i < starLocalRects.Length; i++)
        {
            starLocalRects[i] = new Rect(_starX - i * _starWidth * 1.1f, _starY, _starWidth, _starHeight);
        }

        //Create chip name style
        chipNameStyle = new GUIStyle(GameManager.Skin.GetStyle("lef_label_alt"));
        // The name font size in pixels equals the height of the name line. The description font
        // fits about 3.5 lines into the body rect.
        chipNameStyle.fontSize = Mathf.RoundToInt(selectedChipDescLineLocalRects[0].height);
        chipNameStyle.normal.textColor = Color.yellow;

        //Create chip description Style
        chipDescriptionStyle = new GUIStyle(GameManager.Skin.GetStyle("lef_label_alt"));
        chipDescriptionStyle.alignment = TextAnchor.UpperLeft;
        chipDescriptionStyle.fontSize = Mathf.FloorToInt(selectedChipDescLineLocalRects[1].height / 3.5f);

        //Hightlight box
        float _highlightBoxY = Screen.height * 0.01f;
        // The preview box is centered in the span from the list background's right edge to 65% of
        // screen width, as a square a quarter of that span wide.
        float _rectHealthX = selectedChipsBGRect.x + selectedChipsBGRect.width;
        float _rectHealthWidth = Screen.width * 0.65f - _rectHealthX;
        float _highlightBoxX = _rectHealthX + _rectHealthWidth / 2;
        float _highlightBoxWidth = _rectHealthWidth * 0.25f;
        currentChipBGRect = new Rect(_highlightBoxX - _highlightBoxWidth / 2, _highlightBoxY, _highlightBoxWidth, _highlightBoxWidth);
        // The inner chip rect is inset 10% on every side of the preview box.
        currentChipRect = new Rect(currentChipBGRect.x + currentChipBGRect.width * 0.1f, currentChipBGRect.y + currentChipBGRect.height * 0.1f, _highlightBoxWidth * 0.8f, _highlightBoxWidth * 0.8f);
        currentChip1Per2Rect = new Rect(currentChipRect.x + currentChipRect.width / 4, currentChipRect.y, currentChipRect.width / 2, currentChipRect.height);
        currentChip1Per2Rect = new Rect(currentChipRect.x + 3 * currentChipRect.width / 8, currentChipRect.y, currentChipRect.width / 4, currentChipRect.height);

        // Confirm text
        float _confirmTextWidth = _smallHeight * 1.5f;
        float _confirmTextHeight = Screen.height * 0.08f;
        Rect _confirmTextRectRate17 = new Rect(_highlightBoxX, Screen.height * 0.04f, _confirmTextWidth, _confirmTextHeight);
        float _confirmButtonWidth = Screen.height * 0.1f;
        float _confirmButtonHalfWidth = _confirmButtonWidth / 2;
        float _confirmButtonHeight = Screen.height * 55 / 1080;
        float _confirmButtonWidthRate12 = _confirmButtonHeight * 191 / 55;
        float _confirmButtonXLand = Screen.width * 0.05f;

        float _removeButtonY = Screen.height * 400 / 1080;
        // REMOVE takes BACK's rect. BACK draws only when currentChipIndex < 0 and REMOVE only when
        // it is >= 0, so the two never share a frame.
        removeButtonRect = backButton;

        confirmButtonRect = removeButtonRect;
        // CONFIRM sits one REMOVE width plus 10% to the left of REMOVE.
        confirmButtonRect.x = removeButtonRect.x - removeButtonRect.width * 1.1f;
        // Square rotate button 5% of screen width wide, placed 5 px right of the preview box and
        // vertically centered on it.
        rotateButtonRect = new Rect(currentChipBGRect.x + currentChipBGRect.width + 5, currentChipBGRect.y + currentChipBGRect.height / 2 - _confirmButtonXLand / 2, _confirmButtonXLand, _confirmButtonXLand);
        tabActive = new GUIStyle(GameManager.Skin.GetStyle("unitscene_tab_active"));
        tabInactive = new GUIStyle(GameManager.Skin.GetStyle("unitscene_tab_inactive"));

        arrowStyle = new GUIStyle(GameManager.Skin.GetStyle("unitscene_arrow_style"));
        rotateStyle = new GUIStyle(GameManager.Skin.GetStyle("unitscene_rotate_style"));
    }

    void InitTextures()
    {
        // Resources.Load returns null for a missing asset, and the `as` cast gives null for a
        // non-Texture asset.
        selectedChipsBGTex = Resources.Load("Textures/GUI/UnitScene/chipslist_bg") as Texture;

        for (int i = 0; i < this.shapeChipTex.Length; i++)
        {
            shapeChipTex[i] = Resources.Load("Textures/GUI/Chips/Shapes/" + i) as Texture;
        }

        selectedHLTex = Resources.Load("Textures/GUI/UnitScene/selected_hl") as Texture;
    }

    void InitStyle()
    {
        chipButtonStyle = new GUIStyle(GameManager.Skin.GetStyle("frame_5x1"));
        lockedChipButtonStyle = new GUIStyle(GameManager.Skin.GetStyle("gray_box"));

        chipPageStyle = new GUIStyle(GameManager.Skin.box);
        chipPageStyle.alignment = TextAnchor.MiddleCenter;
        chipPageStyle.fontStyle = FontStyle.Bold;
    }

    void Update()
    {
        // Only one tutorial step is started per frame, and only while none is showing. The
        // ChooseChip callback selects chip 0. MoveChip and ConfirmChip wait for a selection, and
        // ConfirmChip's callback saves the board.
        if (!TutorialManager.IsShowingTutorial)
        {
            if (!TutorialManager.HasStepBeenShown(TutorialStep.ChooseChip))
            {
                TutorialManager.ShowTutorial(TutorialStep.ChooseChip, SelectChipTutorial);
            }
            else if (currentChipIndex >= 0 && !TutorialManager.HasStepBeenShown(TutorialStep.MoveChip))
            {
                TutorialManager.ShowTutorial(TutorialStep.MoveChip);
            }
            else if (currentChipIndex >= 0 && !TutorialManager.HasStepBeenShown(TutorialStep.ConfirmChip))
            {
                TutorialManager.ShowTutorial(TutorialStep.ConfirmChip, SaveCurrentBoard);
            }
        }
    }

    //Save current board change
    public void SaveCurrentBoard()
    {
        // On an invalid placement, the board is rebuilt from the saved BoostPack and the selection
        // jumps to the first chip of the current page.
        if (!chipBoard.CheckCanSaveChip())
        {
            Debug.LogError("Khong the save chip");
            LoadCurrentBoard();
            currentChipIndex = 0 + currentChipPage * this.chipsPerPage;
            haveChangeChip = true;
            movingChipUsed = false;
            return;
        }
        // Copies the highlighted cells into the selected chip's info, tags it with curBoardIndex,
        // and adds it to BoostPack. It then commits it to the board, persists, and clears the
        // selection.
        BoostChipInfo _chipInfo = GameManager.AllChipsInfoList[currentChipIndex];

        //Update chip info to box
        List<Vector2> _positionList = chipBoard.GetPositionHighlight();
        _chipInfo.positions = new Vector2[_positionList.Count];
        for (int i = 0; i < _positionList.Count; i++)
        {
            _chipInfo.positions[i] = _positionList[i];
        }
        _chipInfo.boardIndex = curBoardIndex;

        //(Update chip info in GameManager.BoostPack and GameManager._allChipLevel)
        int _findChipIndex = GameManager.BoostPack[curBoardIndex].IndexOf(_chipInfo);
        // The IndexOf check adds the chip only if the list does not already hold it, so confirming
        // the same chip again does not duplicate it.
        if (_findChipIndex < 0)
        {
            GameManager.BoostPack[curBoardIndex].Add(_chipInfo);
        }
        Debug.Log("BoostPack count: " + GameManager.BoostPack[curBoardIndex].Count);
        Debug.Log("SAVE " + _chipInfo.chipNumber + " " + _chipInfo.boardIndex);
        //Save change to chip board
        chipBoard.SaveChip(_chipInfo);
        //Serialize data
        PlayerData.SaveBoostPacks(GameManager.BoostPack);
        DeSelectChip();
        movingChipUsed = false;
        SoundManager.PlayClipEnum(SoundClipEnum.gain_chip);
        // PlayerPrefs.GetInt returns 0 for an absent key, so the dialog appears on the first
        // successful install only, after which the flag becomes 1.
        if (PlayerPrefs.GetInt("FirstInstallChip") == 0)
        {
            PlayerPrefs.SetInt("FirstInstallChip", 1);
            GameManager.ShowClosableDialog(
                "CONGRAT! Your robot is now slightly better and you could get 1 or 2 more score. Try to install more chips for better performance.",
                9999f, "GREAT", DialogPosEnum.CENTER);
        }
    }

    public void ChangePosChipUsed()
    {
        // Repositions an installed chip. It does nothing unless clickChipUsed is set and the
        // board's pack is non-empty.
        if (!clickChipUsed || GameManager.BoostPack[curBoardIndex].Count == 0)
            return;
        if (!chipBoard.CheckCanSaveChip())
        {
            Debug.LogError("Khong the save chip");
            LoadCurrentBoard();
            currentChipIndex = 0 + currentChipPage * this.chipsPerPage;
            haveChangeChip = true;
            movingChipUsed = false;
            return;
        }
        Debug.Log("BoostPack" + GameManager.BoostPack[curBoardIndex].Count);

        BoostChipInfo _chipInfo = GameManager.AllChipsInfoList[currentChipIndex];

        // Removing and then re-adding keeps one entry for the chip in the pack, carrying the new
        // positions; boardIndex is left as it was.
        GameManager.BoostPack[curBoardIndex].Remove(_chipInfo);
        //Update chip info to box
        List<Vector2> _positionList = chipBoard.GetPositionHighlight();
        _chipInfo.positions = new Vector2[_positionList.Count];
        for (int i = 0; i < _positionList.Count; i++)
        {
            _chipInfo.positions[i] = _positionList[i];
        }
        GameManager.BoostPack[curBoardIndex].Add(_chipInfo);
        Debug.Log("BoostPack" + GameManager.BoostPack[curBoardIndex].Count);
        Debug.Log("SAVE " + _chipInfo.chipNumber + " " + _chipInfo.boardIndex);
        //Save change to chip board
        chipBoard.SaveChip(_chipInfo);
        //Serialize data
        PlayerData.SaveBoostPacks(GameManager.BoostPack);
        DeSelectChip();
        movingChipUsed = false;
    }

    /// <summary>
    /// Each move method raises OnChipMoved, marks movingChipUsed when clickChipNumber is positive,
    /// and asks the board to shift the highlight toward one direction.
    /// </summary>
    public void MoveUpChip()
    {
        if(OnChipMoved != null)
        {
            OnChipMoved();
        }
        if (clickChipNumber > 0)
            movingChipUsed = true;
        chipBoard.MoveHighlightByDirection(ChipBoardManager.Direction.TOP);
    }

    public void MoveDownChip()
    {
        if (OnChipMoved != null)
        {
            OnChipMoved();
        }
        if (clickChipNumber > 0)
            movingChipUsed = true;
        chipBoard.MoveHighlightByDirection(ChipBoardManager.Direction.BOTTOM);
    }

    public void MoveLeftChip()
    {
        if (OnChipMoved != null)
        {
            OnChipMoved();
        }
        if (clickChipNumber > 0)
            movingChipUsed = true;
        chipBoard.MoveHighlightByDirection(ChipBoardManager.Direction.LEFT);
    }

    public void MoveRightChip()
    {
        if (OnChipMoved != null)
        {
            OnChipMoved();
        }
        if (clickChipNumber > 0)
            movingChipUsed = true;

        chipBoard.MoveHighlightByDirection(ChipBoardManager.Direction.RIGHT);
    }

    //Remove all chips on board
    public void RemoveChipOnBoard()
    {
        // The board display is cleared even when nothing is selected; with a selection, the chip
        // is also dropped from inBoardIndexList and the pack.
        chipBoard.ClearBoard();

        if (currentChipIndex < 0)
            return;

        chipBoard.inBoardIndexList.Remove(currentChipIndex);
        BoostChipInfo _chipInfo = GameManager.AllChipsInfoList[currentChipIndex];

        //Remove from box logic
        GameManager.BoostPack[curBoardIndex].Remove(_chipInfo);

        //Remove from board logic
        for (int i = 0; i < _chipInfo.positions.Length; i++)
        {
            // Saved cell vectors are converted to the board's flat cell indices before
            // un-highlighting.
            int _index = chipBoard.ConvertVectorToInt(_chipInfo.positions[i]);
            chipBoard.UnHighlight(_index);
        }
        // An empty positions array and board 0 mark the chip as uninstalled before the pack is
        // saved.
        _chipInfo.positions = new Vector2[0];
        _chipInfo.boardIndex = 0;

        //Serialize data
        PlayerData.SaveBoostPacks(GameManager.BoostPack);

        currentChipIndex = -1;
        haveChangeChip = true;
        movingChipUsed = false;
        DeSelectChip();
        SoundManager.PlayClipEnum(SoundClipEnum.ArcadeBeep02);
    }

    /// <summary>
    /// Clears the board through the static ChipBoardManager instance, then replays every saved chip
    /// of curBoardIndex onto chipBoard. A negative index leaves the board untouched.
    /// </summary>
    public void LoadCurrentBoard()
    {
        if (curBoardIndex < 0)
            return;
        ChipBoardManager.staticScript.ClearBoard();
        List<BoostChipInfo> _list = GetChipsByBoardIndex(curBoardIndex);
        Debug.Log("_list.Count: " + _list.Count);
        for (int i = 0; i < _list.Count; i++)
        {
            chipBoard.SaveChip(_list[i]);
        }
    }

    private List<BoostChipInfo> GetChipsByBoardIndex(int _boardIndex)
    {
        return GameManager.BoostPack[_boardIndex];
    }

    /// <summary>
    /// Acts only while nothing is selected; it turns to the page holding the clicked chip before
    /// selecting it.
    /// </summary>
    private void ClickChipCell(int _clickedChipIndex)
    {
        if (currentChipIndex < 0)
        {
            currentChipPage = _clickedChipIndex / this.chipsPerPage;

            SelectChip(_clickedChipIndex);
        }
    }

    /// <summary>
    /// Linear search by uniqueID over all chips; returns -1 when no chip matches.
    /// </summary>
    public static int GetChipIndexInAllchipsList(BoostChipInfo currentChip)
    {
        for (int i = 0; i < GameManager.AllChipsInfoList.Count; i++)
        {
			if (GameManager.AllChipsInfoList[i].uniqueID == currentChip.uniqueID)
			{
				return i;
			}
        }
        return -1;
    }

    private void RotateChipBoard()
    {

        // Returns early when the list it would read is empty; otherwise it indexes that list with
        // currentChipIndex.
        if (!clickChipUsed && GameManager.AllChipsInfoList.Count == 0)
            return;
        if (clickChipUsed && GameManager.BoostPack[curBoardIndex].Count == 0)
            return;
        if (!clickChipUsed)
            chipBoard.RotateChip(GameManager.AllChipsInfoList[currentChipIndex]);
        else
            chipBoard.RotateChip(GameManager.BoostPack[curBoardIndex][currentChipIndex]);
    }

    void OnGUI()
    {
        // Draw order is rows, then arrows, then control buttons, so CONFIRM/REMOVE draw over
        // earlier elements.
        DrawChipButtons();
        DrawNextPrevButtons();
        DrawControlChip();

        if (currentChipIndex < 0)
        {
            if (GUI.Button(backButton, "BACK", buttonStyle))
            {
                // After loading scene 1 and starting the looping music, it returns so nothing more
                // is drawn this frame.
                GameManager.LoadScene(1);
                SoundManager.PlayClipLoop(SoundClipEnum.AdvancingtheTroops, 1f, SoundClipEnum.AdvancingtheTroops.ToString(), true);
                return;
            }
        }
    }

    private void SelectChipTutorial()
    {
        SelectChip(0);
    }

    //Seclect a chip to add to board, set currentChipIndex
    private void SelectChip(int _selectChipIndex)
    {
        // First restores any installed chip that had been picked up, then clears the board, sets
        // the selection and shows the move controls.
        PutBackPickedUpChip();
        chipBoard.ClearBoard();
        currentChipIndex = _selectChipIndex;
        chipControlButtonParent.SetActive(true);
        // A chip not on the board is added fresh. An installed chip is picked up instead: it is
        // removed from inBoardIndexList and highlighted at its saved cells. PutBackPickedUpChip
        // relies on that state.
        if (!chipBoard.inBoardIndexList.Contains(_selectChipIndex))
        {
            chipBoard.AddChip(_selectChipIndex);
        }
        else
        {
            chipBoard.inBoardIndexList.Remove(_selectChipIndex);
            chipBoard.HighlightChip(GameManager.AllChipsInfoList[_selectChipIndex]);
        }
    }

    // An installed chip that was picked up and loses the selection without CONFIRM or REMOVE goes
    // back onto its saved cells.
    private void PutBackPickedUpChip()
    {
        // Exits when nothing is selected, when the chip is still listed on the board (not picked
        // up), or when the pack lacks it (a new chip). Otherwise the board is redrawn with the
        // chip at its saved cells.
        if (currentChipIndex < 0 || chipBoard.inBoardIndexList.Contains(currentChipIndex) || !GameManager.BoostPack[curBoardIndex].Contains(GameManager.AllChipsInfoList[currentChipIndex]))
            return;
        chipBoard.ClearBoard();
        chipBoard.SaveChip(GameManager.AllChipsInfoList[currentChipIndex]);
    }

    //Reset currentChipIndex
    private void DeSelectChip()
    {
        currentChipIndex = -1;
        // Hiding the control parent removes the on-screen move buttons along with the selection.
        chipControlButtonParent.SetActive(false);
    }

    //Render 5 chips, chip show used chip box images
    private void DrawChipButtons()
    {
        // The slot is turned into a global index; for example, page 2, slot 3 is chip 13. Slots
        // past the last chip are skipped.
        for (int i = 0; i < this.chipsPerPage; i++)
        {
            //Convert i to current page chip index
            int _i = i + currentChipPage * this.chipsPerPage;
            //This chip index is out of total chip
            if (_i >= GameManager.AllChipsInfoList.Count)
            {
                continue;
            }

            //Store the chip that displayed
            BoostChipInfo _chipInfo = GameManager.AllChipsInfoList[_i];
            //If chip is not recently selected
            if (i != currentChipIndex - this.currentChipPage * this.chipsPerPage)
            {
                //If chip is not contained in chipboard list
                if (!chipBoard.inBoardIndexList.Contains(_i))
                {
                    //Draw button style for this chip
                    if (this.DrawFreeBoostChipRow(chipButtons[i], _chipInfo))
                    {
                        //If can add current chip to chipboard
                        if (chipBoard.CanChipBeAdded(_i))
                        {
                            // Clicking a free row selects it only if the board has room. Otherwise
                            // a 3-second dialog is shown.
                            SelectChip(_i);
                        }
                        else
                        {
                            GameManager.ShowDialog("Can't add more chip to the board, please remove some to make space", 3f, DialogPosEnum.CENTER);
                        }
                    }
                }
                //Chip in chipboard, get back from box
                else
                {
                    GUI.Box(chipButtons[i], string.Empty, lockedChipButtonStyle);
                    // The gray tint applies to this row's shape, name and description, and is
                    // reset to white after the group ends.
                    GUI.color = Color.gray;
                }
            }
            //This is recently selected chip
            else
            {
                //We just display the selected layout
                GUI.Box(chipButtons[i], string.Empty, buttonStyle);
            }

            //Display chip name, chip description string
            Chip _chipScript = GameManager.AllChipsScriptList[_i];
            GUI.Box(selectedShapeChipRate12Rects[i], string.Empty);
			GUI.DrawTexture(selectedShapeChipRate12Rects[i], shapeChipTex[_chipInfo.shapeType], ScaleMode.ScaleToFit);
            GUI.BeginGroup(selectedChipDescRects[i]);
            GUI.Label(selectedChipDescLineLocalRects[0], _chipInfo.chipName, chipNameStyle);
            //Star count
			int _star = Common.ChipStar(_chipInfo.level);
            for (int j = 0; j < _star; j++)
            {
                GUI.DrawTexture(starLocalRects[j], starTex);
            }
            // The description is a format string chosen by chipNumber and filled from the chip
            // script. For example, chip021 at level 18 supplies "2".
            GUI.Label(selectedChipDescLineLocalRects[1], " " + string.Format(Common.chipDescriptions[_chipInfo.chipNumber], _chipScript.DescriptionInfo()), chipDescriptionStyle);
            GUI.EndGroup();

            GUI.color = Color.white;

            //Draw yellow highlighted near chip
            if (_i == currentChipIndex)
            {
                // The highlight is drawn last, so it overlays the row it marks.
                GUI.DrawTexture(chipButtons[i], selectedHLTex);
            }
        }
    }

    private bool DrawFreeBoostChipRow(Rect chipRect, BoostChipInfo _chipInfo)
    {
        // GUI.Button returns true only in the frame the click happens.
        if (GUI.Button(chipRect, string.Empty, chipButtonStyle))
        {
            return true;
        }

        return false;
    }

    private void DrawNextPrevButtons()
    {
        //If is not Last page and click next button
        if (this.currentChipPage < this.totalChipPage - 1)
        {
            if (GUI.Button(nextButtonRect, "NEXT", buttonStyle))
            {
                currentChipPage++;
                SelectChipAfterTurnPage();
            }
        }

        if (this.currentChipPage > 0)
        {
            if (GUI.Button(prevButtonRect, "PREV", buttonStyle))
            {
                currentChipPage--;
                SelectChipAfterTurnPage();
            }
        }

        GUI.Box(chipPageLabelRect, currentChipPage + 1 + "/" + totalChipPage, chipPageStyle);
    }

    private void SelectChipAfterTurnPage()
    {
        // Does nothing without a selection. Otherwise it moves the selection to the first free
        // chip on the new page. For example, on page 1 with chips 5 and 6 installed, chip 7 is
        // selected.
        if (currentChipIndex >= 0)
        {
			PutBackPickedUpChip();
			int _i = 0;
			int _chipIndex = _i + currentChipPage * this.chipsPerPage;
			// Looks for the first chip on the new page that is not on the board, checking at most
			// the last slot; if even that one is on the board or past the last chip, the selection
			// is dropped.
			while (chipBoard.inBoardIndexList.Contains(_chipIndex) && _i < this.chipsPerPage - 1)
			{
				_i++;
				_chipIndex++;
			}

            //If chip _chipIndex is not added to board then select it
			if (_chipIndex < GameManager.AllChipsInfoList.Count && !chipBoard.inBoardIndexList.Contains(_chipIndex))
			{
				// A free chip the board has no room for also drops the selection and clears the
				// board.
				if (chipBoard.CanChipBeAdded(_chipIndex))
				{
					SelectChip(_chipIndex);
				}
				else
				{
					chipBoard.ClearBoard();
					DeSelectChip();
				}
			}
			else
			{
				chipBoard.ClearBoard();
				DeSelectChip();
			}
        }
    }

    //Confirm and Remove button
    private void DrawControlChip()
	{
		// Controls are drawn only with a selection. CONFIRM appears only while the board reports a
		// savable placement, whereas REMOVE always does.
		if (currentChipIndex < 0)
		{
			return;
		}

        if (chipBoard.CheckCanSaveChip())
        {
            if ((GUI.Button(confirmButtonRect, "CONFIRM", buttonStyle)))
            {
                if (!clickChipUsed)
                {
                    SaveCurrentBoard();
                }
                else
                {
                    ChangePosChipUsed();
                }
            }
        }
        //Remove button
        if (currentChipIndex >= 0)
        {
            // REMOVE clears the selected chip's install from the board, the pack and storage.
            if (GUI.Button(removeButtonRect, "REMOVE", buttonStyle))
            {
                RemoveChipOnBoard();
            }
        }
    }

    private void DrawSelectFreeChip()
    {
    }

    void OnEnable()
    {
        // Refreshes the chip scripts each time the component is enabled, as Start does once.
        GameManager.UpdateBoostChipScripts();
    }

	void OnDisable()
	{

	}
}
