/*
 * Runs the document commands for text, content and XMP extraction, quick info, redistilling,
 * comparing, collections, ZUGFeRD, CxF and the visualizer, reading results back as text, XML, PDF
 * or raw bytes. The constructor writes the fixtures, and xUnit creates a new instance per test, so
 * each test starts from freshly written files.
 */
using Xunit;

public class DocumentTests
{
	readonly string dir = Sample.Dir();
	readonly string pdf;
	string F(string name) => Path.Combine(dir, name);

	public DocumentTests()
	{
		pdf = Sample.Pdf(F("in.pdf"));
		File.WriteAllText(F("invoice.xml"), "<Invoice><Total>42</Total></Invoice>");
		File.WriteAllText(F("color.cxf"), "<CxF xmlns=\"http://colorexchangeformat.com/CxF3-core\"/>");
		// Including 0 and 255 lets the byte-for-byte checks catch an attachment altered by a text
		// encoding.
		File.WriteAllBytes(F("data.bin"), new byte[] { 0, 1, 2, 255 });
	}

	void AssertSame(string expected, string actual) => Assert.Equal(File.ReadAllBytes(expected), File.ReadAllBytes(actual));

	[Fact]
	public void ExtractText()
	{
		Sample.Succeed("--extracttext", pdf, F("out.txt"));
		Assert.Equal("Page 1\nPage 2\nPage 3\n", File.ReadAllText(F("out.txt")).Replace("\r", ""));
	}

	[Fact]
	public void ExtractContent()
	{
		Sample.Succeed("--extractcontent", pdf, F("out.xml"));
		var content = System.Xml.Linq.XDocument.Load(F("out.xml")).Root;
		Assert.Equal(3, content.Elements("page").Count());
		// Each word is its own element, so page 2's text comes back as "Page" and "2".
		Assert.Equal(new[] { "Page", "2" }, content.Elements("page").ElementAt(1).Elements("word").Select(w => w.Value));
	}

	[Fact]
	public void ExtractXmpMetadata()
	{
		Sample.Succeed("--pdfa", pdf, "6", F("a.pdf"));
		Sample.Succeed("--extractxmpmetadata", F("a.pdf"), F("invoice.xml"), F("xmp.xml"));
		// Level 6 conversion is expected to mark the file PDF/A-3B, and the extracted XMP must
		// carry that identification.
		Assert.Contains("pdfaid:part=\"3\" pdfaid:conformance=\"B\"", File.ReadAllText(F("xmp.xml")));
	}

	[Fact]
	public void QuickInfo()
	{
		Assert.Contains("Pages: 3\nPage size: 200 x 300 pt\nTitle: \n", Sample.Succeed("--quickinfo", pdf));
	}

	[Fact]
	public void Redistill()
	{
		Sample.Succeed("--redistill", pdf, F("out.pdf"));
		using var doc = UglyToad.PdfPig.PdfDocument.Open(F("out.pdf"));
		Assert.Equal(3, doc.NumberOfPages);
		// The result records the call and the page count in its Subject.
		Assert.StartsWith("PTB_Redistill(); pages: 3; sizes: 200x300", doc.Information.Subject);
	}

	[Fact]
	public void CompareEqualAndDifferentFiles()
	{
		Assert.Contains("No Differences\nDONE", Sample.Succeed("--compare", pdf, Sample.Pdf(F("same.pdf")), "1", F("report.txt")));
		// Identical files write no report even though a path is given.
		Assert.False(File.Exists(F("report.txt")));
		Sample.Pdf(F("other.pdf"), 2);
		// Against a 2-page copy of the 3-page input, the report is written and lists the page
		// count.
		Assert.Contains("Differences: 33.3333", Sample.Succeed("--compare", pdf, F("other.pdf"), "1", F("report.txt")));
		Assert.Contains("Pages: 3", File.ReadAllText(F("report.txt")));
	}

