using UnityEngine;

/// <summary>
/// The pilots of the profile's pilot picker, one entry per MyCharacterManager character. Only the
/// selected one has full width; ProfileSubmit tweens the others to zero width.
/// </summary>
public class CharacterList : MonoBehaviour
{
	public GameObject[] m_objCharacters;

	public GameObject[] GetCharacter
	{
		get { return m_objCharacters; }
	}

	void Start()
	{
		if (MyCharacterManager.Instance == null || m_objCharacters == null)
			return;

		for (int i = 0; i < m_objCharacters.Length; i++)
		{
			if (m_objCharacters[i] != null)
				m_objCharacters[i].transform.localScale = new Vector3((i == MyCharacterManager.Instance.m_nID) ? 1f : 0f, 1f, 1f);
		}
	}
}
