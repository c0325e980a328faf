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
        Vector2 small = new Vector2(_target.GetComponent<RectTransform>().rect.width, _target.GetComponent<RectTransform>().rect.height);
        Material m = GetComponent<Image>().material;
        m.SetFloat("_SliderX", small.x / 2);
        m.SetFloat("_SliderY", small.y / 2);
        Vector2 worldpos1 = _target.GetComponent<RectTransform>().position;
        print("按钮位置" + worldpos1);
        
        float scale = Mathf.Min(Screen.width / 1080f, Screen.height / 1920f);   //A = B * scale 求出按钮理想中的坐标
        worldpos1 /= scale;
        print("转换后坐标"+worldpos1);
        worldpos1.x -=540;
        worldpos1.y -=960;

        float width = Screen.width/scale;
        float height =Screen.height/scale;

        print("计算出屏幕的宽高"+width+" "+height);

        worldpos1.x -=(width-1080)/2;
        worldpos1.y -=(height-1920)/2;
        transform.Find("Text").gameObject.SetActive(str!=null);

        Vector2  zhong=worldpos1;

        zhong.y += (small.y / 2+50);
        transform.Find("Text").transform.localPosition =zhong;
        transform.Find("effect2").transform.localPosition = worldpos1;
        transform.Find("effect2").GetComponent<RectTransform>().sizeDelta = small + new Vector2(208,208);
        m.SetVector("_Center", worldpos1);
        transform.Find("Text").transform.GetComponent<Text>().text = str;


    }
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        if (target == null) return true;
        else return !RectTransformUtility.RectangleContainsScreenPoint(target, sp);
    }

    //关闭遮罩的方法
    private void OnDisable()
    {
        target = null;
    }
}
