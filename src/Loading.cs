/*
 * Starts an asynchronous scene load when StartLoading is called and shows the rounded percentage
 * on progressLabel each frame until the load finishes.
 */
using System.Collections;
using UnityEngine;

public class Loading : MonoBehaviour
{
	public UILabel progressLabel;

	public string strSceneName;

	private int index;

	private void Start()
	{
		Debug.LogError("Start");
	}

	private void Update()
	{
	}

	public void StartLoading(string sSceneName)
	{
		this.strSceneName = sSceneName;
		base.StartCoroutine(this.Load());
	}

	private IEnumerator Load()
	{
		AsyncOperation async = Application.LoadLevelAsync(this.strSceneName);
		int n = 0;
		while (!async.isDone)
		{
			// progress runs from 0 to 1, so 0.456 shows as 46%.
			float progress = async.progress * 100f;
			int pRounded = Mathf.RoundToInt(progress);
			this.progressLabel.text = "Loading…" + pRounded + "%";
			Debug.LogError(string.Concat(new object[]
			{
				"Loading… ",
				n,
				" ",
				pRounded,
				"%"
			}));
			n++;
			yield return true;
		}
		yield break;
	}
}
