/*
 * Unity component that loads an effect prefab from Resources at Start and keeps it in a field.
 */
using UnityEngine;

public class CardFight : MonoBehaviour
{
   
    /// <summary>
    /// Null until Start runs; stays null if nothing exists at that Resources path.
    /// </summary>
    GameObject temp_effect;
    void Start()
    {
        temp_effect = Resources.Load<GameObject>("Effects/BaoZha");//获取爆炸特效包
    }

    /// <summary>
    /// 攻击
    /// </summary>
    void Attack()
    {

    }
}