	[Fact]
	public void CollectionIntoFileAndNewFile()
	{
		Sample.Succeed("--createcollection", F("invoice.xml"), F("data.bin"), pdf, "6", "0", F("c.pdf"));
		Assert.Equal(3, Sample.Info(F("c.pdf")).pages);
		Assert.Contains("Created: " + F("x/data.bin"), Sample.Succeed("--extractembeddedfiles", F("c.pdf"), F("x")));
		AssertSame(F("invoice.xml"), F("x/invoice.xml"));
		AssertSame(F("data.bin"), F("x/data.bin"));
		// Embedding into the existing 3-page file keeps it passing the level-6 PDF/A check, while
		// the 1-page file built with an empty base path and flag 1 gets hits.
		Assert.DoesNotContain("Hit", Sample.Succeed("--pdfa", F("c.pdf"), "6"));
		Sample.Succeed("--createcollection", F("invoice.xml"), F("data.bin"), "", "6", "1", F("n.pdf"));
		Assert.Equal(1, Sample.Info(F("n.pdf")).pages);
		Assert.Contains("Hit", Sample.Succeed("--pdfa", F("n.pdf"), "6"));
	}

	[Fact]
	public void ZugferdCreateAndExport()
	{
		Sample.Succeed("--createzugferd", pdf, F("invoice.xml"), F("z.pdf"));
		string output = Sample.Succeed("--exportzugferd", F("z.pdf"), "31", F("all"));
		AssertSame(F("invoice.xml"), F("all/z_factur-x.xml"));
		Assert.Contains("&lt;Total&gt;42", File.ReadAllText(F("all/z_invoice.html")));
		Assert.Contains("<img src=\"z_page3.png\"/>", File.ReadAllText(F("all/z_synopsis.html")));
		Assert.Equal("factur-x.xml: well-formed", File.ReadAllText(F("all/z_validation.txt")));
		// Code 31 yields seven files, among them the XML unchanged, an HTML view with the XML
		// escaped, a synopsis linking page images and a validation note; code 2 yields only the
		// XML.
		Assert.Equal(7, output.Split("Created: ").Length - 1);
		Sample.Succeed("--exportzugferd", F("z.pdf"), "2", F("xml"));
		Assert.Equal(new[] { F("xml/z_factur-x.xml") }, Directory.GetFiles(F("xml")));
	}

	[Fact]
	public void CxfEmbedAndExtract()
	{
		Sample.Succeed("--createcollection", F("invoice.xml"), F("data.bin"), pdf, "6", "0", F("c.pdf"));
		Sample.Succeed("--embedcxf", F("c.pdf"), F("color.cxf"), F("cxf.pdf"));
		Assert.Contains("Created: " + F("x/color.cxf") + "\nDONE", Sample.Succeed("--extractcxf", F("cxf.pdf"), F("x")));
		// The source also holds invoice.xml and data.bin, so a single file in x shows that only
		// the CxF attachment was extracted.
		Assert.Equal(new[] { F("x/color.cxf") }, Directory.GetFiles(F("x")));
		AssertSame(F("color.cxf"), F("x/color.cxf"));
	}

	[Fact]
	public void VisualizerBothFormats()
	{
		Assert.Contains("Created: " + F("v/in_visualizer.pdf"), Sample.Succeed("--visualizer", pdf, "0", F("v")));
		Assert.Equal(3, Sample.Info(F("v/in_visualizer.pdf")).pages);
		// Mode 0 gives one 3-page PDF; mode 1 gives one image per page.
		Assert.Equal(3, Sample.Succeed("--visualizer", pdf, "1", F("i")).Split("Created: ").Length - 1);
		Assert.Contains("page 2", File.ReadAllText(F("i/in_visualizer_2.png")));
	}

	[Fact]
	public void MalformedXmlGivesTheEngineError()
	{
		File.WriteAllText(F("bad.xml"), "<Invoice>");
		(int code, string output) = Sample.Run("--createzugferd", pdf, F("bad.xml"), F("z.pdf"));
		Assert.Equal(100, code);
		Assert.Contains("kPTB_InvalidFile: 0x00000003 (The file cannot be read by this call -> " + F("bad.xml") + ")", output);
	}
}
