/*
 * Shows a renderer's texture in one flat startColor, then fades it back to its own colours.
 * StartPerform fills a private copy of the main texture with startColor under the self-illuminated
 * shader. After a one-second delay, the shader captured in Start returns and the copy is lerped
 * from startColor to the saved original pixels in 0.04 s steps over changeTime.
 */
using UnityEngine;
                                                        
public class ColoredFromSolid : MonoBehaviour {

    bool isPerforming = false;
    public Color startColor;
    float changeTime = 0.2f;
    float changeDelay = 1;
    float timeSinceStartChanging = 0;
    private static Shader selfIlluminShader = Shader.Find("Self-Illumin/Diffuse");
    Color[] trueCols;
    Color[] currentCols;
    Texture2D mainTexture;
    Texture origionalTexture;
    Shader defaultShader;
    float longUpdateInterval = 0.04f;
    float timeSinceLastLongUpdate = 0;

    void Start()
    {
        // Start must run before StartPerform; otherwise this would capture the self-illuminated
        // shader instead of the renderer's own.
        defaultShader = renderer.material.shader;
    }

    public void StartPerform()
    {
        ChangeColorToSolid();

        isPerforming = true;
        changeTime = 0.2f;
        changeDelay = 1;
        timeSinceStartChanging = 0;
        timeSinceLastLongUpdate = 0;
    }

    private void ChangeColorToSolid()
    {
        Texture2D previousCopy = mainTexture;
        renderer.material.shader = selfIlluminShader;
        origionalTexture = renderer.material.mainTexture;
        mainTexture = Instantiate(origionalTexture) as Texture2D;
        renderer.material.mainTexture = mainTexture;
        // The copy an earlier call made is replaced on the material, so it is released.
        if (previousCopy != null)
        {
            Destroy(previousCopy);
        }
        currentCols = mainTexture.GetPixels(0);
        trueCols = new Color[currentCols.Length];
        System.Array.Copy(currentCols, trueCols, currentCols.Length);

        // Every pixel is overwritten with startColor, so the object shows one flat colour for the
        // whole delay.
        for (int i = 0; i < currentCols.Length; i++)
        {
            currentCols[i] = startColor;
        }
        mainTexture.SetPixels(currentCols, 0);
        mainTexture.Apply();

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
            if (timeSinceLastLongUpdate >= longUpdateInterval)
            {
                timeSinceLastLongUpdate -= longUpdateInterval;
                LongUpdate();
            }
        }

    }

    private void LongUpdate()
    {
        // With changeTime 0.2 this takes about five steps. When progress reaches changeTime, Lerp
        // is clamped to 1, the original colours are restored, and no further steps run.
        if (changeDelay <= 0 && timeSinceStartChanging < changeTime)
        {
            timeSinceStartChanging += longUpdateInterval;
            ChangeColorToOrigionalColor();
        }
    }

    private void ChangeColorToOrigionalColor()
    {
        for (int i = 0; i < currentCols.Length; i++)
        {
            currentCols[i] = Color.Lerp(startColor, trueCols[i], timeSinceStartChanging / changeTime);
        }
        mainTexture.SetPixels(currentCols, 0);
        mainTexture.Apply();
    }
}
