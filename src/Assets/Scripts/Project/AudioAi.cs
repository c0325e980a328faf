/*
 * On each left click, raycasts the UI under the pointer and plays error_AudioClip when the topmost
 * hit is not clickable. A hit counts as clickable if it or a parent has an enabled MyButton, or if
 * it or a parent has a CardDragInLineUp or CardDrag. A click that hits no UI plays nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class AudioAi : MonoBehaviour
{
    public AudioClip error_AudioClip;

    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            GameObject clickGameObject = GetFirstPickGameObject(Input.mousePosition);
            if(clickGameObject == null)
                return;

            // Only an enabled MyButton counts, so a click on a disabled button falls through to
            // the drag checks and can play the error clip.
            if (!(clickGameObject.GetComponent<MyButton>() != null && clickGameObject.GetComponent<MyButton>().enabled))
            {
                if (!(clickGameObject.GetComponentInParent<MyButton>() != null && clickGameObject.GetComponentInParent<MyButton>().enabled))
                {
                    if (clickGameObject.GetComponent<CardDragInLineUp>() == null && clickGameObject.GetComponentInParent<CardDragInLineUp>() == null
                        && clickGameObject.GetComponent<CardDrag>() == null && clickGameObject.GetComponentInParent<CardDrag>() == null)
                    {
                        AudioMgr.AudioMgr.Instance.PlayAudio(error_AudioClip);
                    }
                }
            }
        }
    }

    public GameObject GetFirstPickGameObject(Vector2 position)
    {
        EventSystem eventSystem = EventSystem.current;

        PointerEventData pointerEventData = new PointerEventData(eventSystem);
        pointerEventData.position = position;

        List<RaycastResult> results = new List<RaycastResult>();
        eventSystem.RaycastAll(pointerEventData, results);

        if (results.Count > 0)
        {
            // RaycastAll sorts its results front to back, so index 0 is the element drawn on top.
            return results[0].gameObject;
        }

        return null;
    }

}
