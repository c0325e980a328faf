// 当前所在的界面
public enum WindowType
{
    /// <summary>
    /// The members keep the default values 0, 1 and 2, in this order.
    /// </summary>
    MainType,
    FightType,
    FightFuBenType
}
