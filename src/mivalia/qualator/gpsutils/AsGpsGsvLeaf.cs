/*
 * Parses one satellite-status sentence into counts and up to four signal values, using the
 * inherited split and isParityOk helpers. The constructor reads fields 1 to 3 as whole numbers and
 * fields 7, 11, 15 and 19 as short values, but only when the parity check passes. The getters
 * return the results, and any field that could not be read stays zero.
 */
using java.lang;

namespace jp.mivalia.qualator.gpsutils
{

[IKVM.Attributes.SourceFileAttribute("AutoStatusElements.java")]
[IKVM.Attributes.ModifiersAttribute(IKVM.Attributes.Modifiers.Super)]
internal sealed class AsGpsGsvLeaf : AsGpsCommonLeaf
{
	[IKVM.Attributes.LineNumberTableAttribute(new byte[] { 102, 232, 107, 103,
103, 103, 103, 103, 103, 231, 19, 103,
172, 127, 2, 127, 2, 223, 2, 145,
159, 3, 146, 159, 4, 146, 159, 34, 127, 11,
225, 70, 101, 161 })]
	public AsGpsGsvLeaf(string s)
	{
		// Everything starts at zero, so a failed parity check or a parse exception leaves zeros. A
		// field read before the failure keeps its value, so a bad field 3 still leaves fields 1
		// and 2 set.
		m_totalMsgNum = 0;
		m_messageId = 0;
		m_totalSatNum = 0;
		m_sat1SNR = 0;
		m_sat2SNR = 0;
		m_sat3SNR = 0;
		m_sat4SNR = 0;
        try
		{
			split(s);
			if (isParityOk(s))
			{
				m_totalMsgNum = java.lang.Integer.valueOf((string)m_GpsSplit.get(1)).intValue();
				m_messageId = java.lang.Integer.valueOf((string)m_GpsSplit.get(2)).intValue();
				m_totalSatNum = java.lang.Integer.valueOf((string)m_GpsSplit.get(3)).intValue();
				// The inner catch stops a bad signal field from discarding the three counts
				// already read. Signal values read before the bad field are kept.
				try
				{
					// Each satellite block is four fields wide, which places the values at 7, 11,
					// 15 and 19. The size and length checks let a short sentence or a blank field
					// leave that value at zero.
					if (m_GpsSplit.size() > 7 && ((string)m_GpsSplit.get(7)).Length > 0)
					{
						// The int is cast to short, which keeps only its low 16 bits.
						m_sat1SNR = (short)java.lang.Integer.valueOf((string)m_GpsSplit.get(7)).intValue();
					}
					if (m_GpsSplit.size() > 11 && ((string)m_GpsSplit.get(11)).Length > 0)
					{
						m_sat2SNR = (short)java.lang.Integer.valueOf((string)m_GpsSplit.get(11)).intValue();
					}
					if (m_GpsSplit.size() > 15 && ((string)m_GpsSplit.get(15)).Length > 0)
					{
						m_sat3SNR = (short)java.lang.Integer.valueOf((string)m_GpsSplit.get(15)).intValue();
					}
					if (m_GpsSplit.size() > 19 && ((string)m_GpsSplit.get(19)).Length > 0)
					{
						m_sat4SNR = (short)java.lang.Integer.valueOf((string)m_GpsSplit.get(19)).intValue();
					}
				}
				catch (java.lang.Exception)
				{
				}
			}
		}
		catch (java.lang.Exception)
		{
		}
	}

	public override string ToString()
	{
		return "";
	}

	public int getTotalMsgNum()
	{
		return m_totalMsgNum;
	}

	public int getMessageId()
	{
		return m_messageId;
	}

	public int getTotalSatNum()
	{
		return m_totalSatNum;
	}

	public short getSat1SNR()
	{
		return m_sat1SNR;
	}

	public short getSat2SNR()
	{
		return m_sat2SNR;
	}

	public short getSat3SNR()
	{
		return m_sat3SNR;
	}

	public short getSat4SNR()
	{
		return m_sat4SNR;
	}

	private int m_totalMsgNum;
	private int m_messageId;
	private int m_totalSatNum;
	private short m_sat1SNR;
	private short m_sat2SNR;
	private short m_sat3SNR;
	private short m_sat4SNR;
}
}
