// 任务状态
public enum TaskType
{
    /// <summary>
    /// Values run 0 to 3 in declaration order; reordering changes them.
    /// </summary>
    NoAccept, //未接取
    Accept, //前往
    NoGet, //领取
    Get //已领取
}
