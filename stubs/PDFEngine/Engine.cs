// Stand-in for the pdfEngine SDK (not the real library): what every call of the stand-in shares.
// Input checks, opening PDFs, progress, the string table, recording a call, placing pages on sheets.
namespace ValdeVo.PDFEngine
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Linq;
	using System.Text;
	using System.Xml;
	using System.Xml.Linq;
	using PdfSharp.Drawing;
	using PdfSharp.Pdf;
	using PdfSharp.Pdf.Advanced;
	using PdfSharp.Pdf.IO;
	using static CError;

	internal class EngineException : Exception
	{
		internal readonly PTB_EError code;
		internal readonly string detail;
		internal EngineException(PTB_EError code, object detail) : base(code.ToString()) { this.code = code; this.detail = Convert.ToString(detail, CultureInfo.InvariantCulture); }
	}

	/// <summary>A page of a result: its size, background, extra drawing and the input pages placed on it.</summary>
	internal class Sheet
	{
		internal double w, h;
		internal XColor? back;
		internal Action<XGraphics> draw;
		internal List<(int page, XRect rect)> slots = new();
		internal Sheet(double w, double h) { this.w = w; this.h = h; }
		internal Sheet Add(int page, double x, double y, double w, double h) { slots.Add((page, new XRect(x, y, w, h))); return this; }
	}

	internal static class Engine
	{
		internal static string language = "en";
		internal static string detail = "";
		internal static readonly Dictionary<long, string> strings = new();
		static long lastID;

		/// <summary>Runs a call's body; an EngineException becomes its error value and detail.</summary>
		internal static PTB_EError Run(Action body)
		{
			try
			{
				body();
				return PTB_EError.kPTB_NoError;
			}
			catch (EngineException e)
			{
				detail = e.detail;
				return e.code;
			}
		}

		internal static EngineException Error(PTB_EError code, object detail) => new EngineException(code, detail);

		internal static void Exists(params string[] files)
		{
			foreach (string f in files)
			{
				if (!File.Exists(f))
				{
					throw Error(PTB_EError.kPTB_FileNotFound, f);
				}
			}
		}

		internal static T Read<T>(string path, Func<T> read)
		{
			Exists(path);
			try
			{
				return read();
			}
			catch (Exception e) when (e is not EngineException)
			{
				throw Error(PTB_EError.kPTB_InvalidFile, path);
			}
		}

		internal static PdfDocument Open(string path, PdfDocumentOpenMode mode = PdfDocumentOpenMode.Modify) => Read(path, () => PdfReader.Open(path, mode));
		internal static XPdfForm Form(string path) => Read(path, () => XPdfForm.FromFile(path));
		internal static UglyToad.PdfPig.PdfDocument OpenText(string path) => Read(path, () => UglyToad.PdfPig.PdfDocument.Open(path));
		internal static XDocument ReadXml(string path) => Read(path, () => XDocument.Load(path));

		/// <summary>The text of each page, words separated by blanks.</summary>
		internal static List<string> PageTexts(string pdf)
		{
			using var doc = OpenText(pdf);
			return doc.GetPages().Select(p => string.Join(" ", p.GetWords().Select(w => w.Text))).ToList();
		}

		internal static T Check<T>(T value) where T : struct, Enum
		{
			if (!Enum.IsDefined(value))
			{
				throw Error(PTB_EError.kPTB_InvalidParameter, Convert.ToInt64(value));
			}
			return value;
		}

		/// <summary>A new string ID; an empty string gives an ID that is not valid.</summary>
		internal static TStringID Str(string s)
		{
			TStringID id = new TStringID();
			Set(id, s);
			return id;
		}

		internal static void Set(TStringID id, string s)
		{
			if (id != null && !string.IsNullOrEmpty(s))
			{
				id.id = ++lastID;
				strings[id.id] = s;
			}
		}

		/// <summary>One progress call per input page; a callback that returns false cancels.</summary>
		internal static void Progress(int pages, Func<uint, uint, bool> cb)
		{
			uint max = (uint)Math.Max(pages, 1);
			for (uint i = 1; i <= max; i++)
			{
				if (cb != null && !cb(max, i))
				{
					throw Error(PTB_EError.kPTB_Cancelled, i);
				}
			}
		}

		internal static void Progress(int pages, PTB_CommonCB_Net cb, IntPtr userData) => Progress(pages, cb == null ? null : (m, c) => cb(m, c, userData));

		internal static string Name(string path) => Path.GetFileNameWithoutExtension(path);

		internal static string Num(double d) => d.ToString("0.##", CultureInfo.InvariantCulture);

		internal static string Record(string call, PdfDocument doc, params object[] args) =>
			call + "(" + string.Join(", ", args.Select(a => Convert.ToString(a, CultureInfo.InvariantCulture))) + "); pages: " + doc.PageCount
			+ "; sizes: " + string.Join(" ", doc.Pages.Cast<PdfPage>().Select(p => Num(p.Width.Point) + "x" + Num(p.Height.Point)));

		/// <summary>The input saved again with the record of the call as the document info's Subject.</summary>
		internal static void SaveRecorded(string call, string pdf, string dest, PTB_CommonCB_Net cb, IntPtr userData, params object[] args)
		{
			PdfDocument doc = Open(pdf);
			Progress(doc.PageCount, cb, userData);
			doc.Info.Subject = Record(call, doc, args);
			Save(doc, dest);
		}

		/// <summary>The path, with its folder created.</summary>
		internal static string Prepare(string path)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			return path;
		}

		/// <summary>A path in the folder of the PDF: its name with the suffix.</summary>
		internal static string Beside(string pdf, string suffix) => Path.Combine(Path.GetDirectoryName(Path.GetFullPath(pdf)), Name(pdf) + suffix);

		internal static void WriteText(string path, string text) => File.WriteAllText(Prepare(path), text, new UTF8Encoding(false));

		/// <summary>
		/// Saves the document. PDFsharp writes an XMP packet of its own; a packet set by SetPdfA replaces it
		/// through an incremental update of that metadata object.
		/// </summary>
		internal static void Save(PdfDocument doc, string path)
		{
			doc.Save(Prepare(path));
			if (xmps.TryGetValue(doc, out byte[] xmp))
			{
				int number = doc.Internals.Catalog.Elements.GetReference("/Metadata").ObjectNumber;
				string text = Encoding.Latin1.GetString(File.ReadAllBytes(path));
				int startxref = text.LastIndexOf("startxref", StringComparison.Ordinal), trailer = text.LastIndexOf("trailer", startxref, StringComparison.Ordinal) + "trailer".Length;
				string prev = text[(startxref + "startxref".Length)..].Replace("%%EOF", "").Trim();
				using FileStream f = new FileStream(path, FileMode.Append);
				long offset = f.Position;
				f.Write(Encoding.Latin1.GetBytes(number + " 0 obj\n<< /Type /Metadata /Subtype /XML /Length " + xmp.Length + " >>\nstream\n"));
				f.Write(xmp);
				f.Write(Encoding.Latin1.GetBytes("\nendstream\nendobj\n"));
				string update = "xref\n" + number + " 1\n" + offset.ToString("D10") + " 00000 n \ntrailer\n<< /Prev " + prev + " " + text[trailer..startxref].Trim()[2..] + "\nstartxref\n" + f.Position + "\n%%EOF\n";
				f.Write(Encoding.Latin1.GetBytes(update));
			}
		}

		internal static PdfDictionary Dict(PdfItem item) => (item is PdfReference r ? r.Value : item) as PdfDictionary;

		internal static PdfArray Array(PdfItem item) => (item is PdfReference r ? r.Value : item) as PdfArray;

		/// <summary>The unfiltered bytes of a page's content streams.</summary>
		internal static byte[] Content(PdfPage page)
		{
			MemoryStream ms = new MemoryStream();
			PdfItem item = page.Elements["/Contents"];
			PdfArray parts = Array(item);
			foreach (PdfItem part in parts != null ? parts.Elements.ToArray() : new[] { item })
			{
				PdfDictionary d = Dict(part);
				if (d?.Stream != null)
				{
					ms.Write(d.Stream.UnfilteredValue);
				}
			}
			return ms.ToArray();
		}

		/// <summary>The XMP packet of the catalog, empty when there is none.</summary>
		internal static byte[] Xmp(PdfDocument doc) => Dict(doc.Internals.Catalog.Elements["/Metadata"])?.Stream?.UnfilteredValue ?? System.Array.Empty<byte>();

		static readonly System.Runtime.CompilerServices.ConditionalWeakTable<PdfDocument, byte[]> xmps = new();

		/// <summary>Sets the PDF/A identification (pdfaid part and conformance) in a new XMP packet, written when the document is saved.</summary>
		internal static void SetPdfA(PdfDocument doc, CPreflight.PTB_EPDFAVersion version)
		{
			string v = Check(version).ToString();
			xmps.AddOrUpdate(doc, Encoding.UTF8.GetBytes("<?xpacket begin=\"\uFEFF\" id=\"W5M0MpCehiHzreSzNTczkc9d\"?><x:xmpmeta xmlns:x=\"adobe:ns:meta/\"><rdf:RDF xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\">"
				+ "<rdf:Description rdf:about=\"\" xmlns:pdfaid=\"http://www.aiim.org/pdfa/ns/id/\" pdfaid:part=\"" + v[^2] + "\" pdfaid:conformance=\"" + char.ToUpperInvariant(v[^1]) + "\"/>"
				+ "</rdf:RDF></x:xmpmeta><?xpacket end=\"w\"?>"));
		}

		internal static void Attach(PdfDocument doc, string name, byte[] data) => doc.AddEmbeddedFile(name, new MemoryStream(data));

		/// <summary>Each embedded file of the catalog's name tree, with its name and bytes.</summary>
		internal static List<(string name, byte[] data)> Embedded(PdfDocument doc)
		{
			List<(string, byte[])> files = new();
			void walk(PdfDictionary node)
			{
				PdfArray names = Array(node?.Elements["/Names"]);
				for (int i = 0; names != null && i + 1 < names.Elements.Count; i += 2)
				{
					PdfDictionary spec = Dict(names.Elements[i + 1]);
					PdfDictionary ef = Dict(spec?.Elements["/EF"]);
					PdfDictionary file = Dict(ef?.Elements["/UF"] ?? ef?.Elements["/F"]);
					string name = spec?.Elements.GetString("/UF");
					if (file?.Stream != null)
					{
						files.Add((Path.GetFileName(string.IsNullOrEmpty(name) ? spec.Elements.GetString("/F") : name), file.Stream.UnfilteredValue));
					}
				}
				PdfArray kids = Array(node?.Elements["/Kids"]);
				foreach (PdfItem kid in kids?.Elements.ToArray() ?? System.Array.Empty<PdfItem>())
				{
					walk(Dict(kid));
				}
			}
			walk(Dict(Dict(doc.Internals.Catalog.Elements["/Names"])?.Elements["/EmbeddedFiles"]));
			return files;
		}

		internal static bool IsXml(byte[] data, out XDocument xml, out string error)
		{
			try
			{
				xml = XDocument.Load(new MemoryStream(data));
				error = null;
				return true;
			}
			catch (XmlException e)
			{
				xml = null;
				error = e.Message;
				return false;
			}
		}

		/// <summary>A colour as six hex digits (with or without '#') or a known colour name.</summary>
		internal static XColor Color(string s)
		{
			string hex = (s ?? "").TrimStart('#');
			if (hex.Length == 6 && int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int rgb))
			{
				return XColor.FromArgb(rgb >> 16, (rgb >> 8) & 0xFF, rgb & 0xFF);
			}
			if (Enum.TryParse(s, true, out XKnownColor known) && !int.TryParse(s, out _))
			{
				return XColor.FromKnownColor(known);
			}
			throw Error(PTB_EError.kPTB_InvalidParameter, s);
		}

		/// <summary>The rows and columns of a grid; no rows or no columns is not a valid value.</summary>
		internal static (int rows, int columns) Count(uint rows, uint columns) => rows == 0 || columns == 0 ? throw Error(PTB_EError.kPTB_InvalidParameter, rows + "x" + columns) : ((int)rows, (int)columns);

		/// <summary>rows x columns slots of w x h with distance d between them and the margin around them, each slot's page from page(slot).</summary>
		internal static Sheet Grid(Sheet sheet, int rows, int columns, double w, double h, double d, Func<int, int> page, double margin = 0)
		{
			for (int k = 0; k < rows * columns; k++)
			{
				sheet.Add(page(k), margin + k % columns * (w + d), margin + k / columns * (h + d), w, h);
			}
			return sheet;
		}

		/// <summary>
		/// Places the input's pages on the sheets that layout makes from the page count and the first
		/// page's size, and saves them as the result. Slots past the last page stay empty.
		/// </summary>
		internal static void Compose(string pdf, string dest, PTB_CommonCB_Net cb, IntPtr userData, bool cutmarks, Func<int, double, double, IEnumerable<Sheet>> layout)
		{
			XPdfForm form = Form(pdf);
			Progress(form.PageCount, cb, userData);
			PdfDocument doc = new PdfDocument();
			foreach (Sheet sheet in layout(form.PageCount, form.PointWidth, form.PointHeight))
			{
				PdfPage page = doc.AddPage();
				page.Width = XUnit.FromPoint(sheet.w);
				page.Height = XUnit.FromPoint(sheet.h);
				using XGraphics gfx = XGraphics.FromPdfPage(page);
				if (sheet.back is XColor c)
				{
					gfx.DrawRectangle(new XSolidBrush(c), 0, 0, sheet.w, sheet.h);
				}
				sheet.draw?.Invoke(gfx);
				foreach ((int p, XRect r) in sheet.slots.Where(s => s.page < form.PageCount))
				{
					form.PageIndex = p;
					gfx.DrawImage(form, r);
					if (cutmarks)
					{
						foreach (double x in new[] { r.Left, r.Right })
						{
							foreach (double y in new[] { r.Top, r.Bottom })
							{
								gfx.DrawLine(XPens.Black, x, y - 12, x, y - 3);
								gfx.DrawLine(XPens.Black, x, y + 3, x, y + 12);
								gfx.DrawLine(XPens.Black, x - 12, y, x - 3, y);
								gfx.DrawLine(XPens.Black, x + 3, y, x + 12, y);
							}
						}
					}
				}
			}
			Save(doc, dest);
		}
	}
}
