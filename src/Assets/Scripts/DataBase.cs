using UnityEngine;


/// <summary>
/// 当前游戏的数据管理类
/// </summary>
public class DataBase : SimpleSingle<DataBase>
{
    //是否展示心魔的小赫提示
    public bool isShowTips_XinMo;

    //是否展示珍稀的小赫提示
    public bool isShowTips_ZhenJia;
    
    // 游戏速度
    public int timeScale = 1;
}
