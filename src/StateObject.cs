/*
 * Holds per-socket receive state: the socket, a fixed 1024-byte buffer, and size counters.
 */
using UnityEngine;
using System.Net.Sockets;

public class StateObject
{
    public Socket workSocket = null;
    public const int BufferSize = 1024;
    public byte[] buffer = new byte[BufferSize];
	public int ReceiveSize = 0;
	public int DataSize = 0;
	public bool isProtocol = false;
}
