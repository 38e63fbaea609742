// Stand-in for the pdfEngine SDK (not the real library): colour calls. ConvertColors is recorded only;
// ICC profiles come from ICCBased colour spaces of the pages and from the output intents.
namespace ValdeVo.PDFEngine
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using PdfSharp.Pdf;
	using static CError;

	public static class CColors
	{
		public static PTB_EError PTB_ConvertColors(string[] configs, uint count, string pdf, string result, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				string[] used = configs.Take((int)count).ToArray();
				Engine.Exists(used);
				Engine.SaveRecorded("PTB_ConvertColors", pdf, result, cb, userData, used);
			});
		}

		/// <summary>The colour spaces named in the pages' resources, each as its array (or name).</summary>
		internal static IEnumerable<PdfItem> ColorSpaces(PdfDocument doc) =>
			doc.Pages.Cast<PdfPage>().SelectMany(p => Engine.Dict(p.Resources.Elements["/ColorSpace"])?.Elements.Values ?? Enumerable.Empty<PdfItem>()).Select(cs => (PdfItem)Engine.Array(cs) ?? cs);

		/// <summary>Each ICC profile stream once: ICCBased colour spaces, then the output intents' profiles.</summary>
		internal static List<PdfDictionary> IccProfiles(PdfDocument doc) =>
			ColorSpaces(doc).OfType<PdfArray>().Where(a => a.Elements.GetName(0) == "/ICCBased").Select(a => Engine.Dict(a.Elements[1]))
				.Concat(Engine.Array(doc.Internals.Catalog.Elements["/OutputIntents"])?.Elements.Select(i => Engine.Dict(Engine.Dict(i)?.Elements["/DestOutputProfile"])) ?? Enumerable.Empty<PdfDictionary>())
				.Where(d => d?.Stream != null).Distinct().ToList();

		/// <summary>Each profile saved where the callback says; the proposed path lies beside the PDF.</summary>
		public static PTB_EError PTB_ExtractICCProfile(string pdf, PTB_ICCSaveCB_Net saveCB, IntPtr saveData, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				PdfDocument doc = Engine.Open(pdf);
				Engine.Progress(doc.PageCount, cb, userData);
				List<PdfDictionary> profiles = IccProfiles(doc);
				for (int i = 0; i < profiles.Count; i++)
				{
					string path = saveCB(Engine.Str(Engine.Beside(pdf, "_" + (i + 1) + ".icc")), saveData);
					if (path != null)
					{
						File.WriteAllBytes(path, profiles[i].Stream.UnfilteredValue);
					}
				}
			});
		}
	}
}
