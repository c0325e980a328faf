// 解锁消费类型
public enum LockType
{
    /// <summary>
    /// Each lock grid's expend_type in the config picks one of these.
    /// </summary>
    jinbi, //金币
    zuanshi, //钻石
    shipin //视频
}
