// 飞刀道具类型
public enum FeiDaoPropType
{
    /// <summary>
    /// FeiDaoMgr names each dropped prop object after its member, for example "money".
    /// </summary>
    money,
    jewel,
    whell,
    att,
    hp
}
