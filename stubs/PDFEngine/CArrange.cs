// Stand-in for the pdfEngine SDK (not the real library): page arrangement with PDFsharp.
// Impose and Slice are recorded only: their runlist, sheet and profile formats are the engine's own.
namespace ValdeVo.PDFEngine
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using PdfSharp.Pdf;
	using PdfSharp.Pdf.IO;
	using static CError;

	public static class CArrange
	{
		public static PTB_EError PTB_Impose(string pdf, string runlist, string sheetconfig, string result, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				Engine.Exists(runlist, sheetconfig);
				Engine.SaveRecorded("PTB_Impose", pdf, result, cb, userData, runlist, sheetconfig);
			});
		}

		public static PTB_EError PTB_Slice(string pdf, string kfp, string destUpper, string destLower, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				Engine.Exists(kfp);
				Engine.SaveRecorded("PTB_Slice", pdf, destUpper, cb, userData, kfp, "upper");
				Engine.SaveRecorded("PTB_Slice", pdf, destLower, null, userData, kfp, "lower");
			});
		}

		/// <summary>Saddle-stitch order, two pages side by side on each sheet; the page count is padded to a multiple of four.</summary>
		public static PTB_EError PTB_Booklet(string pdf, bool cutmarks, string result, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() => Engine.Compose(pdf, result, cb, userData, cutmarks, (n, w, h) =>
			{
				int padded = (n + 3) / 4 * 4;
				return Enumerable.Range(0, padded / 2).Select(s => new Sheet(2 * w, h).Add(s % 2 == 0 ? padded - 1 - s : s, 0, 0, w, h).Add(s % 2 == 0 ? s : padded - 1 - s, w, 0, w, h));
			}));
		}

		/// <summary>rows x columns pages per sheet, in order, with the distance between them.</summary>
		public static PTB_EError PTB_NUp(string pdf, ushort rows, ushort columns, double distance, bool cutmarks, string result, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				(int r, int c) = Engine.Count(rows, columns);
				Engine.Compose(pdf, result, cb, userData, cutmarks, (n, w, h) => Enumerable.Range(0, (n + r * c - 1) / (r * c))
					.Select(s => Engine.Grid(new Sheet(c * w + (c - 1) * distance, r * h + (r - 1) * distance), r, c, w, h, distance, k => s * r * c + k)));
			});
		}

		/// <summary>Each page repeated rows x columns times on a sheet of its own.</summary>
		public static PTB_EError PTB_StepRepeat(string pdf, ushort rows, ushort columns, double distance, bool cutmarks, string result, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				(int r, int c) = Engine.Count(rows, columns);
				Engine.Compose(pdf, result, cb, userData, cutmarks, (n, w, h) => Enumerable.Range(0, n)
					.Select(p => Engine.Grid(new Sheet(c * w + (c - 1) * distance, r * h + (r - 1) * distance), r, c, w, h, distance, k => p)));
			});
		}

		/// <summary>As many copies of each page as fit a sheet of the given size.</summary>
		public static PTB_EError PTB_FillPage(string pdf, double pageWidth, double pageHeight, double distance, bool cutmarks, string result, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() => Engine.Compose(pdf, result, cb, userData, cutmarks, (n, w, h) =>
			{
				int c = (int)((pageWidth + distance) / (w + distance)), r = (int)((pageHeight + distance) / (h + distance));
				Engine.Count((ushort)Math.Max(r, 0), (ushort)Math.Max(c, 0));
				return Enumerable.Range(0, n).Select(p => Engine.Grid(new Sheet(pageWidth, pageHeight), r, c, w, h, distance, k => p));
			}));
		}

		/// <summary>Page 1 alone, then page pairs side by side.</summary>
		public static PTB_EError PTB_ReaderSpreads(string pdf, string result, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() => Engine.Compose(pdf, result, cb, userData, false, (n, w, h) =>
				new[] { new Sheet(w, h).Add(0, 0, 0, w, h) }.Concat(Enumerable.Range(0, n / 2).Select(s => new Sheet(2 * w, h).Add(2 * s + 1, 0, 0, w, h).Add(2 * s + 2, w, 0, w, h)))));
		}

		/// <summary>Each page cut into its left and right halves.</summary>
		public static PTB_EError PTB_SplitHalf(string pdf, string result, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() => Engine.Compose(pdf, result, cb, userData, false, (n, w, h) =>
				Enumerable.Range(0, n).SelectMany(p => new[] { new Sheet(w / 2, h).Add(p, 0, 0, w, h), new Sheet(w / 2, h).Add(p, -w / 2, 0, w, h) })));
		}

		/// <summary>The pages of each file in order into the destination.</summary>
		public static PTB_EError PTB_MergePDF(string[] files, uint count, string result, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				List<PdfDocument> inputs = files.Take((int)count).Select(f => Engine.Open(f, PdfDocumentOpenMode.Import)).ToList();
				Engine.Progress(inputs.Sum(d => d.PageCount), cb, userData);
				PdfDocument doc = new PdfDocument();
				inputs.SelectMany(d => d.Pages.Cast<PdfPage>()).ToList().ForEach(p => doc.AddPage(p));
				Engine.Save(doc, result);
			});
		}

		/// <summary>scheme = pages per part; one file per part, named by the pattern, in the folder.</summary>
		public static PTB_EError PTB_SplitPDF(string pdf, string scheme, string pattern, int option, string folder, PTB_SplitPDFCB_Net splitCB, IntPtr splitData, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				if (!int.TryParse(scheme, out int size) || size <= 0)
				{
					throw Engine.Error(PTB_EError.kPTB_InvalidParameter, scheme);
				}
				PdfDocument doc = Engine.Open(pdf, PdfDocumentOpenMode.Import);
				Engine.Progress(doc.PageCount, cb, userData);
				for (int first = 0; first < doc.PageCount; first += size)
				{
					int last = Math.Min(first + size, doc.PageCount);
					PdfDocument part = new PdfDocument();
					for (int p = first; p < last; p++)
					{
						part.AddPage(doc.Pages[p]);
					}
					string path = Path.Combine(folder, pattern.Replace("<docname>", Engine.Name(pdf)).Replace("<firstpage>", (first + 1).ToString()).Replace("<lastpage>", last.ToString()) + ".pdf");
					Engine.Save(part, path);
					splitCB?.Invoke(Engine.Str(path), first + 1, splitData);
				}
			});
		}
	}
}
