/// <summary>
/// 提示信息
/// </summary>
public class ErrorMgr : SimpleSingle<ErrorMgr>
{
    /// <summary>
    /// Forwards to TipsMgr.Instance, so a Tips object must already be awake.
    /// </summary>
    public void SendMes(string mes)
    {
        TipsMgr.Instance.SendErrorMes(mes);
    }
}
