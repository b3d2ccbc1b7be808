/*
 * Exposes public ad actions for UI hooks on the OpenClikManager singleton: Show plays a video ad
 * only when one is ready, and Hide closes it.
 */
using UnityEngine;

public class OCTest : MonoBehaviour {

	OpenClikManager oc;
	void Start () 
	{
		oc = OpenClikManager.instance;
	}

	public void Show()
	{
		if(oc.IsAdReady)
		{
			oc.Show (OpenClikManager.AdType.Video);
		}
	}

	public void Hide()
	{
		oc.Hide ();
	}


	public void RequestWithShow() {
		OpenClikManager.instance.Request(OpenClikManager.AdType.Video);

		// Waits up to 3 seconds for readiness, then shows the video only if the callback reports
		// true.
		OpenClikManager.instance.CallWhenAdIsReady( 
			(bool isReady) => {
				if(isReady) {
					OpenClikManager.instance.Show(OpenClikManager.AdType.Video);
				}
			}
			,3.0f );
	}

}
