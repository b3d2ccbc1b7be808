// Stand-in for the Unity engine: TextAsset (plain data).
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_Bytes = new byte[0];
		public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
		public byte[] bytes { get { return m_Bytes; } set { m_Bytes = value ?? new byte[0]; } }
		public override string ToString() { return text; }
	}
}
