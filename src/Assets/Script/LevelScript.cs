/*
 * Shows a progress slider and a level number, restoring both from PlayerPrefs on Start and saving
 * them as progress grows. Start lays out the widgets first, then RestoreValue sets slider bounds
 * from Expirience.levels. IncreaceCurrentValue adds points, saves them, and when the total reaches
 * the next threshold it raises the level by one, reports it to Analytics, saves it and moves the
 * slider to the new band. Progress is a running total and is not reset on a level-up.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelScript : MonoBehaviour
{

    private int maxValue;
    private int currentValue;
    private int minValue;
    private int level;

    public static string KEY_CURRENT_PROGRESS = "current_level_progress";
    public static string KEY_CURRENT_LEVEL = "current_level";

    public Slider slider;
    public Text levelText;
    public Image levelBackground;

    public Canvas canvas;
    
    // Start is called before the first frame update
    void Start()
    {
        // With minValue at its default 0, this gives level 0 the band 0 to 50. RestoreValue may
        // replace it.
        maxValue = Expirience.levels[1];
        setPosition();
        RestoreValue();
    }

    void RestoreValue()
    {
        currentValue = PlayerPrefs.HasKey(KEY_CURRENT_PROGRESS) ? PlayerPrefs.GetInt(KEY_CURRENT_PROGRESS): 0;
        level = PlayerPrefs.HasKey(KEY_CURRENT_LEVEL) ? PlayerPrefs.GetInt(KEY_CURRENT_LEVEL): 0;

        // Level 0 keeps the band from Start. At level 8, level + 1 equals Count, so the bounds are
        // also left as they were.
        if (level != 0 && level + 1 < Expirience.levels.Count)
        {
            maxValue = Expirience.levels[level + 1];
            minValue = Expirience.levels[level];
        }

        slider.minValue = minValue;
        slider.maxValue = maxValue;
        slider.value = CalculateExpirience();

        levelText.text = level.ToString();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void setMaxValue(int value)
    {
        maxValue = value;
    }

    public void setCurrentValue(int value)
    {
        currentValue = value;
    }
    
    public void IncreaceCurrentValue(int value)
    {
        currentValue += value;

        slider.value = CalculateExpirience();
        SaveProgress();

        // Only one threshold is checked per call. For example, at level 0 a jump from 0 to 250
        // moves to level 1 only, with band 50 to 200. The slider clamps the value, and the next
        // call can move on to level 2.
        if (level + 1 < Expirience.levels.Count && currentValue >= Expirience.levels[level + 1])
        {
            level++;
            Analytics.SendMessage(Analytics.MESSAGE_LEVEL + level);
            levelText.text = level.ToString();
            SaveLevel();

            if (level != 0 && level + 1 < Expirience.levels.Count)
            {
                minValue = Expirience.levels[level];
                maxValue = Expirience.levels[level + 1];
            }

            slider.minValue = minValue;
            slider.maxValue = maxValue;
            slider.value = CalculateExpirience();
        }
    }

    float CalculateExpirience()
    {
        return currentValue;
    }

    void SaveLevel()
    {
        PlayerPrefs.SetInt(KEY_CURRENT_LEVEL, level);
    }

    void SaveProgress()
    {
        PlayerPrefs.SetInt(KEY_CURRENT_PROGRESS, currentValue);
    }

    void setPosition()
    {
        float width, height;

        width = canvas.pixelRect.width;
        height = canvas.pixelRect.height;

        RectTransform rectTransform = slider.gameObject.transform as RectTransform;
        // Everything scales from the canvas pixel height. For a height of 1000 the slider sits at
        // (800, -60) with size 500x70, and the level badge sits at (-290, 0) with size 100x100.
        rectTransform.anchoredPosition = new Vector3(height * 0.4f + height * 0.4f, -height * 0.06f, 0);
        rectTransform.sizeDelta = new Vector2(height * 0.5f, height * 0.07f);
        levelBackground.rectTransform.anchoredPosition = new Vector3(-(height*0.5f) / 2 - (height * 0.04f), 0f, 0f);
        levelBackground.rectTransform.sizeDelta = new Vector2(height * 0.1f, height * 0.1f);
    }
}
