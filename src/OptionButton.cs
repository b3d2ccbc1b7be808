/*
 * Shows two arrow effects until the button is first clicked. The click stores ShowOptionArrow as
 * 0, and since the key defaults to 1, the arrows stay hidden from then on.
 */
using UnityEngine;

public class OptionButton : MonoBehaviour
{
		public GameObject availableEffect1;
		public GameObject availableEffect2;
		public bool bShowEffect = false;
		int nShowEffect = 1;

		void Start ()
		{
				ShowEffect ();
		}
	
		void Update ()
		{
		}

		void ShowEffect ()
		{
				nShowEffect = PlayerPrefs.GetInt ("ShowOptionArrow", 1);

				if (nShowEffect == 1) {
						availableEffect1.SetActive (true);
						availableEffect2.SetActive (true);
				} else {
						availableEffect1.SetActive (false);
						availableEffect2.SetActive (false);
				}
		}

		void OnClick ()
		{
				PlayerPrefs.SetInt ("ShowOptionArrow", 0);
				PlayerPrefs.Save ();
				ShowEffect ();
		}
}
