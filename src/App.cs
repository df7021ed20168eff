/*
 * Reads a library and its optional XML documentation through a Reader that fills a Writer, then
 * emits an XML declaration and the Writer's text to standard output or to a file.
 */
using System;
using LR.App;
using System.IO;

namespace Shell.NET.XmlRichDocument
{

public class App : CmdLineApp
{
	[STAThread]
	static void Main(string[] args) 
	{	
		CmdLineApp app = new App();
		// The value Enter returns becomes the process exit code.
		Environment.Exit(app.Enter(args));
	}

	protected App()
	{
		AddCmdLineOption("public" , 'P' , false , false , "false" , "-P" , "limit output to public members only.");
		AddCmdLineOption("raw"    , 'X' , false , false , "false" , "-X" , "prevent the output of the xml processing instructions.");

		AddCmdLineOption("bin"    , 'i' , true  , true  , ""      , "-i src", "name of the source library to read the documentation from.");
		AddCmdLineOption("doc"    , 'd' , true  , false , ""      , "-d doc", "name of the xml document associated with the library.");
		AddCmdLineOption("dst"    , 'o' , true  , false , ""      , "-o dst", "name of the target xml file.");
	}

	protected override string[] UsageLines 
	{
		get 
		{
			string[] lines = { 
				 "usage: XmlRichDocument [options] -i src"
			};
			return lines;
		}
	}

	protected override bool AdjustCmdLineOptions()
	{
		if (! base.AdjustCmdLineOptions())
			return false; 
		return true;
	}

	protected override int Main()
	{
		Writer writer = new Writer();
		// The Reader writes its results into this Writer, whose text is read only after
		// DoProcessing returns.
		Reader reader = new Reader(writer);
		reader.PublicOnly = IsOptionSet('P');
		reader.DoProcessing(GetOption("bin"), GetOption("doc"));
	
		string processing = "";
		// With -X the declaration stays empty, yet an empty line is still written before the
		// content.
		if (! IsOptionSet('X')) 
			processing = "<?xml version='1.0' standalone='yes' ?>";

		string dst = GetOption("dst");
		// An empty destination, the option's default, sends output to standard output.
		if (dst.Equals("")) {
			StdOut.WriteLine( processing );
			StdOut.WriteLine( writer.ToString() );
		}
		else
		{
			// Passing false overwrites an existing file instead of appending to it.
			StreamWriter sw = new StreamWriter(dst, false);
			sw.WriteLine(processing);
			sw.WriteLine(@"{0}", writer.ToString());
			sw.Close();
		}
		return 0;
	}
}

}
