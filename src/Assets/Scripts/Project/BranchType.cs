// 任务路线
public enum BranchType
{
    /// <summary>
    /// Declaration order sets the values: RiChang is 0 and ZhiXian is 1.
    /// </summary>
    RiChang, //日常
    ZhiXian //支线
}
