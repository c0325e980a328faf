// 事件码
public enum EventType
{
}
