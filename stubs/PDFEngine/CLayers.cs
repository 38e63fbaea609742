// Stand-in for the pdfEngine SDK (not the real library): optional content (layers) with PDFsharp.
namespace ValdeVo.PDFEngine
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using PdfSharp.Drawing;
	using PdfSharp.Pdf;
	using static CError;

	public static class CLayers
	{
		public enum PTB_ELayerType { kPTB_LayerTypeOCG, kPTB_LayerTypeOCCD }

		static PdfDictionary Properties(PdfDocument doc) => Engine.Dict(doc.Internals.Catalog.Elements["/OCProperties"]);

		static List<PdfItem> Items(PdfDictionary dict, string key) => Engine.Array(dict?.Elements[key])?.Elements.ToList() ?? new List<PdfItem>();

		/// <summary>A text file: the optional content groups and, as asked, spot colour names, font names and ICC profiles.</summary>
		public static PTB_EError PTB_EnumerateLayers(string pdf, bool spotNames, bool fontNames, bool iccNames, string result, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				PdfDocument doc = Engine.Open(pdf);
				Engine.Progress(doc.PageCount, cb, userData);
				IEnumerable<string> lines = Items(Properties(doc), "/OCGs").Select(g => "Layer: " + Engine.Dict(g)?.Elements.GetString("/Name"));
				if (spotNames)
				{
					lines = lines.Concat(CColors.ColorSpaces(doc).OfType<PdfArray>().SelectMany(a => a.Elements.GetName(0) == "/Separation" ? new[] { a.Elements[1] }
						: a.Elements.GetName(0) == "/DeviceN" ? Engine.Array(a.Elements[1]).Elements.ToArray() : new PdfItem[0]).Select(n => "Spot color: " + n.ToString().TrimStart('/')));
				}
				if (fontNames)
				{
					lines = lines.Concat(doc.Pages.Cast<PdfPage>().SelectMany(p => Engine.Dict(p.Resources.Elements["/Font"])?.Elements.Values ?? Enumerable.Empty<PdfItem>())
						.Select(f => "Font: " + Engine.Dict(f)?.Elements.GetName("/BaseFont").TrimStart('/')));
				}
				if (iccNames)
				{
					lines = lines.Concat(CColors.IccProfiles(doc).Select(d => "ICC profile: " + d.Elements.GetInteger("/N") + " components, " + d.Stream.UnfilteredValue.Length + " bytes"));
				}
				Engine.WriteText(result, string.Concat(lines.Distinct().Select(l => l + "\n")));
			});
		}

		/// <summary>The import file's first page drawn over each page inside a new optional content group of the given name.</summary>
		public static PTB_EError PTB_ImportAsLayer(string pdf, string importFile, string layerName, string result, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				PdfDocument doc = Engine.Open(pdf);
				XPdfForm form = Engine.Form(importFile);
				Engine.Progress(doc.PageCount, cb, userData);
				PdfDictionary ocg = new PdfDictionary(doc);
				ocg.Elements["/Type"] = new PdfName("/OCG");
				ocg.Elements["/Name"] = new PdfString(layerName);
				doc.Internals.AddObject(ocg);
				PdfDictionary properties = Properties(doc) ?? new PdfDictionary(doc);
				doc.Internals.Catalog.Elements["/OCProperties"] = properties;
				PdfDictionary d = Engine.Dict(properties.Elements["/D"]) ?? new PdfDictionary(doc);
				properties.Elements["/D"] = d;
				foreach ((PdfDictionary owner, string key) in new[] { (properties, "/OCGs"), (d, "/Order") })
				{
					owner.Elements[key] = new PdfArray(doc, Items(owner, key).Append(ocg.Reference).ToArray());
				}
				foreach (PdfPage page in doc.Pages)
				{
					HashSet<string> before = XObjects(page).Keys.ToHashSet();
					using (XGraphics gfx = XGraphics.FromPdfPage(page, XGraphicsPdfPageOptions.Append))
					{
						gfx.DrawImage(form, 0, 0, form.PointWidth, form.PointHeight);
					}
					foreach (KeyValuePair<string, PdfItem> x in XObjects(page).Where(x => !before.Contains(x.Key)))
					{
						Engine.Dict(x.Value).Elements["/OC"] = ocg.Reference;
					}
				}
				Engine.Save(doc, result);
			});
		}

		static Dictionary<string, PdfItem> XObjects(PdfPage page) =>
			Engine.Dict(page.Resources.Elements["/XObject"])?.Elements.ToDictionary(e => e.Key, e => e.Value) ?? new Dictionary<string, PdfItem>();

		/// <summary>Per optional content group (OCG) and per alternate configuration (OCCD) a PDF with just that one on; per page when single pages.</summary>
		public static PTB_EError PTB_SplitLayers(string pdf, bool singlePages, string folder, PTB_SplitLayersCB_Net layerCB, IntPtr layerData, PTB_CommonCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				PdfDocument doc = Engine.Open(pdf);
				Engine.Progress(doc.PageCount, cb, userData);
				PdfDictionary properties = Properties(doc);
				var layers = Items(properties, "/OCGs").Select((g, i) => (type: PTB_ELayerType.kPTB_LayerTypeOCG, index: i, name: Engine.Dict(g)?.Elements.GetString("/Name")))
					.Concat(Items(properties, "/Configs").Select((c, i) => (type: PTB_ELayerType.kPTB_LayerTypeOCCD, index: i, name: Engine.Dict(c)?.Elements.GetString("/Name"))));
				foreach (var layer in layers)
				{
					string name = string.IsNullOrEmpty(layer.name) ? "layer" + (layer.index + 1) : layer.name;
					foreach (int page in singlePages ? Enumerable.Range(1, doc.PageCount) : new[] { 0 })
					{
						PdfDocument part = Engine.Open(pdf);
						for (int p = part.PageCount; page > 0 && p >= 1; p--)
						{
							if (p != page)
							{
								part.Pages.RemoveAt(p - 1);
							}
						}
						PdfDictionary partProperties = Properties(part);
						PdfDictionary d;
						if (layer.type == PTB_ELayerType.kPTB_LayerTypeOCG)
						{
							d = new PdfDictionary(part);
							d.Elements["/BaseState"] = new PdfName("/OFF");
							d.Elements["/ON"] = new PdfArray(part, Items(partProperties, "/OCGs")[layer.index]);
							d.Elements["/Order"] = new PdfArray(part, Items(partProperties, "/OCGs").ToArray());
						}
						else
						{
							d = (PdfDictionary)Engine.Dict(Items(partProperties, "/Configs")[layer.index]).Clone();
						}
						partProperties.Elements["/D"] = d;
						partProperties.Elements.Remove("/Configs");
						string path = Path.Combine(folder, Engine.Name(pdf) + "_" + string.Concat(name.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c)) + (page > 0 ? "_" + page : "") + ".pdf");
						Engine.Save(part, path);
						layerCB?.Invoke(Engine.Str(path), Engine.Str(name), layer.type, page, layerData);
					}
				}
			});
		}
	}
}
