/*
 * Runs the page-arranging commands end to end. Run writes fresh inputs, swaps placeholder words
 * for real paths and calls the sample. Each test then checks the exit code, the printed output and
 * the result's page count and size from Sample.Info. Success means exit code 0 and output ending
 * in 100% and DONE; an engine error gives 100 and the error's name in the output.
 */
using Xunit;

public class ArrangeTests
{
	readonly string dir = Sample.Dir();
	string F(string name) => Path.Combine(dir, name);

	/// <summary>Runs the command on a 3-page 200 x 300 PDF (IN), a 1-page overlay (OV) and any other file (FILE), with result OUT.</summary>
	(int code, string output) Run(params string[] args)
	{
		Sample.Pdf(F("in.pdf"));
		Sample.Pdf(F("ov.pdf"), 1, 50, 50);
		File.WriteAllText(F("file.txt"), "settings");
		return Sample.Run(args.Select(a => a.Replace("IN", F("in.pdf")).Replace("OV", F("ov.pdf")).Replace("FILE", F("file.txt")).Replace("OUT", F("out.pdf"))).ToArray());
	}

	/// <summary>
	/// Rows give OUT's expected pages, width and height in points for a 3-page 200 x 300 input. For
	/// example, --nup with 2, 2 and 10 gives one sheet of 2 x 200 + 10 = 410 by 2 x 300 + 10 = 610.
	/// --passepartout 10 gives 220 x 320, and --tilingbynumber gives 27 tiles of 200 / 3 ≈ 66.7 by
	/// 100.
	/// </summary>
	[Theory]
	[InlineData(3, 200, 300, "--impose", "FILE", "FILE", "IN", "OUT")]
	[InlineData(2, 400, 300, "--booklet", "IN", "1", "OUT")]
	[InlineData(1, 410, 610, "--nup", "IN", "2", "2", "10", "0", "OUT")]
	[InlineData(3, 630, 300, "--fillpage", "IN", "630", "300", "15", "1", "OUT")]
	[InlineData(2, 200, 300, "--readerspreads", "IN", "OUT")]
	[InlineData(6, 100, 300, "--splithalf", "IN", "OUT")]
	[InlineData(3, 400, 300, "--steprepeat", "IN", "1", "2", "0", "0", "OUT")]
	[InlineData(1, 595, 842, "--handout", "IN", "2", "1", "0", "0", "OUT")]
	[InlineData(3, 220, 320, "--passepartout", "IN", "#FF0000", "10", "OUT")]
	[InlineData(2, 500, 400, "--lighttable", "IN", "500", "400", "2", "white", "OUT")]
	[InlineData(3, 200, 300, "--overlay", "IN", "OV", "4", "5", "5", "OUT")]
	[InlineData(27, 66.7, 100, "--tilingbynumber", "IN", "OUT")]
	public void ArrangesPages(int pages, double width, double height, params string[] args)
	{
		(int code, string output) = Run(args);
		Assert.Equal(0, code);
		Assert.EndsWith("100%\nDONE\n", output.Replace("\r", ""));
		Assert.Equal((pages, width, height), Sample.Info(F("out.pdf")));
	}

	[Fact]
	public void SliceWritesBothResults()
	{
		Assert.Equal(0, Run("--slice", "FILE", "IN", F("upper.pdf"), F("lower.pdf")).code);
		Assert.Equal((3, 200.0, 300.0), Sample.Info(F("upper.pdf")));
		Assert.Equal((3, 200.0, 300.0), Sample.Info(F("lower.pdf")));
	}

	[Fact]
	public void SplitAndMerge()
	{
		(int code, string output) = Run("--splitpdf", "IN", "2", F("parts"));
		Assert.Equal(0, code);
		// Part names carry the first and last page, so 2 pages per part splits the 3 pages into
		// 1–2 and 3–3.
		Assert.Contains("Created: " + F("parts/in_1_2.pdf") + "\nCreated: " + F("parts/in_3_3.pdf") + "\n", output.Replace("\r", ""));
		Assert.Equal(0, Run("--mergepdf", F("parts/in_3_3.pdf"), "IN", "OUT").code);
		Assert.Equal((4, 200.0, 300.0), Sample.Info(F("out.pdf")));
	}

	[Fact]
	public void Presentation()
	{
		Assert.Equal(0, Run("--presentation", "IN", "1", "5", "1", "1", "1", "OUT").code);
		Assert.Equal((4, 200.0, 300.0), Sample.Info(F("out.pdf")));
		// Latin-1 maps every byte to one character, so the raw file can be searched as text; Split
		// length minus one counts the three Box transitions.
		string pdf = System.Text.Encoding.Latin1.GetString(File.ReadAllBytes(F("out.pdf")));
		Assert.Equal(3, pdf.Split("/S/Box").Length - 1);
		Assert.Contains("/Dur 5", pdf);
		Assert.Contains("/PageMode/FullScreen", pdf);
	}

	[Fact]
	public void MissingInputOrUnusableValueGivesTheEngineError()
	{
		(int code, string output) = Run("--booklet", F("none.pdf"), "0", "OUT");
		Assert.Equal(100, code);
		Assert.Contains("kPTB_FileNotFound: 0x00000002 (File not found -> " + F("none.pdf") + ")", output);
		Assert.Contains("kPTB_InvalidParameter: 0x00000004 (Invalid parameter value -> 0x2)", Run("--nup", "IN", "0", "2", "0", "0", "OUT").output);
	}
}
