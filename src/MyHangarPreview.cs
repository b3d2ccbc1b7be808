/*
 * Shows one prefab instance as a hangar preview under this object, hiding the robot preview and
 * airplane while it is active; HangarPreviewOFF brings the airplane back and hides the preview.
 */
using UnityEngine;

public class MyHangarPreview : MonoBehaviour
{
	public GameObject m_RobotPreview;
	public GameObject m_Airplane;
	void OnEnable() {
		if ( m_RobotPreview != null ) m_RobotPreview.SetActive( false );
		if ( m_Airplane != null ) m_Airplane.SetActive( false );
	}
	public void Preview( GameObject _prefab ) {
		int i;


		// Destroy is deferred to the end of the frame, so childCount stays fixed during this loop
		// and every old preview child gets removed.
		for ( i = 0 ; i < transform.childCount ; i++ ) {

			Destroy( transform.GetChild( i ).gameObject );
		}

		GameObject m = Instantiate( _prefab , transform.position , _prefab.transform.rotation ) as GameObject;
		m.transform.parent = transform;

		MeshSubHangar _mesh = m.GetComponent<MeshSubHangar>();

		if ( _mesh != null ) _mesh.DisableSubMesh( false );
	}
	public void HangarPreviewOFF() {
		if ( m_RobotPreview != null ) m_RobotPreview.SetActive( false );
		if ( m_Airplane != null ) m_Airplane.SetActive( true );

		gameObject.SetActive( false );
	}
    void OnDisable() { }
}
