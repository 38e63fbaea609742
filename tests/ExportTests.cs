/*
 * Covers the export and colour commands: image, EPS, PostScript, PDF, HTML and EPUB output, colour
 * conversion, ICC profile extraction, and layer import, listing and splitting. Most tests run the
 * sample on a 3-page input and check Created lines and file contents. Colored first adds colour
 * spaces and an output intent with PdfSharp, and the last test calls two sample callbacks
 * directly.
 */
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using ValdeVo.PDFEngine;
using Xunit;
using S = ValdeVo.Sample.pdfToolboxDotNetSample;

public class ExportTests
{
	readonly string dir = Sample.Dir();
	readonly string pdf;
	string F(string name) => Path.Combine(dir, name);

	public ExportTests() => pdf = Sample.Pdf(F("in.pdf"));

	[Theory]
	[InlineData("0", ".jpg")]
	[InlineData("1", ".png")]
	[InlineData("2", ".tif")]
	[InlineData("3", ".pdf")]
	public void SaveAsImage(string format, string extension)
	{
		// The command writes one file per page, named after the input and page number; the format
		// code picks the extension as the rows show.
		Assert.Contains("Created: " + F("img/in_1" + extension) + "\nCreated: " + F("img/in_2" + extension) + "\nCreated: " + F("img/in_3" + extension) + "\n",
			Sample.Succeed("--saveasimg", pdf, format, "72", "0", "0", "1", F("img")));
		Assert.Contains("page 3", File.ReadAllText(F("img/in_3" + extension)));
	}

	[Theory]
	[InlineData("0", "2")]
	[InlineData("1", "3")]
	public void SaveAsEpsAndPostScript(string level, string languageLevel)
	{
		Assert.Equal(3, Sample.Succeed("--saveaseps", pdf, level, F("eps")).Split("Created: ").Length - 1);
		// Level 0 is expected to write LanguageLevel 2 and level 1 LanguageLevel 3. EPS gives one
		// file per page with the 200 x 300 bounding box, and PostScript one file for all 3 pages.
		Assert.StartsWith("%!PS-Adobe-3.0 EPSF-3.0\n%%BoundingBox: 0 0 200 300\n%%LanguageLevel: " + languageLevel, File.ReadAllText(F("eps/in_2.eps")));
		Sample.Succeed("--saveasps", pdf, level, F("ps"));
		Assert.StartsWith("%!PS-Adobe-3.0\n%%LanguageLevel: " + languageLevel + "\n%%Pages: 3\n", File.ReadAllText(F("ps/in.ps")));
	}

