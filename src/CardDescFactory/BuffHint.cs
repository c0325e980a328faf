/*
 * Makes its GameObject clickable; each click shows the fetter's localized description, using des
 * as a numeric key and formatted with fetter_count.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuffHint : MonoBehaviour
{
	public FetterBase fetterBase;

	public int fetter_count;

	private void Awake()
	{
		gameObject.AddComponent<MyButton>().onClick.AddListener(OnClickHint);
	}

	private void OnClickHint()
	{
		TipsMgr.Instance.SendErrorMes(string.Format(SimpleSingle<LanguageMgr>.Instance.GetString(int.Parse(fetterBase.des)), fetter_count));
	}
}
