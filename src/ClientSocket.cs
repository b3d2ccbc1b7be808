using System;
using System.Collections.Generic;
using System.Net.Sockets;

/// <summary>
/// TCP client of the game server. Receives on a thread-pool thread (BeginReceive), cuts the
/// stream into whole packets by the header's size and hands each one to the SocketCallback.
/// </summary>
public class ClientSocket
{
	//	SocketCallback state
	public const int STATE_CLOSED = 0;
	public const int STATE_RECEIVE = 1;

	const int HEADER_SIZE = ProtocolConst.IO_HEADER_SIZE + ProtocolConst.PROTOCOL_HEADER;

	Socket m_Socket = null;
	SocketCallback m_Callback = null;
	List<byte> m_listData = new List<byte>();

	public ClientSocket(SocketCallback _callback)
	{
		m_Callback = _callback;
	}

	public bool Connect(string _strHost, int _nPort)
	{
		Close();
		m_listData.Clear();
		try
		{
			m_Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			m_Socket.NoDelay = true;
			m_Socket.Connect(_strHost, _nPort);

			StateObject state = new StateObject();
			state.workSocket = m_Socket;
			m_Socket.BeginReceive(state.buffer, 0, StateObject.BufferSize, 0, ReceiveCallback, state);
			return true;
		}
		catch (Exception)
		{
			Close();
			return false;
		}
	}

	void ReceiveCallback(IAsyncResult _result)
	{
		StateObject state = (StateObject)_result.AsyncState;
		//	a socket closed or replaced in the meantime
		if (state.workSocket != m_Socket)
			return;

		try
		{
			state.ReceiveSize = state.workSocket.EndReceive(_result);
		}
		catch (Exception)
		{
			state.ReceiveSize = 0;
		}

		if (state.ReceiveSize <= 0)
		{
			Close();
			return;
		}

		for (int i = 0; i < state.ReceiveSize; i++)
			m_listData.Add(state.buffer[i]);

		while (true)
		{
			//	isProtocol: the header of the next packet is in, DataSize: its whole length
			state.isProtocol = m_listData.Count >= HEADER_SIZE;
			if (!state.isProtocol)
				break;

			state.DataSize = HEADER_SIZE + (int)BitConverter.ToUInt32(m_listData.GetRange(0, 4).ToArray(), 0);
			if (m_listData.Count < state.DataSize)
				break;

			byte[] packet = m_listData.GetRange(0, state.DataSize).ToArray();
			m_listData.RemoveRange(0, state.DataSize);
			m_Callback(STATE_RECEIVE, packet);
		}

		try
		{
			state.workSocket.BeginReceive(state.buffer, 0, StateObject.BufferSize, 0, ReceiveCallback, state);
		}
		catch (Exception)
		{
			Close();
		}
	}

	public bool Send(byte[] _data)
	{
		try
		{
			m_Socket.Send(_data);
			return true;
		}
		catch (Exception)
		{
			Close();
			return false;
		}
	}

	public void CheckSocket(Action<bool> _callback)
	{
		bool isConnected = false;
		try
		{
			isConnected = m_Socket != null && m_Socket.Connected && !(m_Socket.Poll(0, SelectMode.SelectRead) && m_Socket.Available == 0);
		}
		catch (Exception)
		{
		}
		_callback(isConnected);
	}

	public void Close()
	{
		Socket socket = m_Socket;
		m_Socket = null;
		if (socket == null)
			return;

		try
		{
			socket.Close();
		}
		catch (Exception)
		{
		}
		m_Callback(STATE_CLOSED, null);
	}
}
