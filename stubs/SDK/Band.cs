// Stand-in for the Band SDK (BandSDK: BandBinding, BandManager, BandListOptions): logs what it is asked; no Band app answers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BandSDK
{
	public static class BandBinding
	{
		public static void login() { Debug.Log("BandBinding.login"); }
		public static void logout() { Debug.Log("BandBinding.logout"); }
		public static void disconnect() { Debug.Log("BandBinding.disconnect"); }
		public static void getMyProfile() { Debug.Log("BandBinding.getMyProfile"); }
		public static void getProfile(string userKey) { Debug.Log("BandBinding.getProfile " + userKey); }
		public static void listBandMembers(BandListOptions options) { Debug.Log("BandBinding.listBandMembers " + options); }
		public static void sendMessage(string receiver, string message, string title, string imageUrl, Dictionary<string, string> link) { Debug.Log("BandBinding.sendMessage " + receiver); }
		public static void sendInvitation(string receiver, string message, string title, string imageUrl, Dictionary<string, string> link) { Debug.Log("BandBinding.sendInvitation " + receiver); }
	}

	public class BandManager : MonoBehaviour
	{
		public bool isInit;

		public static event Action didLoginEvent, didLogoutEvent;
		public static event Action<string> didFailToLoginEvent, didFailToLogoutEvent, didDisconnectEvent, didFailToDisconnectEvent, didFailToCheckProfileEvent,
			didGetMyProfileEvent, didFailToGetMyProfileEvent, didGetProfileEvent, didFailToGetProfileEvent, didGetQuotaEvent, didFailToGetQuotaEvent, didListBandsEvent, didFailToListBandsEvent,
			didListBandMembersEvent, didFailToListBandMembersEvent, didSendMessageEvent, didFailToSendMessageEvent, didSendInvitationEvent,
			didFailToSendInvitationEvent, didWritePostEvent, didFailToWritePostEvent, didCheckIsFanBandMemberEvent, didFailToCheckIsFanBandMemberEvent,
			didJoinFanBandEvent, didFailToJoinFanBandEvent;
	}

	public class BandListOptions
	{
		int m_PageSize, m_Page;
		string m_OrderBy, m_Order;

		public override string ToString() { return string.Format("page {0} size {1} by {2} {3}", m_Page, m_PageSize, m_OrderBy, m_Order); }

		public class Builder
		{
			readonly BandListOptions m_Options = new BandListOptions();
			public Builder PageSize(int size) { m_Options.m_PageSize = size; return this; }
			public Builder Page(int page) { m_Options.m_Page = page; return this; }
			public Builder OrderBy(string field) { m_Options.m_OrderBy = field; return this; }
			public Builder Order(string order) { m_Options.m_Order = order; return this; }
			public BandListOptions Build() { return m_Options; }
		}
	}
}
