// Stand-in for the pdfEngine SDK (not the real library): presentation, handout, passe-partout and light table with PDFsharp.
namespace ValdeVo.PDFEngine
{
	using System;
	using System.Linq;
	using PdfSharp.Drawing;
	using PdfSharp.Pdf;
	using static CError;

	public static class CPresentation
	{
		public enum PTB_ETransition
		{
			kPTB_TransitionBlind, kPTB_TransitionBox, kPTB_TransitionComb, kPTB_TransitionCover, kPTB_TransitionDissolve, kPTB_TransitionFade, kPTB_TransitionGlitter,
			kPTB_TransitionPush, kPTB_TransitionRandom, kPTB_TransitionReplace, kPTB_TransitionSplit, kPTB_TransitionUncover, kPTB_TransitionWipe, kPTB_TransitionZoomIn, kPTB_TransitionZoomOut,
		}
		public enum PTB_ESlotConfig { kPTB_SlotConfig_2x1, kPTB_SlotConfig_3x1, kPTB_SlotConfig_2x2, kPTB_SlotConfig_3x2 }
		public enum PTB_EPageFormat { kPTB_PageFormat_DINA4, kPTB_PageFormat_Letter }

		/// <summary>The PDF transition style of each PTB_ETransition; Comb is shown as Split, Random takes the styles in turn, the zooms fly.</summary>
		static readonly string[] Styles = { "Blinds", "Box", "Split", "Cover", "Dissolve", "Fade", "Glitter", "Push", null, "R", "Split", "Uncover", "Wipe", "Fly", "Fly" };

		/// <summary>A transition on each page, /Dur when self-running, full screen, a black last page, a progress bar along each page's foot.</summary>
		public static PTB_EError PTB_Presentation(string pdf, PTB_ETransition transition, uint selfRunning, bool fullscreen, bool blackPage, bool progressBar, string result, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				Engine.Check(transition);
				PdfDocument doc = Engine.Open(pdf);
				int n = doc.PageCount;
				Engine.Progress(n, cb, userData);
				for (int i = 0; i < n; i++)
				{
					PdfPage page = doc.Pages[i];
					PdfDictionary trans = new PdfDictionary(doc);
					trans.Elements["/Type"] = new PdfName("/Trans");
					trans.Elements["/S"] = new PdfName("/" + (Styles[(int)transition] ?? Styles[i % Styles.Length] ?? "Fade"));
					page.Elements["/Trans"] = trans;
					if (selfRunning > 0)
					{
						page.Elements["/Dur"] = new PdfInteger((int)selfRunning);
					}
					if (progressBar)
					{
						using XGraphics gfx = XGraphics.FromPdfPage(page, XGraphicsPdfPageOptions.Append);
						gfx.DrawRectangle(XBrushes.Gray, 0, page.Height.Point - 4, page.Width.Point * (i + 1) / n, 4);
					}
				}
				if (blackPage)
				{
					PdfPage black = doc.AddPage();
					black.Width = doc.Pages[n - 1].Width;
					black.Height = doc.Pages[n - 1].Height;
					using XGraphics gfx = XGraphics.FromPdfPage(black);
					gfx.DrawRectangle(XBrushes.Black, 0, 0, black.Width.Point, black.Height.Point);
				}
				if (fullscreen)
				{
					doc.Internals.Catalog.Elements["/PageMode"] = new PdfName("/FullScreen");
				}
				Engine.Save(doc, result);
			});
		}

		/// <summary>Slides in the slots of an A4 or Letter page, with note lines beside each when asked.</summary>
		public static PTB_EError PTB_Handout(string pdf, PTB_ESlotConfig slots, bool notes, bool slideFirstPage, PTB_EPageFormat format, string result, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				(int rows, int columns) = Engine.Check(slots) switch { PTB_ESlotConfig.kPTB_SlotConfig_2x1 => (2, 1), PTB_ESlotConfig.kPTB_SlotConfig_3x1 => (3, 1), PTB_ESlotConfig.kPTB_SlotConfig_2x2 => (2, 2), _ => (3, 2) };
				(double W, double H) = Engine.Check(format) == PTB_EPageFormat.kPTB_PageFormat_DINA4 ? (595.0, 842.0) : (612.0, 792.0);
				double cellW = (W - 20) / columns, cellH = (H - 20) / rows;
				Engine.Compose(pdf, result, cb, userData, false, (n, w, h) => Enumerable.Range(0, (n + rows * columns - 1) / (rows * columns)).Select(s =>
				{
					double scale = Math.Min((notes ? cellW / 2 : cellW) - 20, cellH - 20) / Math.Max(w, h);
					Sheet sheet = new Sheet(W, H);
					for (int k = 0; k < rows * columns; k++)
					{
						double x = 20 + k % columns * cellW, y = 20 + k / columns * cellH;
						sheet.Add(s * rows * columns + k, x, y, w * scale, h * scale);
						if (notes && s * rows * columns + k < n)
						{
							sheet.draw += gfx =>
							{
								for (double ly = y + 15; ly < y + cellH - 20; ly += 15)
								{
									gfx.DrawLine(XPens.LightGray, x + cellW / 2, ly, x + cellW - 20, ly);
								}
							};
						}
					}
					return sheet;
				}));
			});
		}

		/// <summary>Each page centred on a page larger by the border width on each side, filled with the background colour.</summary>
		public static PTB_EError PTB_PassePartout(string pdf, string background, double borderWidth, string result, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				XColor back = Engine.Color(background);
				Engine.Compose(pdf, result, cb, userData, false, (n, w, h) => Enumerable.Range(0, n).Select(p => new Sheet(w + 2 * borderWidth, h + 2 * borderWidth) { back = back }.Add(p, borderWidth, borderWidth, w, h)));
			});
		}

		/// <summary>Thumbnails in the given columns on pages of the given size and background.</summary>
		public static PTB_EError PTB_LightTable(string pdf, double pageWidth, double pageHeight, uint columns, string background, string result, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				XColor back = Engine.Color(background);
				int c = columns == 0 ? throw Engine.Error(PTB_EError.kPTB_InvalidParameter, columns) : (int)columns;
				const double gap = 10;
				Engine.Compose(pdf, result, cb, userData, false, (n, w, h) =>
				{
					double tw = (pageWidth - gap * (c + 1)) / c, th = tw * h / w;
					int r = Math.Max(1, (int)((pageHeight - gap) / (th + gap)));
					return Enumerable.Range(0, (n + r * c - 1) / (r * c)).Select(s => Engine.Grid(new Sheet(pageWidth, pageHeight) { back = back }, r, c, tw, th, gap, k => s * r * c + k, gap));
				});
			});
		}
	}
}
