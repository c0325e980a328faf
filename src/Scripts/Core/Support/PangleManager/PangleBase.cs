/*
 * Declares delegate types for SDK startup and its success-and-message initialization callback.
 */
using UnityEngine;

public abstract class PangleBase
{
    public const string PangleSdkVersion = "4.3.0.1";
    public delegate void InitializeSDK(PangleInitializeCallBack callback);

    public delegate void PangleInitializeCallBack(bool success, string message);
}
