/*
 * Holds subtitles keyed by id, loads them from text blocks like the example below or from an XML
 * node, writes them back in that text form, and plays them against an accumulated clock. After
 * loading or adding, Prepare must run to put the cursor on the first entry; Update then adds each
 * time step and raises hide and show callbacks as end and start times pass. Entries come out in id
 * order, not start-time order.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System;
using System.Text;

// Subtitles example:

/*
1
00:00:05,333 --> 00:00:09,166
Amazing.

2
00:00:23,800 --> 00:00:35,166
Neurogenesis, the process that produces
billions of new brain cells,
happens in three phases.
*/

public class MovieSubtitles
{
	public class Subtitle
	{
		public int		id			= -1;
		public float	startTime	= -1;
		public float	endTime		= -1;
		public string	text		= string.Empty;
		public string   audio       = string.Empty;

		public Subtitle()
		{
		}
		public Subtitle(int _id, float _startTime, float _endTime, string _text)
		{
			id = _id;
			startTime = _startTime;
			endTime = _endTime;
			text = _text;
		}
	}
	private SortedDictionary<int, Subtitle> m_subtitles = new SortedDictionary<int, Subtitle>();

	/// <summary>
	/// One cursor shared by Update and MoveNext, so calling MoveNext skips an entry Update would
	/// otherwise show.
	/// </summary>
	private SortedDictionary<int, Subtitle>.Enumerator	m_subtitlesEnumerator;

	private Subtitle	m_currentSubtitle;
	private Subtitle	m_nextSubtitle;

	private float		m_currentTime;

	private Action<Subtitle> m_onSubtitleShow;
	public Action<Subtitle> onSubtitleShow
	{
		get { return m_onSubtitleShow; }
		set { m_onSubtitleShow = value; }
	}

	private Action<Subtitle> m_onSubtitleHide;
	public Action<Subtitle> onSubtitleHide
	{
		get { return m_onSubtitleHide; }
		set { m_onSubtitleHide = value; }
	}

	public void	Update(float timeDelta)
	{
		m_currentTime += timeDelta;

		// Hide runs before show, so one call can end a subtitle and start the next; at most one
		// new subtitle starts per call. E.g. with 5.333 to 9.166 and 23.8 to 35.166, a clock of 10
		// hides the first and 23.8 shows the second.
		if (m_currentSubtitle != null && m_currentTime >= m_currentSubtitle.endTime)
		{
			if (m_onSubtitleHide != null)
			{
				m_onSubtitleHide.Invoke(m_currentSubtitle);
			}
			m_currentSubtitle = null;
		}

		if (m_nextSubtitle != null && m_currentTime >= m_nextSubtitle.startTime)
		{
			m_currentSubtitle = m_nextSubtitle;
			m_nextSubtitle = (m_subtitlesEnumerator.MoveNext() == true) ? m_subtitlesEnumerator.Current.Value : null;
			if (m_onSubtitleShow != null)
			{
				m_onSubtitleShow.Invoke(m_currentSubtitle);
			}
		}
	}

	public Subtitle MoveNext()
	{
		if (m_subtitlesEnumerator.MoveNext() == true)
		{
			return m_subtitlesEnumerator.Current.Value;
		}
		return null;
	}

	public void	Clear()
	{
		m_subtitles.Clear();
		m_subtitlesEnumerator.Dispose();
	}

	/// <summary>
	/// A duplicate id throws, and adding after Prepare invalidates the cursor, so call Prepare
	/// again.
	/// </summary>
	public void	Add(Subtitle subtitle)
	{
		m_subtitles.Add(subtitle.id, subtitle);
	}

	public void Prepare()
	{
		m_subtitlesEnumerator = m_subtitles.GetEnumerator();

		m_currentSubtitle = null;
		m_nextSubtitle = null;

		if (m_subtitlesEnumerator.MoveNext() == true)
		{
			m_nextSubtitle = m_subtitlesEnumerator.Current.Value;
		}
	}

