/*
 * Chains several MyLottery prefabs. Each draw is spawned under m_Parent with this list as its
 * owner, and its DestroySelf calls Complete, which spawns the next draw or closes. In first-game
 * mode the chain runs only when LoginManager.isFirst is set, and closing reports to StartManager.
 */
using UnityEngine;

public class MyLotteryList : MonoBehaviour
{
	public	MyLottery[]	m_Lottery ;
	public	GameObject	m_Parent;
	public	bool		m_bFirstGame;

	int		m_LotteryIndex = 0;

	void Start() {
		if ( m_bFirstGame ) {
			if ( !LoginManager.isFirst ) {
				if ( StartManager.Instance != null ) {
					StartManager.Instance.CheckPopup("Lottery");
				}

				Destroy( gameObject );

				return;
			}
		}

		CreateLottery();
	}

	public	void	CreateLottery() {
		if ( m_Lottery.Length > 0 && m_LotteryIndex < m_Lottery.Length ) {

			if ( m_bFirstGame ) {

				// The lottery index doubles as the inventory category index; a category that
				// already holds equipment is skipped once, so index 0 with items moves on to 1.
				if ( DataManager.Instance.MyEquipInventory[m_LotteryIndex].Equipments.Count > 0 ) 
					m_LotteryIndex ++;

				if ( m_LotteryIndex >= m_Lottery.Length ) { Close(); return; }
			}

			GameObject obj = NGUITools.AddChild( m_Parent, m_Lottery[m_LotteryIndex].gameObject ) ;

			MyLottery lottery = obj.GetComponent<MyLottery>();

			if ( lottery != null ) {
				lottery.Init( -2, -1, null, this );
			}
		}

		// Moves past the spawned draw so that Complete picks the next one.
		m_LotteryIndex++;
	}

	public	void	Complete() {
		if ( m_Lottery.Length > 0 && m_LotteryIndex < m_Lottery.Length ) {
			CreateLottery();
		}
		else Close();
	}

	public	void	Close() {
		if ( m_bFirstGame ) {
			if ( StartManager.Instance != null ) StartManager.Instance.CheckPopup("Lottery");
		}

		Destroy( gameObject );
	}
}