	[Fact]
	public void SaveAsPdfFromPdfAndImage()
	{
		Sample.Succeed("--saveaspdf", pdf, F("out.pdf"));
		Assert.Equal(3, Sample.Info(F("out.pdf")).pages);
		File.WriteAllBytes(F("dot.png"), Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg=="));
		Sample.Succeed("--saveaspdf", F("dot.png"), F("png.pdf"));
		Assert.Equal(1, Sample.Info(F("png.pdf")).pages);
		File.WriteAllText(F("note.txt"), "text");
		// A text file is not accepted as a source.
		Assert.Contains("kPTB_InvalidFile", Sample.Run("--saveaspdf", F("note.txt"), F("txt.pdf")).output);
	}

	[Fact]
	public void SaveAsHtmlAndEpub()
	{
		Sample.Succeed("--saveashtml", pdf, F("html"));
		Assert.Contains("<div class=\"page\"><p>Page 2</p></div>", File.ReadAllText(F("html/in.html")));
		Sample.Succeed("--saveasepub", pdf, F("out.epub"));
		using var zip = System.IO.Compression.ZipFile.OpenRead(F("out.epub"));
		// Comparing sequences also fixes the entry order, with mimetype first as EPUB requires.
		Assert.Equal(new[] { "mimetype", "META-INF/container.xml", "OEBPS/content.opf", "OEBPS/page1.xhtml", "OEBPS/page2.xhtml", "OEBPS/page3.xhtml" }, zip.Entries.Select(e => e.FullName));
		Assert.Contains("<p>Page 3</p>", new StreamReader(zip.GetEntry("OEBPS/page3.xhtml").Open()).ReadToEnd());
	}

	[Fact]
	public void ProcessConversion()
	{
		File.WriteAllText(F("a.cfg"), "source");
		Sample.Succeed("--processconversion", F("a.cfg"), F("a.cfg"), F("a.cfg"), pdf, F("out.pdf"));
		using var doc = UglyToad.PdfPig.PdfDocument.Open(F("out.pdf"));
		Assert.StartsWith("PTB_ConvertColors(" + F("a.cfg"), doc.Information.Subject);
	}

	/// <summary>The input with an ICCBased colour space, a spot colour "Gold" and an output intent, each profile its own bytes.</summary>
	string Colored()
	{
		PdfDocument doc = PdfReader.Open(pdf, PdfDocumentOpenMode.Modify);
		// Registers the stream as an indirect object so its Reference can go into the arrays; /N 3
		// marks three components.
		PdfDictionary Profile(byte b)
		{
			PdfDictionary icc = new PdfDictionary(doc);
			icc.Elements["/N"] = new PdfInteger(3);
			icc.CreateStream(new byte[] { b, b, b });
			doc.Internals.AddObject(icc);
			return icc;
		}
		PdfDictionary spaces = new PdfDictionary(doc);
		spaces.Elements["/CS0"] = new PdfArray(doc, new PdfName("/ICCBased"), Profile(1).Reference);
		spaces.Elements["/CS1"] = new PdfArray(doc, new PdfName("/Separation"), new PdfName("/Gold"), new PdfName("/DeviceCMYK"));
		doc.Pages[0].Resources.Elements["/ColorSpace"] = spaces;
		PdfDictionary intent = new PdfDictionary(doc);
		// Byte 2 for the output intent against byte 1 for the colour space shows which source each
		// extracted profile came from.
		intent.Elements["/DestOutputProfile"] = Profile(2).Reference;
		doc.Internals.Catalog.Elements["/OutputIntents"] = new PdfArray(doc, intent);
		doc.Save(F("color.pdf"));
		return F("color.pdf");
	}

	[Fact]
	public void ExtractIccProfiles()
	{
		Assert.Contains("Extracting ICC Profile: " + F("color_1.icc") + "\nExtracting ICC Profile: " + F("color_2.icc") + "\n", Sample.Succeed("--extracticcprofile", Colored()));
		Assert.Equal(new byte[] { 2, 2, 2 }, File.ReadAllBytes(F("color_2.icc")));
	}

	[Fact]
	public void ImportEnumerateAndSplitLayers()
	{
		Sample.Succeed("--importaslayer", Colored(), Sample.Pdf(F("ov.pdf"), 1, 50, 50), "Overlay", F("layered.pdf"));
		Sample.Succeed("--enumeratelayers", F("layered.pdf"), "1", "1", "1", F("layers.txt"));
		// Flags 1 1 1 add the spot colour, font and ICC lines; the last line reflects /N 3 and the
		// 3-byte stream.
		Assert.Equal("Layer: Overlay\nSpot color: Gold\nFont: Helvetica\nICC profile: 3 components, 3 bytes\n", File.ReadAllText(F("layers.txt")));
		PdfDocument doc = PdfReader.Open(F("layered.pdf"), PdfDocumentOpenMode.Modify);
		PdfDictionary config = new PdfDictionary(doc);
		config.Elements["/Name"] = new PdfString("Print");
		// Adds a configuration named Print under the /OCProperties the import created, so the
		// split has a configuration as well as a layer to write.
		doc.Internals.Catalog.Elements.GetDictionary("/OCProperties").Elements["/Configs"] = new PdfArray(doc, config);
		doc.Save(F("layered.pdf"));
		Assert.Contains("OCG  Overlay, file: " + F("s/layered_Overlay.pdf") + "\nOCCD Print, file: " + F("s/layered_Print.pdf") + "\n", Sample.Succeed("--splitlayers", F("layered.pdf"), "0", F("s")));
		string split = System.Text.Encoding.Latin1.GetString(File.ReadAllBytes(F("s/layered_Overlay.pdf")));
		// A split file's default configuration turns everything off and only its own layer on.
		Assert.Matches(@"/D<</BaseState/OFF/ON\[\d+ 0 R\]", split);
		// Mode 1 also splits per page: 2 layers x 3 pages = 6 files of one page each.
		Assert.Equal(6, Sample.Succeed("--splitlayers", F("layered.pdf"), "1", F("p")).Split(", file: ").Length - 1);
		Assert.Equal(1, Sample.Info(F("p/layered_Print_3.pdf")).pages);
	}

	[Fact]
	public void SplitLayersSkipsOtherTypesAndMissingFontLine()
	{
		string output = Sample.Output(() =>
		{
			// Layer type 2 prints nothing, so only the substitution line appears.
			S.splitLayersCB(Sample.Str("f.pdf"), Sample.Str("L"), (CLayers.PTB_ELayerType)2, 0, IntPtr.Zero);
			S.missingFontCB(Sample.Str("Foo"), Sample.Str("Helvetica"), IntPtr.Zero);
		});
		Assert.Equal("Missing font 'Foo' substituted with 'Helvetica'\n", output.Replace("\r", ""));
	}
}
