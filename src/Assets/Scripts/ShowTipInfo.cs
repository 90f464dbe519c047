/*
 * Returns tips one by one in a loop, wrapping back to the first tip after the last.
 */
using System.Collections.Generic;

public class ShowTipInfo
{
	int m_index;
	int m_count;
	List<string> m_tips;

	public ShowTipInfo(params string[] tips)
	{
		m_index = 0;
		m_count = tips.Length;
		m_tips = new List<string>(tips);
	}

	public int count
	{
		get
		{
			return m_count;
		}
	}

	public int index
	{
		get
		{
			return m_index;
		}
		set
		{
			m_index = value;
		}
	}

	public List<string> tips
	{
		get
		{
			return m_tips;
		}
	}

	public string GetNext()
	{
		// A single tip is always returned without changing index.
		if (m_count == 1)
		{
			return m_tips[0];
		}
		string val = m_tips[m_index];
		m_index++;
		// With three tips, the order is 0, 1, 2, 0, and so on. The count is fixed when the object
		// is constructed, so tips added to the list later are never returned.
		if (m_index >= m_count)
		{
			m_index = 0;
		}
		return val;
	}
}
