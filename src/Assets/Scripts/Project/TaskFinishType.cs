// 参与之后的类型
public enum TaskFinishType
{
}