	/// <summary>
	/// Reads fixed positions of "HH:MM:SS,mmm --&gt; HH:MM:SS,mmm", the end starting at index 17.
	/// E.g. "00:00:05,333 --&gt; 00:00:09,166" gives 5.333 and 9.166 seconds; a shorter line
	/// throws.
	/// </summary>
	private void ParseTime(string time, out float start, out float end)
	{
		start = -1;
		end = -1;

		// start time

		int sh	= int.Parse(time.Substring(0, 2));
		int sm	= int.Parse(time.Substring(3, 2));
		int ss	= int.Parse(time.Substring(6, 2));
		int sms	= int.Parse(time.Substring(9, 3));

		start = sh * 3600 + sm * 60 + ss + (float)sms / 1000;

		// end time

		int eh  = int.Parse(time.Substring(17, 2));
		int em  = int.Parse(time.Substring(20, 2));
		int es  = int.Parse(time.Substring(23, 2));
		int ems = int.Parse(time.Substring(26, 3));

		end = eh * 3600 + em * 60 + es + (float)ems / 1000;
	}

	public bool	Load(byte[] subtitlesData)
	{	
		Clear();

		if (subtitlesData == null || subtitlesData.Length < 1)
		{
			m_subtitlesEnumerator = m_subtitles.GetEnumerator();
			return false;
		}

		using (StreamReader sr = new StreamReader(new MemoryStream(subtitlesData)))
		{
			string line = string.Empty;

			bool newElement = true;
			Subtitle sub = null;

			// Line-by-line state machine: an id line, a timing line, then text lines joined with
			// newlines until a blank line. The line after a blank must be the next id, since
			// int.Parse rejects anything else, a second blank line included; duplicate ids throw.
			while ((line = sr.ReadLine()) != null)
			{
				if (newElement == true)
				{
					int id = int.Parse(line);

					newElement = false;
					sub = new Subtitle();
					line = sr.ReadLine();
					if (line != null)
					{
						ParseTime(line, out sub.startTime, out sub.endTime);
						sub.id = id;
					}

					// Added even when the timing line is missing, then keeping times and id of -1
					// under the parsed key.
					m_subtitles.Add(id, sub);
				}
				else
				{
					if (line == string.Empty || line.Length == 0)
					{
						newElement = true;
					}
					else
					{
						if (sub.text.Length > 0)
						{
							sub.text += "\n";
						}

						sub.text += line;
					}
				}
			}
		}

		m_subtitlesEnumerator = m_subtitles.GetEnumerator();
		return true;
	}

	public bool	Load(XmlNode subtitlesNode)
	{
		Clear();

		if (subtitlesNode == null)
		{
			return false;
		}

		// Each Subtitle child needs id, timeStart, timeEnd and text attributes, with times in
		// plain seconds.
		XmlNodeList subsNodes = subtitlesNode.SelectNodes("Subtitle");

		for (int i = 0; i < subsNodes.Count; ++i)
		{
			XmlNode	subNode = subsNodes[i];

			Subtitle sub = new Subtitle();

			sub.id = int.Parse(subNode.Attributes.GetNamedItem("id").Value);
			sub.startTime = float.Parse(subNode.Attributes.GetNamedItem("timeStart").Value);
			sub.endTime = float.Parse(subNode.Attributes.GetNamedItem("timeEnd").Value);
			sub.text = subNode.Attributes.GetNamedItem("text").Value;

			m_subtitles.Add(sub.id, sub);
		}

		m_subtitlesEnumerator = m_subtitles.GetEnumerator();
		return true;
	}

	public static void WriteTime(StreamWriter writer, float time)
	{
		// min holds total minutes. E.g. 65.5 gives min 1, hours 0, sek 5 and ms 500, written
		// "00:01:05,500".
		int min = (int)Math.Floor((double)(time / 60));
		int hours = min / 60;
		int sek = (int)Math.Floor((double)(time - min * 60));
		int ms = (int)Math.Round((double)((time - (hours * 3600) - (min * 60) - sek) * 1000));

		writer.Write(string.Format("{0:d2}:{1:d2}:{2:d2},{3:d3}", hours, min, sek, ms));
	}

	public void Save(string fileName)
	{
		// Overwrites the file in UTF-8, writing blocks in id order in the layout Load(byte[])
		// reads.
		StreamWriter writer = new StreamWriter(fileName, false, Encoding.UTF8);

		foreach (KeyValuePair<int, Subtitle> pair in m_subtitles)
		{
			writer.WriteLine(pair.Value.id);
			WriteTime(writer, pair.Value.startTime);
			writer.Write(" --> ");
			WriteTime(writer, pair.Value.endTime);
			writer.WriteLine(string.Empty);
			writer.WriteLine(pair.Value.text);
			writer.WriteLine(string.Empty);
		}

		writer.Flush();
		writer.Close();
	}

	public bool IsNextSubtitleExist()
	{
		return (m_nextSubtitle != null);
	}
}
