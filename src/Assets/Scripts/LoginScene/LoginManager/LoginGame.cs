/*
 * Runs the login screen. Start loads the save from /PlayerSave, advances the rotating tip index,
 * wires the reset-confirm buttons and starts Loading. Loading begins loading the next scene with
 * activation held and plays a timed progress bar of its own. When the bar ends the start text
 * appears, and tapping it releases activation. Restart opens a confirm hint whose affirm button
 * overwrites the save with a new PlayerBase and reloads 00_Login.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using AudioMgr;

public class LoginGame : MonoBehaviour
{
    GameObject slider;
    Canvas canvas;
    AsyncOperation async; 
	private void Start()
	{
            canvas = FindObjectOfType<Canvas>();
            slider = canvas.transform.Find("Slider").gameObject;

            // fileName must be set before LoadDate reads the save.
            SaveDate.Instence.fileName = "/PlayerSave";
            SaveDate.Instence.LoadDate();
            int showText_id = PlayerBase.Instance.ShowText_id_tip;
            showText_id++;
            
            // Wraps the tip index: with 5 tips, index 4 becomes 5 and then 0.
            if(showText_id >= ReadDate.Instance.TipBases.simple_tip.Count)
            {
                showText_id = 0;
            }

            PlayerBase.Instance.ShowText_id_tip= showText_id;


            MyButton affirm = canvas.transform.Find("Hint/affirm").gameObject.AddComponent<MyButton>();
            MyButton cancel = canvas.transform.Find("Hint/cancel").gameObject.AddComponent<MyButton>();

            affirm.onClick.AddListener(ClenrFileKeep);
            cancel.onClick.AddListener(DotClenrFileKeep);

            StartCoroutine(Loading());


            AudioMgr.AudioMgr.Instance.PlayAudioWithMusic(Resources.Load<AudioClip>("Mp3/denglubeijing"));
    }
    void ClenrFileKeep()
    {
        SaveDate.Instence.SavePlayerDate(new PlayerBase());
        SceneManager.LoadScene("00_Login");
    }

    void DotClenrFileKeep()
    {
        canvas.transform.Find("Text").gameObject.SetActive(true);
        canvas.transform.Find("Hint").gameObject.SetActive(false);
    }
    IEnumerator Loading()
    {
        float timer = 10.0f;
        float time = timer;

        slider.SetActive(true);
        // Players still at PlayerNewHandsType.Start go to 101YuYan, and everyone else goes to
        // 02_Main.
        async = SceneManager.LoadSceneAsync(PlayerBase.Instance.playerNewHandsType == PlayerNewHandsType.Start ? "101YuYan" : "02_Main");
        async.allowSceneActivation = false;
        // Progress is driven by the timer, not by async.progress. Each tick removes deltaTime × (1
        // to 99) / 10 from 10, and desValue = 1 − timer / 10, so a timer of 7.5 shows 25%.
        while (timer >= 0)
        {
            float desValue = 1 - timer / time;
            slider.transform.Find("Slider_realy").GetComponent<Slider>().value = desValue;
            slider.transform.Find("Slider_yun").GetComponent<Slider>().value = desValue;
            slider.transform.Find("Slider_copy").GetComponent<Image>().fillAmount = desValue;
            string str = string.Format("{0:#}",(desValue*100));
            slider.transform.Find("Text_2").GetComponent<Text>().text = str + "%";
            slider.transform.Find("Slider_copy/Text_1").GetComponent<Text>().text = str + "%";
            int random = Random.Range(1, 100);
            timer -= Time.deltaTime * random /10.0f;
            yield return new WaitForSeconds(0.01f);
        }
        slider.SetActive(false);
        canvas.transform.Find("Text").gameObject.SetActive(true);


        MyButton start = canvas.transform.Find("Text").gameObject.AddComponent<MyButton>();
        MyButton restart= canvas.transform.Find("Text/Restart").gameObject.AddComponent<MyButton>();

        start.onClick.AddListener(OnClickStarGameInLogin);
        restart.onClick.AddListener(OnClickRestar);
    }

    void OnClickStarGameInLogin()
    {
        // async is assigned in Loading before this button exists, so it is set whenever this runs.
        // The scene switches once its load completes.
        async.allowSceneActivation = true;
    }

    void OnClickRestar()
    {
        canvas.transform.Find("Text").gameObject.SetActive(false);
        canvas.transform.Find("Hint").gameObject.SetActive(true);
    }

    
}
