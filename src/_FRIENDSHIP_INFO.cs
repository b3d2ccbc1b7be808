/*
 * Holds one friend's ID, nickname, image string and state, with short fields for nickname and
 * image sizes.
 */
using System.Net.NetworkInformation;
using System.Net.Sockets;
using UnityEngine;
using System.Security.Cryptography;

 public class _FRIENDSHIP_INFO
{
   public _FRIENDSHIP_INFO()
   {
   }
   public string strFriendID;
   public short sNickSize;
   public string strNick;
   public short sImageSize;
   public string m_strImage;
   public short sState;
};
