using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScenes : MonoBehaviour {
    public Slider progressSlider;// ссылка на слайдер 
    public Image loadingImage;
    public Sprite[] images;
    // Use this for initialization
    void Start () {
        // The coroutine body runs up to its first yield inside this call, so analytics are sent
        // and loading starts before the sprite and slider range below are set.
        StartCoroutine(LoadSceneAsync());
        if (PlayerPrefs.HasKey(LevelScript.KEY_CURRENT_LEVEL))
        {
            if (PlayerPrefs.GetInt(LevelScript.KEY_CURRENT_LEVEL, 0) < 4)
            {
                // Integer Random.Range excludes the upper bound, so only sprite 0 or 1 shows below
                // level 4 or with no saved level; images needs at least two entries.
                loadingImage.sprite = images[UnityEngine.Random.Range(0,2)];
            }
            else
            {
                loadingImage.sprite = images[UnityEngine.Random.Range(0, images.Length)];
            }
        }
        else
        {
           
            loadingImage.sprite = images[UnityEngine.Random.Range(0,2)];
        }

        progressSlider.minValue = 0;
        progressSlider.maxValue = 1;
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    IEnumerator LoadSceneAsync() // корутина для загрузки ассинхронно
    {
        AsyncOperation operation; //Создаём переменную, в которую будет записываться информация о загружаемой сцене
        // With no saved target the loader falls back to Home.
        string sceneName = PlayerPrefs.HasKey(Global.SCENE_TARGET_NAME) ? PlayerPrefs.GetString(Global.SCENE_TARGET_NAME) : "Home";
        if (Application.CanStreamedLevelBeLoaded(sceneName)){
            Analytics.SendMessage(Analytics.MESSAGE_VOLUME + PlayerPrefs.GetFloat(Global.PARAMETER_VOLUME, 0f));
            Debug.Log("volume -- " + Analytics.MESSAGE_VOLUME + (int)(PlayerPrefs.GetFloat(Global.PARAMETER_VOLUME, 0f) * 10));
            Analytics.SendMessage(Analytics.GUN_NAME + "_" + PlayerPrefs.GetString(Global.WEAPON_NAME));
            operation = SceneManager.LoadSceneAsync(sceneName);
        }
        else
        {
            // Reassigned so the map-started message names the scene actually loaded.
            sceneName = "Home";
            operation = SceneManager.LoadSceneAsync("Home");
        }

        Analytics.SendMessage(Analytics.MESSAGE_MAP_STARTED + sceneName);
            
        while (!operation.isDone)// Проверяем, завершена ли загрузка сцены 
        {                          // Если загрузка не завершена, 
            SetProgress(operation.progress);// Меняем значение слайдера на значение загрузки сцены
            yield return null;       // ждём 1 кадр и выполнение проверки на загрузку повторяется.
        }              

        yield return null;
    }
    // такая функция получает значение загрузки и меняет соотвественно значение progressSlider
    void SetProgress(float value)
    {
        progressSlider.value = value;
        
    }
}
