/*
 * Turns a card face up or face down by activating or deactivating its child named Icon.
 */
using UnityEngine;

/// <summary>
/// 真假悟空的牌
/// </summary>
public class CardClick : MonoBehaviour
{
    public int Id;

    public void ShowCard()
    {
        transform.Find("Icon").gameObject.SetActive(true);
    }

    public void HiddenCard()
    {
        transform.Find("Icon").gameObject.SetActive(false);
    }
}
