/// <summary>
/// 武器配置信息
/// </summary>
[System.Serializable]
public class WeaponBase 
{
    public int id;
    public string name;
    public string des;
    public string buff_ids;
    public int card_id;
    public int type;
    public string value;
    public int remouldhp;
    public int remouldatt;
    public bool isActive;
    public int level;
    public string icon;
    public string prop_ids;
    public int timer;
    public int jewel;

   
}
