// Stand-in for the pdfEngine SDK (not the real library): export calls. Plain: no rendering. EPS and PostScript
// files carry their header, level and bounding boxes; images are recorded files named for the format.
namespace ValdeVo.PDFEngine
{
	using System;
	using System.IO;
	using System.IO.Compression;
	using System.Linq;
	using System.Net;
	using System.Text;
	using PdfSharp.Drawing;
	using PdfSharp.Pdf;
	using PdfSharp.Pdf.IO;
	using static CError;

	public static class CExport
	{
		public const uint PTB_MAX_END_PAGE = uint.MaxValue;

		public enum PTB_EPostScriptLevel { kPTB_PostScriptLevel2, kPTB_PostScriptLevel3 }
		public enum PTB_EImageFormat { kPTB_ImageJPEG, kPTB_ImagePNG, kPTB_ImageTIFF, kPTB_ImagePDF }
		public enum PTB_EJPEGFormat { kPTB_JPEGBaselineStandard, kPTB_JPEGProgressive3Scan }
		public enum PTB_ECompression
		{
			kPTB_CompressionLowCompressionHighQuality, kPTB_CompressionMediumCompressionMediumQuality, kPTB_CompressionHighCompressionLowQuality,
			kPTB_CompressionMinimumCompressionMaximumQuality, kPTB_CompressionMaximumCompressionMinimumQuality, kPTB_CompressionPDF_Flate,
			kPTB_CompressionTIFF_None, kPTB_CompressionTIFF_LZW, kPTB_CompressionTIFF_Flate,
		}
		public enum PTB_EColorSpace { kPTB_ColorSpaceCMYK, kPTB_ColorSpaceRGB, kPTB_ColorSpaceGray, kPTB_ColorSpaceCMYKPlusSpot, kPTB_ColorSpaceRGBA }
		[Flags]
		public enum PTB_EEPSFlags { kPTB_NoEPSFlags = 0 }
		[Flags]
		public enum PTB_EPDFExportFlags { kPTB_NoPDFExportFlags = 0 }

