using UnityEngine;

/// <summary>
/// Hangar decoration with extra parts that the shop preview leaves out (DisableSubMesh(false)).
/// </summary>
public class MeshSubHangar : MonoBehaviour
{
	public Renderer[] m_SubMeshes;

	public void DisableSubMesh(bool _bShow)
	{
		if (m_SubMeshes == null)
			return;

		for (int i = 0; i < m_SubMeshes.Length; i++)
		{
			if (m_SubMeshes[i] != null)
				m_SubMeshes[i].gameObject.SetActive(_bShow);
		}
	}
}
