/*
 * Runs the App command-line program in process against the compiled Fixture assembly and checks
 * its exit code, standard output and standard error. Run swaps the Console writers for
 * StringWriters around Enter, so each test can read what was printed. The fixture's types and doc
 * comments supply the expected signatures and text.
 */
using System;
using System.IO;
using System.Xml.Linq;
using LR.App;
using Shell.NET.XmlRichDocument;
using Xunit;

public class AppTests
{
	/// <summary>
	/// DocCommentsAreMerged expects the documentation file next to this assembly, with the
	/// extension changed to .xml.
	/// </summary>
	static readonly string Dll = typeof(Fixture.Shape).Assembly.Location;

	static (int Code, string Out, string Err) Run(params string[] args)
	{
		// Passing true allows App's constructor to be non-public.
		CmdLineApp app = (CmdLineApp)Activator.CreateInstance(typeof(App), true);
		TextWriter stdout = Console.Out, stderr = Console.Error;
		StringWriter outText = new StringWriter(), errText = new StringWriter();
		Console.SetOut(outText);
		Console.SetError(errText);
		int code = app.Enter(args);
		Console.SetOut(stdout);
		Console.SetError(stderr);
		return (code, outText.ToString(), errText.ToString());
	}

	[Fact]
	public void WrongCommandLinePrintsUsage()
	{
		// The three cases fail for different reasons: the required -i is missing, -Z is unknown,
		// and -i has no value. Each prints usage, returns 1 and writes nothing to stdout.
		foreach (string[] args in new[] { new[] { "-P" }, new[] { "-Z", "-i", Dll }, new[] { "-i" } })
		{
			var run = Run(args);
			Assert.Equal(1, run.Code);
			Assert.Equal("", run.Out);
			Assert.Contains("usage: XmlRichDocument [options] -i src", run.Err);
			Assert.Contains("-o dst", run.Err);
		}
		// The first line of stderr is the reason, here the missing "-i src".
		Assert.Contains("-i src", Run("-P").Err.Split('\n')[0]);
		Assert.Contains("-Z", Run("-Z", "-i", Dll).Err);
	}

	[Fact]
	public void OutputFileIsOverwritten()
	{
		string dst = Path.GetTempFileName();
		// The old content is longer than the output, so leftover 'x' characters would make the
		// parse below fail unless the file is truncated.
		File.WriteAllText(dst, new string('x', 100000));
		Assert.Equal(0, Run("-i", Dll, "-o", dst).Code);
		string text = File.ReadAllText(dst);
		Assert.StartsWith("<?xml", text);
		XDocument.Parse(text);
		File.Delete(dst);
	}

	[Fact]
	public void RawLeavesOutDeclaration()
	{
		// With -X, the output has no XML declaration and starts with a newline, yet still parses
		// as a document.
		string text = Run("-X", "-i", Dll).Out;
		Assert.StartsWith(Environment.NewLine, text);
		Assert.DoesNotContain("<?xml", text);
		XDocument.Parse(text);
	}

	[Fact]
	public void PublicOnlyLeavesOutInternalClasses()
	{
		// Without -P the internal Secret class is listed; with -P it is left out while the public
		// Shape remains.
		Assert.Contains("name='Secret'", Run("-i", Dll).Out);
		string text = Run("-P", "-i", Dll).Out;
		Assert.DoesNotContain("name='Secret'", text);
		Assert.Contains("name='Shape'", text);
	}

	[Fact]
	public void SignaturesDescribeTheLibrary()
	{
		string text = Run("-i", Dll).Out;
		XDocument.Parse(text);
		Assert.Contains("signature='public class Shape'", text);
		Assert.Contains("signature='public Shape()'", text);
		Assert.Contains("signature='public const Int32 Max'", text);
		Assert.Contains("signature='public Void Grow(ref Int32 counter)'", text);
		Assert.Contains("signature='public String Name { get; set; }'", text);
		// The private field m_size must not appear in the output.
		Assert.DoesNotContain("m_size", text);
	}

	[Fact]
	public void DocCommentsAreMerged()
	{
		string text = Run("-i", Dll, "-d", Path.ChangeExtension(Dll, ".xml")).Out;
		XDocument.Parse(text);
		// The é from the fixture's summary appears as a character reference.
		Assert.Contains("A shape in a caf&#233;.", text);
		Assert.Contains("Makes an empty shape.", text);
		Assert.Contains("how much to grow", text);
		Assert.Contains("the new size", text);
		Assert.Contains("<exception cref=\"T:System.ArgumentException\">when by is negative</exception>", text);
		Assert.Contains("Grows a counter instead.", text);
		Assert.Contains("The largest size.", text);
		Assert.Contains("The shape's name.", text);
		Assert.Contains("A part of a shape.", text);
	}
}
