/*
 * Shows the player's money and jewel totals from PlayerBase at Start and whenever UpdatePlayerMes
 * is called again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PlayerMesInfo : MonoBehaviour
{

    void Start()
    {
        UpdatePlayerMes();
    }

    public void UpdatePlayerMes()
    {
        transform.Find("Money/Text").GetComponent<Text>().text = PlayerBase.Instance.GetMoney().ToString();
        transform.Find("Jewel/Text").GetComponent<Text>().text = PlayerBase.Instance.GetJewel().ToString();
    }
}
