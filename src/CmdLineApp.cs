/*
 * Reads arguments of the form "-x" against options that a subclass registers with
 * AddCmdLineOption, then either runs the subclass's Main or reports why it could not. Enter fills
 * in each option's Value, and AdjustCmdLineOptions then checks that every required option was
 * given. Once both succeed, Main reads the values through IsOptionSet and GetOption. On the first
 * failure, Enter prints the stored reason, then UsageLines, then one line per option, and returns
 * 1.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace LR.App
{
	/// <summary>
	/// Base of a command-line program: reads the registered options from the arguments, and on a
	/// wrong command line prints the reason and the usage to standard error instead of running.
	/// </summary>
	public abstract class CmdLineApp
	{
		class Option
		{
			/// <summary>
			/// Value stays null until the flag is seen on the command line.
			/// </summary>
			public string Name, DefaultValue, Syntax, Description, Value;
			public char   Flag;
			public bool   HasValue, Required;
		}

		List<Option> m_options = new List<Option>();
		/// <summary>
		/// Holds the first error found; once it is set, parsing stops.
		/// </summary>
		string       m_reason;

		//---
		protected void AddCmdLineOption(string name, char flag, bool hasValue, bool required,
		                                string defaultValue, string syntax, string description)
		{
			m_options.Add(new Option { Name = name, Flag = flag, HasValue = hasValue, Required = required,
			                           DefaultValue = defaultValue, Syntax = syntax, Description = description });
		}

		//---
		public int Enter(string[] args)
		{
			for (int i = 0; i < args.Length && m_reason == null; ++i)
			{
				// Only exactly two characters starting with '-' are recognised, so "-io", "--i" or
				// "x" count as unknown options.
				Option opt = args[i].Length == 2 && args[i][0] == '-' ? Find(args[i][1]) : null;
				if (opt == null)
				{
					m_reason = "unknown option " + args[i];
				}
				else if (!opt.HasValue)
				{
					opt.Value = "true";
				}
				else if (i + 1 < args.Length)
				{
					// Takes the next argument whatever it looks like, so "-i -P" makes "-P" the
					// value of -i.
					opt.Value = args[++i];
				}
				else
				{
					m_reason = "no value for " + opt.Syntax;
				}
			}
			// The required check runs only after every argument has parsed cleanly.
			if (m_reason == null && AdjustCmdLineOptions())
			{
				return Main();
			}
			Console.Error.WriteLine(m_reason);
			foreach (string line in UsageLines)
			{
				Console.Error.WriteLine(line);
			}
			foreach (Option opt in m_options)
			{
				// Left-aligns the syntax in eight columns, so "-o dst" is padded to "-o dst  ".
				Console.Error.WriteLine("  {0,-8} {1}", opt.Syntax, opt.Description);
			}
			return 1;
		}

		//---
		protected virtual bool AdjustCmdLineOptions()
		{
			// Picks the first missing option in registration order; a default value does not count
			// as given.
			Option missing = m_options.Find(opt => opt.Required && opt.Value == null);
			if (missing != null)
			{
				m_reason = "missing option " + missing.Syntax;
			}
			return missing == null;
		}

		//---
		protected virtual string[] UsageLines
		{
			get { return new string[0]; }
		}

		//---
		protected abstract int Main();

		//---
		protected bool IsOptionSet(char flag)
		{
			// Checks only Value, so an option with just a default is not set.
			return Find(flag).Value != null;
		}

		//---
		protected string GetOption(string name)
		{
			Option opt = m_options.Find(o => o.Name == name);
			// A value from the command line wins; with neither a value nor a default, the result
			// is null.
			return opt.Value ?? opt.DefaultValue;
		}

		//---
		protected TextWriter StdOut
		{
			get { return Console.Out; }
		}

		//---
		Option Find(char flag)
		{
			return m_options.Find(opt => opt.Flag == flag);
		}

	} // class CmdLineApp

} // namespace LR.App
