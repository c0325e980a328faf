/*
 * Plays the click sound named by audioType, loaded from Mp3/Effect on each click, before the
 * normal Button click. It stays silent, and does not click, when the button is inactive or not
 * interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 游戏中所有的按钮：点击时播放音效
/// </summary>
public class MyButton : Button
{
    public AudioType audioType;

    public override void OnPointerClick(PointerEventData eventData)
    {
        if (!isActiveAndEnabled || !interactable)
        {
            return;
        }
        AudioMgr.AudioMgr.Instance.PlayAudio(Resources.Load<AudioClip>("Mp3/Effect/" + audioType));
        base.OnPointerClick(eventData);
    }
}
