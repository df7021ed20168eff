/*
 * Builds indented, ASCII-only markup in a StringBuilder. OpenTag deepens the indent before
 * writing, CloseTag writes and then steps back out, and ToString returns everything appended so
 * far.
 */
using System;
using System.Text;

namespace Shell.NET.XmlRichDocument
{
	class Writer
	{
		StringBuilder m_sb = new StringBuilder("");
		int           m_indent;
		
		public Writer()
		{
		}
		
		//---
		public void Append(string fmt, params object[] arg)
		{
			// With no arguments, fmt is written as it stands, so a bare tag containing braces is
			// never parsed.
			if (arg == null || arg.Length == 0)
			{
				fmt = string.Format("{0}", fmt);
			}
			else
			{
				fmt = string.Format(fmt, arg);
			}
			// Every character above 127 becomes a numeric character reference, so the output stays
			// plain ASCII; for example 'é' (233) is written as "&#233;".
			foreach (char ch in fmt)
			{
				if (ch > 127)
				{
					m_sb.AppendFormat("&#{0};", (int)ch);
				}
				else
				{
					m_sb.Append(ch);
				}
			}
		}
		
		//---
		public void AddText(string fmt, params object[] arg)
		{
			AddIndent(true);
			Append(fmt, arg);
		}
		
		//---
		public void OpenTag(string fmt, params object[] arg)
		{
			// Raising the depth before writing, and lowering it in CloseTag only after writing,
			// puts an element's open tag, its text and its close tag at the same depth.
			++Indent;
			
			AddIndent(true);
			Append(fmt, arg);
		}
		
		//---
		public void CloseTag(string fmt, params object[] arg)
		{
			AddIndent(true);
			Append(fmt, arg);
			
			--Indent;
		}
		
		//---
		public override string ToString()
		{
			return m_sb.ToString();
		}
		
		//---
		public int Indent
		{
			get { return m_indent; }
			// Clamps negative values to zero, so an unmatched CloseTag cannot push the indent
			// below zero.
			set { if ((m_indent = value) < 0) m_indent = 0; }
		}
		
		//---
		void AddIndent(bool newline)
		{
			if (newline)
			{
				m_sb.Append('\n');
			}
			if (m_indent > 0)
			{
				m_sb.Append(new String(' ', 4 * m_indent));
			}
		}
		
	} // class Writer
	
} // namespace Shell.NET.XmlRichDocument
