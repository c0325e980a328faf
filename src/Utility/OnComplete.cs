// 完成回调
public delegate void OnComplete();
