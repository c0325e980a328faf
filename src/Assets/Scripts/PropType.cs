// 道具类型
public enum PropType
{
    /// <summary>
    /// Values are 0, 1 and 2. OnClickProp picks the icon folder from these.
    /// </summary>
    currency, //货币
    debris, //碎片
    elixir //道具
}
