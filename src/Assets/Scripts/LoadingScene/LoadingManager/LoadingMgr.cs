/*
 * Drives the loading screen. On start it triggers TipsMgr's button mask, then loads the scene
 * named in ReadDate.Instance.sceneName asynchronously. It mirrors the load progress onto two
 * sliders, a fill image and two percent labels. Scene activation is held back until the load
 * reaches 0.9, then the bars are topped up in random steps and activation is released.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;

public class LoadingMgr : MonoBehaviour
{
    /// <summary>
    /// Seconds between progress refreshes in both loops of LoadingScene.
    /// </summary>
    readonly float speed = 0.01f;
    void Start()
    {
        TipsMgr.Instance.ButtonMaskIsClick();




        LoadingScence(ReadDate.Instance.sceneName);
    }

    void LoadingScence(string scene_str)
    {
        // A null name starts no load, so the screen stays as it is.
        if(scene_str!= null)
        {
            StartCoroutine(LoadingScene(scene_str));
        } 
    }
    IEnumerator LoadingScene(string scene_str)
    {
        Slider slider = transform.Find("Slider/Slider_realy").GetComponent<Slider>();
        Slider slider_yun = transform.Find("Slider/Slider_yun").GetComponent<Slider>();
        Image slider_img = transform.Find("Slider/Slider_copy").GetComponent<Image>();
        Text text_des1 = transform.Find("Slider/Text_2").GetComponent<Text>();
        Text text_des2 = transform.Find("Slider/Slider_copy/Text_1").GetComponent<Text>();

        AsyncOperation async = SceneManager.LoadSceneAsync(scene_str);
        // While activation is held, Unity stops async.progress at 0.9, which is why the check
        // below tests for 0.9 rather than 1.
        async.allowSceneActivation = false;
        while (!async.isDone)
        {
            slider.value = async.progress;
            slider_yun.value = async.progress;

            slider_img.fillAmount  = async.progress;

            // The # format rounds and drops a zero value: 0.456 × 100 gives "46", while 0 gives an
            // empty string, so the label reads only "%".
            string str =string.Format("{0:#}", slider.value*100 );
            text_des1.text = str+ "%";
            text_des2.text = str+ "%";
            if (async.progress >= 0.9f)
            {
                while (slider.value < 1)
                { 
                    float step = Random.Range(0.5f, 1);
                    slider.value += step;
                    slider_yun.value += step;
                    slider_img.fillAmount += step;
                    str = string.Format("{0:#}", slider.value*100);
                    // The labels stay at 99% while the bar fills.
                    str = string.Format("{0:#}", 99);
                    text_des1.text = str + "%";
                    text_des2.text = str + "%";
                    yield return new WaitForSeconds(speed);
                }
                async.allowSceneActivation = true;
            }
            yield return new WaitForSeconds(speed);
        }

        yield return null;
    }
}
