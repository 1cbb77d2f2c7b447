/*
 * Shows one tutorial step at a time as an overlay: a hint text, for some steps a bobbing arrow,
 * and a modal window that restricts clicks to a target area. ShowTutorial lays out the step from
 * rects exposed by ChipsManager and GamePresentation. Update advances the step timer and the
 * arrow, and OnGUI draws everything. A step ends either when its clickable area is pressed, which
 * then runs the optional callback, or, for MoveChip and AnalyzeChip, on ChipsManager and
 * MineDataMonitorGUI events. Ending a step stores a PlayerPrefs flag that HasStepBeenShown reads.
 */
using System;
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    static TutorialManager staticScript;

    /// <summary>
    /// Runs after the player presses the step's clickable area. Steps that end on chip events do
    /// not run it.
    /// </summary>
    public delegate void ClickCorrectRectCallback();

    Texture _arrowTex;
    private string texturesFolder = "Textures/GUI/Tutorial/";
    public Texture ArrowTex
    {
        get
        {
            // The arrow texture is loaded from Resources on first use. If the load yields nothing,
            // the field stays null and the load is tried again on the next access.
            if (_arrowTex)
            {
                return _arrowTex;
            }
            else
            {
                _arrowTex = LoadTex("tutorial_arrow");
                return _arrowTex;
            }
        }
    }

    public static bool IsShowingTutorial
    {
        get { return staticScript.isShowingTutorial; }
    }

    TutorialStep currentStep;
    bool isShowingTutorial = false;

    bool hasArrow = false;
    DIRECTION arrowDirection;
    Rect arrowCurrentRect;
    Rect arrowStartRect;
    Rect arrowEndRect;
    Rect textRect;
    string textContent;
    GUIStyle textStyle;
    Rect clickableRect;
    GUIStyle clickableWindowStyle;
    ClickCorrectRectCallback currentCallback;

    /// <summary>
    /// Steps in this list show the animated arrow. AnalyzeChip is the only step in the switch
    /// without one.
    /// </summary>
    private TutorialStep[] stepsWithArrow = new TutorialStep[]{
        TutorialStep.ChooseChip,
        TutorialStep.MoveChip,
        TutorialStep.ConfirmChip,
        TutorialStep.SwitchWeapon,
    };

    float timeSinceStartShowingStep;

    #region Init

    void Awake()
    {
        staticScript = this;
    }

    void OnEnable()
    {
        // Both handlers end their step on game events rather than on a click. Unsubscribing in
        // OnDisable stops a disabled manager from receiving them.
        ChipsManager.OnChipMoved += OnChipMoved;
        MineDataMonitorGUI.OnAnalyzedAChip += OnChipAnalyzed;
    }

    void OnDisable()
    {
        ChipsManager.OnChipMoved -= OnChipMoved;
        MineDataMonitorGUI.OnAnalyzedAChip -= OnChipAnalyzed;
    }

    void Start()
    {
        InitStyle();
    }

    void InitStyle()
    {
        // textStyle is the skin's own style object, so the alignment and the per-step font sizes
        // change that shared style; the window style is a copy. ShowTutorial writes
        // textStyle.fontSize, so Start must have run first.
        textStyle = GameManager.Skin.GetStyle("TutorialLabel");
        textStyle.alignment = TextAnchor.MiddleLeft;
        clickableWindowStyle = new GUIStyle(GameManager.Skin.GetStyle("no_bg_button"));
    }

    #endregion

    void Update()
    {
        if (isShowingTutorial)
        {
            timeSinceStartShowingStep += Time.deltaTime;
            if (hasArrow)
            {
                UpdateArrowRect();
            }
            PerformingStep();
        }

    }

    void UpdateArrowRect()
    {
        // standardTime runs from -1 to 1 each second, and its square goes from 1 to 0 and back.
        // The lerp factor 1 - clampTime is therefore 0 at whole seconds (arrowEndRect) and 1 at
        // half seconds (arrowStartRect). At 0.25 s, standardTime is -0.5, clampTime is 0.25, and
        // the arrow is three quarters of the way to the start rect.
        float standardTime = (timeSinceStartShowingStep % 1 - 0.5f) * 2f;
        float clampTime = standardTime * standardTime;

        arrowCurrentRect.x = Mathf.Lerp(arrowEndRect.x, arrowStartRect.x, 1 - clampTime);
        arrowCurrentRect.y = Mathf.Lerp(arrowEndRect.y, arrowStartRect.y, 1 - clampTime);
        arrowCurrentRect.width = Mathf.Lerp(arrowEndRect.width, arrowStartRect.width, 1 - clampTime);
        arrowCurrentRect.height = Mathf.Lerp(arrowEndRect.height, arrowStartRect.height, 1 - clampTime);
    }

    void PerformingStep()
    {

    }

    void OnGUI()
    {
        if (isShowingTutorial)
        {
            if (hasArrow)
            {
                DrawArrow();
            }
            DrawText();

            // While the modal window shows, other GUI controls take no input. Its content is
            // clipped to clickableRect, so only that area can be pressed. Steps that set the rect
            // to zero size offer nothing to press and end through the chip events.
            clickableRect = GUI.ModalWindow(0, clickableRect, ClickAllowZone, string.Empty, clickableWindowStyle);
        }
    }

    void ClickAllowZone(int id)
    {
        // The button is sized to the screen but clipped by the window, so it covers exactly the
        // window's area.
        if (GUI.Button(new Rect(0, 0, Screen.width, Screen.height), string.Empty, clickableWindowStyle))
        {
            // The step is ended before the callback runs, so a callback that calls ShowTutorial
            // for the next step is not switched off and marked as shown.
            EndCurrentStep();
            if (currentCallback != null)
            {
                currentCallback();
            }
        }
    }

    void EndCurrentStep()
    {
        isShowingTutorial = false;
        PlayerPrefs.SetInt("tutorial_" + currentStep.ToString(), 1);
    }

    void DrawText()
    {
        Color hoverColor = textStyle.hover.textColor;
        Color normalColor = textStyle.normal.textColor;
        // During the first second the text alpha follows the step timer, for example 0.3 at 0.3 s.
        // After that the style's own alpha is used. The outline is fontSize / 15 thick, about 1.33
        // at size 20.
        if (timeSinceStartShowingStep < 1)
        {
            hoverColor.a = timeSinceStartShowingStep;
            normalColor.a = timeSinceStartShowingStep;
        }
        ShadowAndOutline.DrawOutline(textRect, textContent, textStyle, hoverColor, normalColor, textStyle.fontSize / 15f);
    }

    void DrawArrow()
    {
        // DIRECTION values are rotation angles in degrees about the arrow centre. The matrix is
        // rotated back afterwards so later GUI is not turned.
        int intArrowDIR = (int)arrowDirection;
        GUIUtility.RotateAroundPivot(intArrowDIR, arrowCurrentRect.center);
        GUI.DrawTexture(arrowCurrentRect, ArrowTex);
        GUIUtility.RotateAroundPivot(-intArrowDIR, arrowCurrentRect.center);
    }

    private Texture LoadTex(string texName)
    {
        return Resources.Load(texturesFolder + texName) as Texture;
    }
    #region Static method

    public static void ShowTutorial(TutorialStep step)
    {
        ShowTutorial(step, null);
    }

    public static void ShowTutorial(TutorialStep step, ClickCorrectRectCallback callback)
    {
        staticScript.currentCallback = callback;
        staticScript.currentStep = step;
        staticScript.isShowingTutorial = true;
        staticScript.timeSinceStartShowingStep = 0;

        if (Array.IndexOf(staticScript.stepsWithArrow, step) >= 0)
        {
            staticScript.hasArrow = true;
        }
        else
        {
            staticScript.hasArrow = false;
        }

        switch (step)
        {
            case TutorialStep.ChooseChip:
                staticScript.arrowDirection = DIRECTION.LEFT;

                // The clickable area is the chip button column: the first button's position and
                // width, with a height equal to the sum of all button heights. This requires the
                // buttons to be stacked below the first one.
                staticScript.clickableRect.x = ChipsManager.ChipButtons[0].x;
                staticScript.clickableRect.y = ChipsManager.ChipButtons[0].y;
                staticScript.clickableRect.width = ChipsManager.ChipButtons[0].width;
                staticScript.clickableRect.height = 0;
                for (int i = 0; i < ChipsManager.ChipButtons.Length; i++)
                {
                    staticScript.clickableRect.height += ChipsManager.ChipButtons[i].height;
                }

                // The arrow sits 10 px right of the column, is half a button tall and is centred
                // on the first button, with its width set by the texture's aspect. For an 80 px
                // button and a 128x64 texture it is 40 px tall and 80 px wide, 20 px below the
                // button top. The start rect is a quarter width further right, so the arrow bobs
                // toward the buttons.
                staticScript.arrowEndRect.x = staticScript.clickableRect.x + staticScript.clickableRect.width + 10;
                staticScript.arrowEndRect.height = ChipsManager.ChipButtons[0].height / 2f;
                staticScript.arrowEndRect.width = staticScript.arrowEndRect.height * (staticScript.ArrowTex.width / (float)staticScript.ArrowTex.height);
                staticScript.arrowEndRect.y = staticScript.clickableRect.y + ChipsManager.ChipButtons[0].height * .25f;
                staticScript.arrowStartRect = staticScript.arrowEndRect;
                staticScript.arrowStartRect.x = staticScript.arrowEndRect.x + .25f * staticScript.arrowEndRect.width;

                staticScript.textContent = "Click on a chip to process";
                // The text starts a fifth of the arrow width past the start rect and runs to 90%
                // of the screen width. The font is half the arrow height, which is a quarter of a
                // button's height.
                staticScript.textRect.x = staticScript.arrowStartRect.x + staticScript.arrowStartRect.width * 1.2f;
                staticScript.textRect.height = staticScript.arrowStartRect.height * 2f;
                staticScript.textRect.width = Screen.width * 0.9f - staticScript.textRect.x;
                staticScript.textStyle.fontSize = Mathf.RoundToInt(staticScript.arrowEndRect.height / 2);
                break;

            case TutorialStep.MoveChip:
                staticScript.clickableRect.width = 0;
                staticScript.clickableRect.height = 0;
                staticScript.arrowDirection = DIRECTION.BOTTOM;
                // Points down, 10% of the screen width right of the chip column. Its bottom edge
                // sits a fifth of its height above 40% of the screen height. The start rect is a
                // quarter height higher, so the arrow bobs downward.
                staticScript.arrowEndRect.x = ChipsManager.ChipButtons[0].x + ChipsManager.ChipButtons[0].width + Screen.width * .1f;
                staticScript.arrowEndRect.width = Screen.width * .05f;
                staticScript.arrowEndRect.height = staticScript.arrowEndRect.width * staticScript.ArrowTex.height / staticScript.ArrowTex.width;
                staticScript.arrowEndRect.y = Screen.height * .4f - staticScript.arrowEndRect.height * 1.2f;
                staticScript.arrowStartRect = staticScript.arrowEndRect;
                staticScript.arrowStartRect.y = staticScript.arrowEndRect.y - .25f * staticScript.arrowEndRect.height;

                staticScript.textContent = "Click on one of the arrow to move chip";
                staticScript.textRect.x = ChipsManager.ChipButtons[0].x + ChipsManager.ChipButtons[0].width + 10;
                staticScript.textRect.height = ChipsManager.ChipButtons[0].height;
                staticScript.textRect.width = Screen.width * .2f;
                staticScript.textStyle.fontSize = Mathf.RoundToInt(ChipsManager.ChipButtons[0].height / 4f);
                break;

            case TutorialStep.ConfirmChip:
                staticScript.clickableRect = ChipsManager.ConfirmButtonRect;
                staticScript.arrowDirection = DIRECTION.RIGHT;
                // The arrow sits 10 px left of the confirm button, is half its height and is
                // centred on it. The start rect is a quarter width further left.
                staticScript.arrowEndRect.height = ChipsManager.ConfirmButtonRect.height / 2;
                staticScript.arrowEndRect.width = staticScript.arrowEndRect.height * (staticScript.ArrowTex.width / (float)staticScript.ArrowTex.height);
                staticScript.arrowEndRect.x = ChipsManager.ConfirmButtonRect.x - 10 - staticScript.arrowEndRect.width;
                staticScript.arrowEndRect.y = ChipsManager.ConfirmButtonRect.y + ChipsManager.ConfirmButtonRect.height / 4f;
                staticScript.arrowStartRect = staticScript.arrowEndRect;
                staticScript.arrowStartRect.x = staticScript.arrowEndRect.x - .25f * staticScript.arrowEndRect.width;

                staticScript.textContent = "Click \"CONFIRM\" to install your chip. It's will boost your robot strength in battle";
                staticScript.textRect.x = ChipsManager.ChipButtons[0].x + ChipsManager.ChipButtons[0].width + 10;
                // The text fills the space from the middle of the fifth chip button down to the
                // screen bottom, between the chip column and the confirm button with a 20 px
                // margin. This needs at least five ChipButtons.
                staticScript.textRect.y = ChipsManager.ChipButtons[4].y + ChipsManager.ChipButtons[4].height /2f;
                staticScript.textRect.height = Screen.height - staticScript.textRect.y;
                staticScript.textRect.width = ChipsManager.ConfirmButtonRect.x - staticScript.textRect.x - 20;
                staticScript.textStyle.fontSize = 20;
                GUIContent content = new GUIContent(staticScript.textContent);
                // Shrinks the font by 2 until the wrapped text fits the height, for example 20,
                // then 18, then 16. If the text never fits, it stops at 2.
                while(staticScript.textStyle.CalcHeight(content, staticScript.textRect.width) > staticScript.textRect.height && staticScript.textStyle.fontSize > 2){
                    staticScript.textStyle.fontSize -= 2;
                }
                break;

            case TutorialStep.AnalyzeChip:
                staticScript.clickableRect.width = 0;
                staticScript.clickableRect.height = 0;
                staticScript.textContent = "Click on the chip card to analyze it";
                // No arrow and no clickable area. The text box is inset from the top-left corner
                // by 5% of the screen width on both axes.
                staticScript.textRect.x = Screen.width * .05f;
                staticScript.textRect.y = staticScript.textRect.x;
                staticScript.textRect.height = Screen.height * .2f;
                staticScript.textRect.width = Screen.width * .3f;
                staticScript.textStyle.fontSize = 20;
                break;

            case TutorialStep.SwitchWeapon:
                staticScript.clickableRect = GamePresentation.AttackModeButtonRect;
                staticScript.arrowDirection = DIRECTION.RIGHT;
                // The arrow takes the button's height and y, gets its width from the texture
                // aspect, and sits 10 px left of the button.
                staticScript.arrowEndRect = GamePresentation.AttackModeButtonRect;
                staticScript.arrowEndRect.width = staticScript.arrowEndRect.height * (staticScript.ArrowTex.width / (float)staticScript.ArrowTex.height);
                staticScript.arrowEndRect.x -= staticScript.arrowEndRect.width + 10;
                staticScript.arrowStartRect = staticScript.arrowEndRect;
                staticScript.arrowStartRect.x = staticScript.arrowEndRect.x - .25f * staticScript.arrowEndRect.width;

                staticScript.textContent = "Click to change ammo type to splash";
                // The text box sits above the button and extends 10% of the screen width further
                // left.
                staticScript.textRect.x = GamePresentation.AttackModeButtonRect.x - Screen.width * .1f;
                staticScript.textRect.y = GamePresentation.AttackModeButtonRect.y - Screen.height * .2f;
                staticScript.textRect.width = GamePresentation.AttackModeButtonRect.width + Screen.width * .1f;
                staticScript.textRect.height = Screen.height * .2f;
                staticScript.textStyle.fontSize = 20;
                break;
        }

    }

    public static bool HasStepBeenShown(TutorialStep step)
    {
        // GetInt returns 0 for a key that was never written, so a step never shown reads as false.
        return PlayerPrefs.GetInt("tutorial_" + step.ToString()) > 0;
    }

    #endregion

    private void OnChipMoved()
    {
        // Ends the step without running currentCallback.
        if (isShowingTutorial && currentStep == TutorialStep.MoveChip)
        {
            EndCurrentStep();
        }
    }

    private void OnChipAnalyzed()
    {
        if (isShowingTutorial && currentStep == TutorialStep.AnalyzeChip)
        {
            EndCurrentStep();
        }
    }

    private enum DIRECTION
    {
        TOP = 90,
        RIGHT = 180,
        BOTTOM = -90,
        LEFT = 0,
    }
}
