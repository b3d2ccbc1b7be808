/*
 * Steps through opening objects by activating them in order, with m_nCount holding the next index.
 * Skip jumps straight to the last one.
 */
using UnityEngine;

public class OpeningManager : MonoBehaviour
{
		public GameObject[] m_objOpeningSet;
		public GameObject m_objSkipButton;
		public GameObject m_objLoginButton;

		int m_nCount = 0;

		public void NextOpening ()
		{
				NextOpening (m_nCount);
		}

		public void NextOpening (int index)
		{

				if (index >= m_objOpeningSet.Length) {
						return;
				}

				m_objOpeningSet [index].SetActive (true);

				// The count stops at the last entry: with three entries, calls activate 0, 1 and
				// 2, then 2 again.
				if (index < m_objOpeningSet.Length - 1) {
						m_nCount = index + 1;
				} else {
						m_nCount = index;
				}
		}

		public void Skip ()
		{
				if (m_objSkipButton != null) {
						m_objSkipButton.SetActive (false);
				}

				NextOpening (m_objOpeningSet.Length - 1);
		}

		public void ShowLogin ()
		{
				if (m_objLoginButton != null) {
						m_objLoginButton.SetActive (true);
				}
		}
}
