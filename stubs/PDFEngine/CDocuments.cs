// Stand-in for the pdfEngine SDK (not the real library): document calls. Text comes from PdfPig, pages and
// embedded files from PDFsharp; Redistill and Visualizer are recorded only (no rendering).
namespace ValdeVo.PDFEngine
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Net;
	using System.Xml.Linq;
	using PdfSharp.Drawing;
	using PdfSharp.Pdf;
	using PdfSharp.Pdf.IO;
	using static CError;
	using static CPreflight;

	public static class CDocuments
	{
		public const uint PTB_MAX_END_PAGE = uint.MaxValue;

		public enum PTB_EPlacement
		{
			kPTB_Placement_TopLeft, kPTB_Placement_TopCenter, kPTB_Placement_TopRight, kPTB_Placement_CenterLeft, kPTB_Placement_Center,
			kPTB_Placement_CenterRight, kPTB_Placement_BottomLeft, kPTB_Placement_BottomCenter, kPTB_Placement_BottomRight,
		}
		public enum PTB_EVisualizerFormat { kPTB_VisualizerPDF, kPTB_VisualizerImages }
		public enum PTB_ESensitivity { kPTB_SensitivityMaximum, kPTB_SensitivityMedium, kPTB_SensitivityMinimum }
		[Flags]
		public enum PTB_ECollectionFlags { kPTB_DeactivatePDFA_Conversion = 1, kPTB_DeactivateNonPDF_Conversion = 2, kPTB_EmbedNonPDF_Source = 4 }
		[Flags]
		public enum PTB_EExportZUGFeRDParts
		{
			kPTB_ExportZUGFeRD_Images = 1, kPTB_ExportZUGFeRD_XML = 2, kPTB_ExportZUGFeRD_HTML = 4, kPTB_ExportZUGFeRD_HTMLSynopsis = 8, kPTB_ExportZUGFeRD_ValidationReport = 16, kPTB_ExportZUGFeRD_All = 31,
		}
		public enum PTB_EContentParts { kPTB_ExtractParts_All }
		public enum PTB_ESmallObjectsThreshold { }
		[Flags]
		public enum PTB_EVisualizerParts { kPTB_VisualizerPart_All = 1 }
		public enum PTB_EContructionHorizontal { kPTB_ContructionMastLeft }
		public enum PTB_EContructionVertical { kPTB_ContructionMastBottom }
		[Flags]
		public enum PTB_ETilingFlags { kPTB_TilingByNumberUseTrim = 1 }

		/// <summary>The overlay PDF's first page on every page at the placement plus the offsets.</summary>
		public static PTB_EError PTB_Overlay(string pdf, string overlay, PTB_EPlacement placement, double hOffset, double vOffset, string result, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				int place = (int)Engine.Check(placement);
				PdfDocument doc = Engine.Open(pdf);
				XPdfForm form = Engine.Form(overlay);
				Engine.Progress(doc.PageCount, cb, userData);
				foreach (PdfPage page in doc.Pages)
				{
					using XGraphics gfx = XGraphics.FromPdfPage(page, XGraphicsPdfPageOptions.Append);
					gfx.DrawImage(form, place % 3 * (page.Width.Point - form.PointWidth) / 2 + hOffset, place / 3 * (page.Height.Point - form.PointHeight) / 2 + vOffset, form.PointWidth, form.PointHeight);
				}
				Engine.Save(doc, result);
			});
		}

		/// <summary>Each page cut into rows x columns tiles, one page each, from the left and bottom.</summary>
		public static PTB_EError PTB_TilingByNumber(string pdf, uint rows, uint columns, PTB_EContructionHorizontal horizontal, PTB_EContructionVertical vertical, double hOffset, double vOffset,
													uint flags, string result, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				Engine.Check(horizontal);
				Engine.Check(vertical);
				(int r, int c) = Engine.Count(rows, columns);
				Engine.Compose(pdf, result, cb, userData, false, (n, w, h) => Enumerable.Range(0, n * r * c)
					.Select(t => (page: t / (r * c), row: t % (r * c) / c, column: t % c))
					.Select(t => new Sheet(w / c, h / r).Add(t.page, -t.column * w / c, -(r - 1 - t.row) * h / r, w, h)));
			});
		}

		public static PTB_EError PTB_QuickInfo(string pdf, PTB_QuickInfoCB_Net infoCB, IntPtr infoData, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				PdfDocument doc = Engine.Open(pdf, PdfDocumentOpenMode.Import);
				Engine.Progress(doc.PageCount, cb, userData);
				var info = new (string key, string value)[]
				{
					("PDF version", doc.Version / 10 + "." + doc.Version % 10),
					("Pages", doc.PageCount.ToString()),
					("Page size", Engine.Num(doc.Pages[0].Width.Point) + " x " + Engine.Num(doc.Pages[0].Height.Point) + " pt"),
					("Title", doc.Info.Title), ("Author", doc.Info.Author), ("Creator", doc.Info.Creator), ("Producer", doc.Info.Producer),
					("Embedded files", Engine.Embedded(doc).Count.ToString()),
				};
				foreach ((string key, string value) in info)
				{
					infoCB(Engine.Str(key), Engine.Str(value), infoData);
				}
			});
		}

		public static PTB_EError PTB_ExtractText(string pdf, string result, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				List<string> pages = Engine.PageTexts(pdf);
				Engine.Progress(pages.Count, cb, userData);
				Engine.WriteText(result, string.Join(Environment.NewLine, pages) + Environment.NewLine);
			});
		}

		/// <summary>Pages, words and their boxes as XML.</summary>
		public static PTB_EError PTB_ExtractContent(string pdf, PTB_EContentParts parts, string result, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				using var doc = Engine.OpenText(pdf);
				Engine.Progress(doc.NumberOfPages, cb, userData);
				XElement content = new XElement("content", new XAttribute("file", Path.GetFileName(pdf)), doc.GetPages().Select(p => new XElement("page",
					new XAttribute("number", p.Number), new XAttribute("width", Engine.Num(p.Width)), new XAttribute("height", Engine.Num(p.Height)),
					p.GetWords().Select(w => new XElement("word", new XAttribute("x", Engine.Num(w.BoundingBox.Left)), new XAttribute("y", Engine.Num(w.BoundingBox.Bottom)),
						new XAttribute("width", Engine.Num(w.BoundingBox.Width)), new XAttribute("height", Engine.Num(w.BoundingBox.Height)), w.Text)))));
				Engine.WriteText(result, content.ToString());
			});
		}

		public static PTB_EError PTB_ExtractXMPMetadata(string pdf, string cfg, string result, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				Engine.Exists(cfg);
				PdfDocument doc = Engine.Open(pdf, PdfDocumentOpenMode.Import);
				Engine.Progress(doc.PageCount, cb, userData);
				File.WriteAllBytes(Engine.Prepare(result), Engine.Xmp(doc));
			});
		}

		/// <summary>Writes each embedded file that select accepts into the folder and announces it; false from announce cancels.</summary>
		static void Extract(string pdf, string folder, Func<byte[], bool> select, Func<string, bool> announce, PTB_CommonCB_Net cb, IntPtr userData)
		{
			PdfDocument doc = Engine.Open(pdf, PdfDocumentOpenMode.Import);
			Engine.Progress(doc.PageCount, cb, userData);
			Directory.CreateDirectory(folder);
			foreach ((string name, byte[] data) in Engine.Embedded(doc).Where(f => select(f.data)))
			{
				string path = Path.Combine(folder, name);
				File.WriteAllBytes(path, data);
				if (!announce(path))
				{
					throw Engine.Error(PTB_EError.kPTB_Cancelled, path);
				}
			}
		}

		public static PTB_EError PTB_ExtractEmbeddedFiles(string pdf, string filter, bool option, string folder, PTB_EmbeddedFilesCB_Net filesCB, IntPtr filesData, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() => Extract(pdf, folder, d => true, path => filesCB(Engine.Str(path), filesData), cb, userData));
		}

		/// <summary>The embedded files whose content is CxF XML.</summary>
		public static PTB_EError PTB_ExtractCxF(string pdf, string folder, PTB_ExtractCxFCB_Net cxfCB, IntPtr cxfData, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() => Extract(pdf, folder, d => Engine.IsXml(d, out XDocument x, out _) && x.Root.Name.LocalName == "CxF", path =>
			{
				cxfCB(Engine.Str(path), cxfData);
				return true;
			}, cb, userData));
		}

		/// <summary>Attaches the files, each by its name, sets the PDF/A identification unless version is null, and saves.</summary>
		static void Attach(PdfDocument doc, IEnumerable<string> files, PTB_EPDFAVersion? version, string result, PTB_CommonCB_Net cb, IntPtr userData)
		{
			Engine.Progress(doc.PageCount, cb, userData);
			foreach (string f in files)
			{
				Engine.Attach(doc, Path.GetFileName(f), File.ReadAllBytes(f));
			}
			if (version is CPreflight.PTB_EPDFAVersion v)
			{
				Engine.SetPdfA(doc, v);
			}
			Engine.Save(doc, result);
		}

		/// <summary>The files attached to the into-file, or to a new one-page PDF, with a /Collection entry.</summary>
		public static PTB_EError PTB_CreateCollection(string[] files, uint count, string intoFile, PTB_EPDFAVersion version, string option, uint flags, string result, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				string[] attach = files.Take((int)count).ToArray();
				Engine.Exists(attach);
				PdfDocument doc = intoFile != null ? Engine.Open(intoFile) : new PdfDocument();
				if (doc.PageCount == 0)
				{
					doc.AddPage();
				}
				PdfDictionary collection = new PdfDictionary(doc);
				collection.Elements["/Type"] = new PdfName("/Collection");
				collection.Elements["/View"] = new PdfName("/D");
				doc.Internals.Catalog.Elements["/Collection"] = collection;
				Attach(doc, attach, (flags & (uint)PTB_ECollectionFlags.kPTB_DeactivatePDFA_Conversion) == 0 ? version : null, result, cb, userData);
			});
		}

		/// <summary>The invoice XML (well-formed) attached as factur-x.xml, identified as PDF/A-3b.</summary>
		public static PTB_EError PTB_CreateZUGFeRD(string pdf, string xml, string result, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				PdfDocument doc = Engine.Open(pdf);
				Engine.ReadXml(xml);
				Engine.Attach(doc, "factur-x.xml", File.ReadAllBytes(xml));
				Attach(doc, new string[0], PTB_EPDFAVersion.kPTB_PDFAVersion_3b, result, cb, userData);
			});
		}

		/// <summary>The CxF files (well-formed XML) attached by their names, identified as PDF/A-3b.</summary>
		public static PTB_EError PTB_EmbedCxF(string pdf, string[] cxfs, uint count, string result, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				PdfDocument doc = Engine.Open(pdf);
				string[] attach = cxfs.Take((int)count).ToArray();
				Array.ForEach(attach, f => Engine.ReadXml(f));
				Attach(doc, attach, PTB_EPDFAVersion.kPTB_PDFAVersion_3b, result, cb, userData);
			});
		}

		/// <summary>Per part asked for: page images (recorded), the invoice XML, an HTML view, a synopsis, a validation text.</summary>
		public static PTB_EError PTB_ExportZUGFeRD(string pdf, uint parts, string folder, PTB_ExportZUGFeRDCB_Net exportCB, IntPtr exportData, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				if (parts == 0 || (parts & ~(uint)PTB_EExportZUGFeRDParts.kPTB_ExportZUGFeRD_All) != 0)
				{
					throw Engine.Error(PTB_EError.kPTB_InvalidParameter, parts);
				}
				PdfDocument doc = Engine.Open(pdf, PdfDocumentOpenMode.Import);
				Engine.Progress(doc.PageCount, cb, userData);
				(string name, byte[] data) = Engine.Embedded(doc).FirstOrDefault(f => f.name.EndsWith(".xml", StringComparison.OrdinalIgnoreCase));
				if (data == null)
				{
					throw Engine.Error(PTB_EError.kPTB_InvalidFile, pdf);
				}
				Directory.CreateDirectory(folder);
				string text = new StreamReader(new MemoryStream(data)).ReadToEnd(), basename = Path.Combine(folder, Engine.Name(pdf));
				List<string> images = Enumerable.Range(1, doc.PageCount).Select(p => basename + "_page" + p + ".png").ToList();
				void write(PTB_EExportZUGFeRDParts part, string path, Action<string> writer)
				{
					if ((parts & (uint)part) != 0)
					{
						writer(path);
						exportCB?.Invoke(Engine.Str(path), exportData);
					}
				}
				images.ForEach(path => write(PTB_EExportZUGFeRDParts.kPTB_ExportZUGFeRD_Images, path, p => Engine.WriteText(p, Engine.Record("PTB_ExportZUGFeRD", doc, "page", images.IndexOf(p) + 1))));
				write(PTB_EExportZUGFeRDParts.kPTB_ExportZUGFeRD_XML, basename + "_" + name, p => File.WriteAllBytes(p, data));
				string view = "<pre>" + WebUtility.HtmlEncode(text) + "</pre>";
				write(PTB_EExportZUGFeRDParts.kPTB_ExportZUGFeRD_HTML, basename + "_invoice.html", p => Engine.WriteText(p, "<html><body>" + view + "</body></html>"));
				write(PTB_EExportZUGFeRDParts.kPTB_ExportZUGFeRD_HTMLSynopsis, basename + "_synopsis.html",
					p => Engine.WriteText(p, "<html><body>" + string.Concat(images.Select(i => "<img src=\"" + Path.GetFileName(i) + "\"/>")) + view + "</body></html>"));
				write(PTB_EExportZUGFeRDParts.kPTB_ExportZUGFeRD_ValidationReport, basename + "_validation.txt",
					p => Engine.WriteText(p, Engine.IsXml(data, out _, out string error) ? name + ": well-formed" : name + ": not well-formed: " + error));
			});
		}

		/// <summary>differences = percentage of pages whose size or content differs; a report of those pages where the callback gives a path.</summary>
		public static PTB_EError PTB_Compare(string pdf1, string pdf2, PTB_ESensitivity sensitivity, PTB_CompareCB_Net compareCB, IntPtr compareData, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				Engine.Check(sensitivity);
				PdfDocument a = Engine.Open(pdf1, PdfDocumentOpenMode.Import), b = Engine.Open(pdf2, PdfDocumentOpenMode.Import);
				Engine.Progress(a.PageCount, cb, userData);
				int n = Math.Max(a.PageCount, b.PageCount);
				List<int> differing = Enumerable.Range(0, n).Where(i => i >= a.PageCount || i >= b.PageCount || a.Pages[i].Width != b.Pages[i].Width || a.Pages[i].Height != b.Pages[i].Height
					|| !Engine.Content(a.Pages[i]).SequenceEqual(Engine.Content(b.Pages[i]))).Select(i => i + 1).ToList();
				double differences = 100.0 * differing.Count / n;
				string report = compareCB(differences, compareData);
				if (report != null)
				{
					Engine.WriteText(report, "Differences: " + Engine.Num(differences) + "%\nPages: " + string.Join(", ", differing) + "\n");
				}
			});
		}

		public static PTB_EError PTB_Redistill(string pdf, string option, string result, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() => Engine.SaveRecorded("PTB_Redistill", pdf, result, cb, userData));
		}

		/// <summary>Recorded: one PDF for the PDF format, one file per page for Images; a callback per file.</summary>
		public static PTB_EError PTB_Visualizer(string pdf, PTB_EVisualizerFormat format, PTB_ESmallObjectsThreshold threshold, uint value1, uint value2, uint value3, uint parts,
												uint resolution, uint value4, uint value5, uint firstPage, uint lastPage, string folder, PTB_VisualizerCB_Net visualizerCB, IntPtr visualizerData,
												PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				string basename = Path.Combine(folder, Engine.Name(pdf) + "_visualizer");
				if (Engine.Check(format) == PTB_EVisualizerFormat.kPTB_VisualizerPDF)
				{
					Engine.SaveRecorded("PTB_Visualizer", pdf, basename + ".pdf", cb, userData, format, parts, resolution);
					visualizerCB?.Invoke(Engine.Str(basename + ".pdf"), visualizerData);
					return;
				}
				PdfDocument doc = Engine.Open(pdf, PdfDocumentOpenMode.Import);
				Engine.Progress(doc.PageCount, cb, userData);
				for (int p = 1; p <= doc.PageCount; p++)
				{
					Engine.WriteText(basename + "_" + p + ".png", Engine.Record("PTB_Visualizer", doc, format, parts, resolution, "page " + p));
					visualizerCB?.Invoke(Engine.Str(basename + "_" + p + ".png"), visualizerData);
				}
			});
		}
	}
}
