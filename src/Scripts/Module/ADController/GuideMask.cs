/*
 * Dims the screen around a highlighted UI element. ShowGuideRect sizes and centers the hole in the
 * mask material on the target, then places the effect and caption children next to it. The raycast
 * filter lets the mask block input everywhere except over the target. Positions are converted from
 * screen pixels to a 1080x1920 reference layout centered on the origin.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class GuideMask : MonoBehaviour, ICanvasRaycastFilter //挂在父类上 让射线检测子物体
{
    private RectTransform target = null; //目标物体的RectTransform
    private Camera _camera;
    public Material material;

    // Use this for initialization
    void Start()
    {
        GetComponent<Image>().material = material;    //赋值材质
    }

    //接收遮罩目标UI显示的方法
    public void ShowGuideRect(GameObject _target, Camera camera, string str)
    {
        _camera = camera;
        target = _target.GetComponent<RectTransform>();
        Vector2 targetSize = new Vector2(_target.GetComponent<RectTransform>().rect.width, _target.GetComponent<RectTransform>().rect.height);
        Material maskMaterial = GetComponent<Image>().material;
        maskMaterial.SetFloat("_SliderX", targetSize.x / 2);
        maskMaterial.SetFloat("_SliderY", targetSize.y / 2);
        Vector2 targetPos = _target.GetComponent<RectTransform>().position;
        print("按钮位置" + targetPos);
        
        // Example: on a 2160x3840 screen scale is 2, so a target at (1080,1920) becomes (540,960),
        // then (0,0) after centering.
        float scale = Mathf.Min(Screen.width / 1080f, Screen.height / 1920f);   //A = B * scale 求出按钮理想中的坐标
        targetPos /= scale;
        print("转换后坐标"+targetPos);
        targetPos.x -=540;
        targetPos.y -=960;

        float width = Screen.width/scale;
        float height =Screen.height/scale;

        print("计算出屏幕的宽高"+width+" "+height);

        // Removes the extra margin when the screen aspect differs from 9:16, since scale fits the
        // smaller ratio.
        targetPos.x -=(width-1080)/2;
        targetPos.y -=(height-1920)/2;
        transform.Find("Text").gameObject.SetActive(str!=null);

        Vector2  textPos=targetPos;

        textPos.y += (targetSize.y / 2+50);
        transform.Find("Text").transform.localPosition =textPos;
        transform.Find("effect2").transform.localPosition = targetPos;
        transform.Find("effect2").GetComponent<RectTransform>().sizeDelta = targetSize + new Vector2(208,208);
        maskMaterial.SetVector("_Center", targetPos);
        transform.Find("Text").transform.GetComponent<Text>().text = str;


    }
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        // With no target the mask blocks every click.
        if (target == null) return true;
        else return !RectTransformUtility.RectangleContainsScreenPoint(target, sp);
    }

    //关闭遮罩的方法
    private void OnDisable()
    {
        target = null;
    }
}