		/// <summary>Per page a recorded file named for the format; a callback per file.</summary>
		public static PTB_EError PTB_SaveAsImage(string pdf, PTB_EImageFormat format, uint resolution, uint width, uint height, PTB_EJPEGFormat jpegFormat, PTB_ECompression compression,
												 PTB_EColorSpace colorSpace, uint firstPage, uint lastPage, string folder, PTB_SaveAsImageCB_Net imageCB, IntPtr imageData, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				string extension = new[] { ".jpg", ".png", ".tif", ".pdf" }[(int)Engine.Check(format)];
				object[] args = { format, resolution, Engine.Check(jpegFormat), Engine.Check(compression), Engine.Check(colorSpace) };
				PdfDocument doc = Engine.Open(pdf, PdfDocumentOpenMode.Import);
				Engine.Progress(doc.PageCount, cb, userData);
				for (int p = 1; p <= doc.PageCount; p++)
				{
					string path = Path.Combine(folder, Engine.Name(pdf) + "_" + p + extension);
					Engine.WriteText(path, Engine.Record("PTB_SaveAsImage", doc, args.Append("page " + p).ToArray()));
					imageCB?.Invoke(Engine.Str(path), p, imageData);
				}
			});
		}

		static string Level(PTB_EPostScriptLevel level) => Engine.Check(level).ToString()[^1..];

		static string Box(PdfPage page) => "0 0 " + Math.Ceiling(page.Width.Point) + " " + Math.Ceiling(page.Height.Point);

		/// <summary>Per page an EPS file with the header, the level and the page's bounding box; a callback per file.</summary>
		public static PTB_EError PTB_SaveAsEPS(string pdf, PTB_EPostScriptLevel level, uint flags, double value, string outputCondition, uint value1, uint value2, uint value3,
											   uint firstPage, uint lastPage, string folder, PTB_SaveAsEPSCB_Net epsCB, IntPtr epsData, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				string languageLevel = Level(level);
				PdfDocument doc = Engine.Open(pdf, PdfDocumentOpenMode.Import);
				Engine.Progress(doc.PageCount, cb, userData);
				for (int p = 1; p <= doc.PageCount; p++)
				{
					string path = Path.Combine(folder, Engine.Name(pdf) + "_" + p + ".eps");
					Engine.WriteText(path, "%!PS-Adobe-3.0 EPSF-3.0\n%%BoundingBox: " + Box(doc.Pages[p - 1]) + "\n%%LanguageLevel: " + languageLevel + "\n%%EndComments\n%%EOF\n");
					epsCB?.Invoke(Engine.Str(path), p, epsData);
				}
			});
		}

		/// <summary>One PostScript file in the folder, named after the PDF, with a page entry per page.</summary>
		public static PTB_EError PTB_SaveAsPostScript(string pdf, PTB_EPostScriptLevel level, uint flags, double value, string outputCondition, uint value1, uint value2, uint value3,
													  uint firstPage, uint lastPage, string folder, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				string languageLevel = Level(level);
				PdfDocument doc = Engine.Open(pdf, PdfDocumentOpenMode.Import);
				Engine.Progress(doc.PageCount, cb, userData);
				Engine.WriteText(Path.Combine(folder, Engine.Name(pdf) + ".ps"), "%!PS-Adobe-3.0\n%%LanguageLevel: " + languageLevel + "\n%%Pages: " + doc.PageCount + "\n%%EndComments\n"
					+ string.Concat(doc.Pages.Cast<PdfPage>().Select((page, i) => "%%Page: " + (i + 1) + " " + (i + 1) + "\n%%PageBoundingBox: " + Box(page) + "\nshowpage\n")) + "%%EOF\n");
			});
		}

		/// <summary>A PDF saved again; a PNG or JPEG placed on a page of its size; anything else is not a file this call reads.</summary>
		public static PTB_EError PTB_SaveAsPDF(string file, uint firstPage, uint lastPage, uint flags, string option1, string option2, string result,
											   PTB_ExportPDFFontCB_Net fontCB, IntPtr fontData, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				Engine.Exists(file);
				byte[] head = File.ReadAllBytes(file).Take(4).ToArray();
				if (head.SequenceEqual(Encoding.ASCII.GetBytes("%PDF")))
				{
					PdfDocument pdf = Engine.Open(file);
					Engine.Progress(pdf.PageCount, cb, userData);
					Engine.Save(pdf, result);
					return;
				}
				if (!head.SequenceEqual(new byte[] { 0x89, 0x50, 0x4E, 0x47 }) && !head.Take(2).SequenceEqual(new byte[] { 0xFF, 0xD8 }))
				{
					throw Engine.Error(PTB_EError.kPTB_InvalidFile, file);
				}
				XImage image = Engine.Read(file, () => XImage.FromFile(file));
				Engine.Progress(1, cb, userData);
				PdfDocument doc = new PdfDocument();
				PdfPage page = doc.AddPage();
				page.Width = XUnit.FromPoint(image.PointWidth);
				page.Height = XUnit.FromPoint(image.PointHeight);
				using (XGraphics gfx = XGraphics.FromPdfPage(page))
				{
					gfx.DrawImage(image, 0, 0, image.PointWidth, image.PointHeight);
				}
				Engine.Save(doc, result);
			});
		}

		static string Xhtml(string title, string body) =>
			"<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<html xmlns=\"http://www.w3.org/1999/xhtml\"><head><title>" + WebUtility.HtmlEncode(title) + "</title></head><body>" + body + "</body></html>";

		static string Paragraph(string text) => "<p>" + WebUtility.HtmlEncode(text) + "</p>";

		/// <summary>The page text as an HTML file in the folder.</summary>
		public static PTB_EError PTB_SaveAsHTML(string pdf, string option, string folder, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				var pages = Engine.PageTexts(pdf);
				Engine.Progress(pages.Count, cb, userData);
				Engine.WriteText(Path.Combine(folder, Engine.Name(pdf) + ".html"), Xhtml(Engine.Name(pdf), string.Concat(pages.Select(t => "<div class=\"page\">" + Paragraph(t) + "</div>"))));
			});
		}

		/// <summary>An EPUB: the mimetype, the container, the package and one XHTML file per page.</summary>
		public static PTB_EError PTB_SaveAsEPUB(string pdf, string option, string result, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				var pages = Engine.PageTexts(pdf);
				Engine.Progress(pages.Count, cb, userData);
				File.Delete(Engine.Prepare(result));
				using ZipArchive zip = ZipFile.Open(result, ZipArchiveMode.Create);
				void add(string name, string text, CompressionLevel level = CompressionLevel.Optimal)
				{
					using StreamWriter w = new StreamWriter(zip.CreateEntry(name, level).Open(), new UTF8Encoding(false));
					w.Write(text);
				}
				var ids = Enumerable.Range(1, pages.Count).Select(p => "page" + p).ToList();
				add("mimetype", "application/epub+zip", CompressionLevel.NoCompression);
				add("META-INF/container.xml", "<?xml version=\"1.0\"?>\n<container version=\"1.0\" xmlns=\"urn:oasis:names:tc:opendocument:xmlns:container\"><rootfiles>"
					+ "<rootfile full-path=\"OEBPS/content.opf\" media-type=\"application/oebps-package+xml\"/></rootfiles></container>");
				add("OEBPS/content.opf", "<?xml version=\"1.0\"?>\n<package xmlns=\"http://www.idpf.org/2007/opf\" version=\"3.0\" unique-identifier=\"id\">"
					+ "<metadata xmlns:dc=\"http://purl.org/dc/elements/1.1/\"><dc:identifier id=\"id\">" + WebUtility.HtmlEncode(Engine.Name(pdf)) + "</dc:identifier><dc:title>"
					+ WebUtility.HtmlEncode(Engine.Name(pdf)) + "</dc:title><dc:language>en</dc:language></metadata><manifest>"
					+ string.Concat(ids.Select(id => "<item id=\"" + id + "\" href=\"" + id + ".xhtml\" media-type=\"application/xhtml+xml\"/>"))
					+ "</manifest><spine>" + string.Concat(ids.Select(id => "<itemref idref=\"" + id + "\"/>")) + "</spine></package>");
				for (int i = 0; i < pages.Count; i++)
				{
					add("OEBPS/" + ids[i] + ".xhtml", Xhtml(ids[i], Paragraph(pages[i])));
				}
			});
		}
	}
}
