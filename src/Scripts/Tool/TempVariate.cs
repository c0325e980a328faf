/*
 * Lazily creates one shared card preview and one card tips popup under the Canvas/Tip_temp
 * container, held by a static instance. Each read of CardTempGO reactivates the container and
 * moves the preview to the last sibling, so it draws on top. Each read of CardTips moves the popup
 * to the first sibling, behind the preview.
 */
using UnityEngine;

public class TempVariate
{
	private static TempVariate instence = new TempVariate();
	public static TempVariate Instence { get { return instence; } }

	GameObject cardTempGO;
	Transform Tip_temp;
	public GameObject CardTempGO { get 
		{
			if(cardTempGO == null)
			{
				GameObject prefab = Resources.Load<GameObject>("Prefabs/Card_Monster");
				if(Tip_temp == null)
				{
					Tip_temp = GameObject.Find("Canvas").transform.Find("Tip_temp").transform;
				}
				GameObject temp = GameObject.Instantiate(prefab, Tip_temp);
				temp.SetActive(false);
				cardTempGO = temp;
			}
			GameObject.Find("Canvas").transform.Find("Tip_temp").gameObject.SetActive(true);
			cardTempGO.transform.SetAsLastSibling();

            return cardTempGO; 
		} 
		set 
		{
			cardTempGO = value;
		} 
	}

	GameObject cardTips;
	public GameObject CardTips { get 
		{
			if(cardTips == null)
			{
				GameObject prefab = Resources.Load<GameObject>("Prefabs/Card_tips");
				if (Tip_temp == null)
				{
					Tip_temp = GameObject.Find("Canvas").transform.Find("Tip_temp").transform;
				}
				GameObject temp = GameObject.Instantiate(prefab, Tip_temp);
				// The popup's close button hides both objects through CloseCardTip.
				temp.transform.Find("tips/Button").GetComponent<MyButton>().onClick.AddListener(CloseCardTip);
				temp.SetActive(false);
				cardTips = temp;
			}
			cardTips.transform.SetAsFirstSibling();
			return cardTips; 
		} 
		set 
		{
			cardTips = value;
		} 
	}

    void CloseCardTip()
    {
		cardTempGO.SetActive(false);
		cardTips.SetActive(false);
	}
}
