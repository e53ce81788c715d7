/*
 * Holds one raw command and its reply: getCommand returns whatever is in m_send_msg, recv stores
 * the reply unchanged, and palityErrorOccored sets the flag. Callers set and read these public
 * fields directly.
 */
using java.lang;
using jp.mivalia.qualator.gpsutils;

namespace jp.mivalia.qualator.gpsutils
{

[IKVM.Attributes.SourceFileAttribute("GpsCmd_RAW.java")]
public class GpsCmd_RAW : GpsCommand
{
	public string m_recv_msg;
	public java.lang.Boolean m_isPalityErrorHit;
	public string m_send_msg;
	[IKVM.Attributes.LineNumberTableAttribute(new byte[] { 159, 145, 136, 107,
108, 235, 60 })]
	public GpsCmd_RAW()
	{
		m_recv_msg = "";
		m_isPalityErrorHit = java.lang.Boolean.valueOf(false);
		m_send_msg = "";
	}

	internal override string getCommand()
	{
		return m_send_msg;
	}

	[IKVM.Attributes.LineNumberTableAttribute(new byte[] { 159, 158, 108 })]
	public override void palityErrorOccored()
	{
		m_isPalityErrorHit = java.lang.Boolean.valueOf(true);
	}

	internal override void recv(string s)
	{
		m_recv_msg = s;
	}
}
}
