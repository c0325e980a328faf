// 按钮点击的音效类型
public enum AudioType
{
    /// <summary>
    /// MyButton loads the clip Mp3/Effect/&lt;member name&gt;, so renaming a member changes which
    /// clip plays.
    /// </summary>
    Choice,
    Shengji
}
