// Stand-in for the pdfEngine SDK (not the real library): the preflight certificate that a profile run
// with kPTB_EmbedCertificate stores in the catalog, its validation and its removal.
namespace ValdeVo.PDFEngine
{
	using System;
	using System.IO;
	using System.Linq;
	using System.Security.Cryptography;
	using PdfSharp.Pdf;
	using static CError;

	public static class CCertify
	{
		public enum PTB_EPCertStatus
		{
			kPTB_PCertStatusUnknown, kPTB_PCertStatusValidAltered, kPTB_PCertStatusValidUnaltered, kPTB_PCertStatusInvalidAltered, kPTB_PCertStatusInvalidUnaltered,
		}
		public enum PTB_EPCertResults { }

		const string Key = "/PTB_PreflightCertificate";
		static readonly string[] Fields = { "/ProfileName", "/Creator", "/CreatorVersion", "/Fingerprint", "/Result", "/Description", "/Executed" };

		static string Hash(byte[] data) => Convert.ToHexString(SHA256.HashData(data));

		static string PagesHash(PdfDocument doc) => Hash(doc.Pages.Cast<PdfPage>().SelectMany(Engine.Content).ToArray());

		/// <summary>Profile name, creator, creator version, profile fingerprint, result, date and a hash of the page contents.</summary>
		internal static void Store(PdfDocument doc, string profile, string kfp, TResultID idResult)
		{
			TVersion version = new TVersion();
			CLib.PTB_LibAPIGetVersion(version);
			string result = idResult.hits.Count == 0 ? "No hits" : idResult.hits.Max(h => h.severity).ToString().Replace("kPTB_PRCSeverity", "");
			string[] values = { profile, "qualenor pdfEngine SDK", version.pdfEngineVersion + "." + version.apiVersion + "." + version.buildNumber, Hash(File.ReadAllBytes(kfp)),
				result, idResult.hits.Count + " hit(s)", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ") };
			PdfDictionary cert = new PdfDictionary(doc);
			for (int i = 0; i < Fields.Length; i++)
			{
				cert.Elements[Fields[i]] = new PdfString(values[i]);
			}
			cert.Elements["/ContentHash"] = new PdfString(PagesHash(doc));
			doc.Internals.Catalog.Elements[Key] = cert;
		}

		/// <summary>No certificate gives Unknown with empty fields; else ValidUnaltered or ValidAltered by the page contents.</summary>
		public static PTB_EError PTB_PCertValidate(string pdf, PTB_PCertCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() =>
			{
				PdfDocument doc = Engine.Open(pdf);
				PdfDictionary cert = Engine.Dict(doc.Internals.Catalog.Elements[Key]);
				PTB_EPCertStatus status = cert == null ? PTB_EPCertStatus.kPTB_PCertStatusUnknown
					: cert.Elements.GetString("/ContentHash") == PagesHash(doc) ? PTB_EPCertStatus.kPTB_PCertStatusValidUnaltered : PTB_EPCertStatus.kPTB_PCertStatusValidAltered;
				TStringID[] ids = Fields.Select(f => Engine.Str(cert?.Elements.GetString(f))).ToArray();
				cb(status, ids[0], ids[1], ids[2], ids[3], default, ids[4], ids[5], ids[6], userData);
			});
		}

		public static PTB_EError PTB_PCertRemove(string pdf, string result)
		{
			return Engine.Run(() =>
			{
				PdfDocument doc = Engine.Open(pdf);
				doc.Internals.Catalog.Elements.Remove(Key);
				Engine.Save(doc, result);
			});
		}
	}
}
