/*
 * Fades a renderer's texture from its own colours to one endColor, then passes that colour to
 * parentObj.Break. StartPerformToSolid switches to the self-illuminated shader and edits a private
 * copy of the main texture, keeping the starting pixels in trueCols. Once the one-second
 * changeDelay ends, the "Outlined Toon Detail" shader takes over and the colours are lerped in
 * fixed 0.04 s steps over changeTime.
 */
using UnityEngine;
                                                        
public class ColorToSolid : MonoBehaviour {

    bool isPerforming = false;
    public Color endColor;
    float changeTime = 1;
    
    float changeDelay = 1;
    float timeSinceStartChanging = 0;
    private static Shader selfIlluminShader = Shader.Find("Self-Illumin/Diffuse");
    private static Shader defaultShader = Shader.Find("Outlined Toon Detail");
    Color[] trueCols;
    Color[] currentCols;
    Texture2D mainTexture;
    Texture origionalTexture;
    float longUpdateInterval = 0.04f;
    float timeSinceLastLongUpdate = 0;
    public CharacterObject parentObj;
    public void StartPerformToSolid()
    {
        ChangeColorToSolid();

        isPerforming = true;
        changeTime = 0.5f;
        changeDelay = 1;
        timeSinceStartChanging = 0;
        timeSinceLastLongUpdate = 0;
    }

    private void ChangeColorToSolid()
    {
        renderer.material.shader = selfIlluminShader;
        origionalTexture = renderer.material.mainTexture;
        // Pixels are edited on a copy so the shared original texture is left unchanged.
        mainTexture = Instantiate(origionalTexture) as Texture2D;
        renderer.material.mainTexture = mainTexture;
        currentCols = mainTexture.GetPixels(0);
        trueCols = new Color[currentCols.Length];
        System.Array.Copy(currentCols, trueCols, currentCols.Length);
    }


    void Update()
    {
        if (isPerforming)
        {
            if (changeDelay > 0)
            {
                changeDelay -= Time.deltaTime;
                if (changeDelay <= 0)
                {
                    renderer.material.shader = defaultShader;
                }
            }
            timeSinceLastLongUpdate += Time.deltaTime;
            // At most one step runs per frame and leftover time is carried over. The timer also
            // runs during the delay, but LongUpdate applies nothing until the delay has ended.
            if (timeSinceLastLongUpdate >= longUpdateInterval)
            {
                timeSinceLastLongUpdate -= longUpdateInterval;
                LongUpdate();
            }
        }

    }

    // The texture copy lives as long as the unit it was made for.
    void OnDestroy()
    {
        if (mainTexture != null)
        {
            Destroy(mainTexture);
        }
    }

    private void LongUpdate()
    {
        // With changeTime 0.5 this takes 13 steps. After the 13th, progress is about 0.52, which
        // Color.Lerp clamps to 1, so every pixel is endColor when Break is called, once, on that
        // step.
        if (changeDelay <= 0 && timeSinceStartChanging < changeTime)
        {
            timeSinceStartChanging += longUpdateInterval;
            ChangeColorFromOrigionalColor();

            if (timeSinceStartChanging >= changeTime)
            {
                parentObj.Break(endColor);
            }
        }
    }

    private void ChangeColorFromOrigionalColor()
    {
        for (int i = 0; i < currentCols.Length; i++)
        {
            currentCols[i] = Color.Lerp(trueCols[i], endColor, timeSinceStartChanging/changeTime);
        }
        mainTexture.SetPixels(currentCols, 0);
        mainTexture.Apply();
    }
}
