/*
 * Global loading indicator reached through static Show and Close, which act on the single instance
 * stored in Awake; the visual appears only after a short delay.
 */
using System.Collections;
using UnityEngine;

public class UILoading : MonoBehaviour
{
	[SerializeField]
	private GameObject loadingObj;

	private static UILoading loading;

	private const float DelayShow = 0.1f;

	protected void Awake()
	{
		if (loading == null)
		{
			// Looks up the object named Loading and keeps it across scene loads; Show and Close
			// depend on this having run first.
			loading = GameObject.Find("Loading").GetComponent<UILoading>();
			Object.DontDestroyOnLoad(loading.gameObject);
		}
		base.gameObject.SetActive(false);
	}

	public static void Show()
	{
		loading.StartLoading();
	}

	public static void Close()
	{
		loading.CloseLoading();
	}

	private void StartLoading()
	{
		if (!base.gameObject.activeSelf && !loadingObj.activeSelf)
		{
			base.gameObject.SetActive(true);
			StartCoroutine(Loading());
		}
	}

	private void CloseLoading()
	{
		StopCoroutine(Loading());
		base.gameObject.SetActive(false);
		loadingObj.SetActive(false);
	}

	private IEnumerator Loading()
	{
		yield return new WaitForSeconds(0.1f);
		loadingObj.SetActive(value: true);
	}
}
