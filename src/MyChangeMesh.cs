using UnityEngine;

/// <summary>
/// Shows one of several meshes on this object's MeshFilter, e.g. the trophy of a mission step.
/// </summary>
public class MyChangeMesh : MonoBehaviour
{
	public Mesh[] m_Meshes;

	int m_nIndex = 0;

	public int MeshIndex
	{
		get { return m_nIndex; }
		set
		{
			m_nIndex = value;

			MeshFilter _filter = GetComponent<MeshFilter>();
			if (_filter != null && m_Meshes != null && value >= 0 && value < m_Meshes.Length)
				_filter.sharedMesh = m_Meshes[value];
		}
	}
}
