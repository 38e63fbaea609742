// Stand-in for the pdfEngine SDK (not the real library): profile runs, variables, reports and PDF/A.
// A profile is, for the stand-in, plain XML: <profile name=""> with <variable key value description/>,
// <rule name severity maxpages/> (one hit per page past maxpages) and <fixup name title/> (sets the title).
namespace ValdeVo.PDFEngine
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Xml.Linq;
	using PdfSharp.Pdf;
	using static CError;

	public static class CPreflight
	{
		public const uint PTB_MAX_END_PAGE = uint.MaxValue;

		public enum PTB_PRCEDataType { kPTB_PRCTypeDynParamKey, kPTB_PRCTypeDynParamValue, kPTB_PRCTypeDynParamDescription }
		public enum PTB_EFixupState { kPTB_FixupStateApplying, kPTB_FixupStateSuccess, kPTB_FixupStateFailure }
		public enum PTB_EHitCBResult { kPTB_HitCBResultReportHit }
		public enum PTB_PRCERuleCheckSeverity { kPTB_PRCSeverityInfo, kPTB_PRCSeverityWarning, kPTB_PRCSeverityError }
		public enum PTB_ESaveAsReason { }
		public enum PTB_ESaveAsReasonPDFX { }
		public enum PTB_EPDFXVersion { }
		public enum PTB_ESaveAsReasonPDFA { }
		public enum PTB_EPDFAVersion { kPTB_PDFAVersion_1a, kPTB_PDFAVersion_1b, kPTB_PDFAVersion_2a, kPTB_PDFAVersion_2b, kPTB_PDFAVersion_2u, kPTB_PDFAVersion_3a, kPTB_PDFAVersion_3b, kPTB_PDFAVersion_3u }
		public enum PTB_ESequenceReason { kPTB_SequenceSaveReportFile, kPTB_SequenceSaveActionFile }
		public enum PTB_ESequenceState
		{
			kPTB_SequenceStateStart, kPTB_SequenceStateNoHits, kPTB_SequenceStateInfoOnlyHits, kPTB_SequenceStateWarningHits,
			kPTB_SequenceStateErrorHits, kPTB_SequenceStateFixupSuccess, kPTB_SequenceStateFixupFailure, kPTB_SequenceStateEnd,
		}
		[Flags]
		public enum PTB_EPreflightFlags { kPTB_DeactivateOptimization = 1, kPTB_AnalyzePixelsForPlateCount = 2, kPTB_AnalyzeOnly = 4, kPTB_EmbedCertificate = 8 }
		public enum PTB_EReportType { kPTB_XMLReportFormatVersion2 }
		public enum PTB_ETextLineEndings { kPTB_TextLineEndingsNative }
		public enum PTB_ETextEncoding { kPTB_TextEncodingUTF8 }
		[Flags]
		public enum PTB_EResultParts { kPTB_ResultReport_Object_Status = 1 }
		public enum PTB_EResultDetails { kPTB_ResultReport_Details_low }

		/// <summary>Reads a profile: its name and elements, its variables as TDynParamID.</summary>
		static (XElement root, List<TDynParamID> variables) Profile(string kfp)
		{
			XElement root = Engine.ReadXml(kfp).Root;
			if (root.Name != "profile")
			{
				throw Engine.Error(PTB_EError.kPTB_InvalidFile, kfp);
			}
			return (root, root.Elements("variable").Select(v => new TDynParamID { key = (string)v.Attribute("key"), value = (string)v.Attribute("value"), description = (string)v.Attribute("description") }).ToList());
		}

		public static PTB_EError PTB_PRCEngineProfileEnumDynParams(string kfp, PTB_PRCDynParamCB_Net cb, IntPtr userData)
		{
			return Engine.Run(() => Profile(kfp).variables.ForEach(v => cb(v, userData)));
		}

		public static PTB_EError PTB_PRCGetDynParamData(TDynParamID idParam, PTB_PRCEDataType type, TStringID idData)
		{
			Engine.Set(idData, type switch
			{
				PTB_PRCEDataType.kPTB_PRCTypeDynParamKey => idParam.key,
				PTB_PRCEDataType.kPTB_PRCTypeDynParamValue => idParam.value,
				_ => idParam.description,
			});
			return PTB_EError.kPTB_NoError;
		}

		/// <summary>The value holds for the run that offered the variable.</summary>
		public static PTB_EError PTB_PRCSetDynParamValueString(TDynParamID idParam, string value)
		{
			idParam.value = value;
			return PTB_EError.kPTB_NoError;
		}

		/// <summary>
		/// Variables first, then progress, then one sequence step per rule and per fixup; where a fixup ran or
		/// kPTB_EmbedCertificate is set, the save callback gives the path and the PDF is saved there.
		/// </summary>
		public static PTB_EError PTB_Preflight(string pdf, string kfp, PTB_PRCDynParamCB_Net dynParamCB, IntPtr dynParamData, PTB_SequenceCB_Net sequenceCB, IntPtr sequenceData,
											   PTB_FixupCB_Net fixupCB, IntPtr fixupData, PTB_HitCB_Net hitCB, IntPtr hitData, PTB_PreflightCB_Net progressCB, IntPtr progressData,
											   PTB_SaveCB_Net saveCB, IntPtr saveData, PTB_SequenceSaveCB_Net sequenceSaveCB, IntPtr sequenceSaveData, bool option,
											   uint flags, uint firstPage, uint lastPage, TResultID idResult, IntPtr reserved)
		{
			return Engine.Run(() =>
			{
				Engine.Exists(kfp, pdf);
				(XElement profile, List<TDynParamID> variables) = Profile(kfp);
				variables.ForEach(v => dynParamCB?.Invoke(v, dynParamData));
				string fill(XElement e, string attr) => Regex.Replace((string)e.Attribute(attr) ?? "", @"\{(\w+)\}", m => variables.FirstOrDefault(v => v.key == m.Groups[1].Value)?.value ?? m.Value);
				string name = (string)profile.Attribute("name") ?? Engine.Name(kfp);
				PdfDocument doc = Engine.Open(pdf);
				idResult.profile = name;
				idResult.file = pdf;
				idResult.pages = doc.PageCount;
				Progress(doc.PageCount, progressCB, progressData);
				foreach (XElement rule in profile.Elements("rule"))
				{
					string ruleName = fill(rule, "name");
					sequenceCB?.Invoke(name, ruleName, null, null, PTB_ESequenceState.kPTB_SequenceStateStart, sequenceData);
					string max = fill(rule, "maxpages");
					if (!Enum.TryParse("kPTB_PRCSeverity" + fill(rule, "severity"), out PTB_PRCERuleCheckSeverity severity) || !uint.TryParse(max == "" ? uint.MaxValue.ToString() : max, out uint maxPages))
					{
						throw Engine.Error(PTB_EError.kPTB_InvalidFile, kfp);
					}
					for (uint page = maxPages + 1; page > maxPages && page <= doc.PageCount; page++)
					{
						if (hitCB?.Invoke(idResult, ruleName, new THitID(), severity, page, hitData) == PTB_EHitCBResult.kPTB_HitCBResultReportHit)
						{
							idResult.hits.Add((ruleName, severity, page));
						}
					}
					// The hit states follow the severities' order: Info, Warning, Error.
					bool hits = doc.PageCount > maxPages;
					sequenceCB?.Invoke(name, ruleName, null, null, hits ? PTB_ESequenceState.kPTB_SequenceStateInfoOnlyHits + (int)severity : PTB_ESequenceState.kPTB_SequenceStateNoHits, sequenceData);
					sequenceCB?.Invoke(name, ruleName, null, null, PTB_ESequenceState.kPTB_SequenceStateEnd, sequenceData);
				}
				IEnumerable<XElement> fixups = (flags & (uint)PTB_EPreflightFlags.kPTB_AnalyzeOnly) == 0 ? profile.Elements("fixup") : Enumerable.Empty<XElement>();
				foreach (XElement fixup in fixups)
				{
					string fixupName = fill(fixup, "name");
					sequenceCB?.Invoke(name, null, fixupName, null, PTB_ESequenceState.kPTB_SequenceStateStart, sequenceData);
					fixupCB?.Invoke(fixupName, PTB_EFixupState.kPTB_FixupStateApplying, new TStringID(), fixupData);
					doc.Info.Title = fill(fixup, "title");
					fixupCB?.Invoke(fixupName, PTB_EFixupState.kPTB_FixupStateSuccess, new TStringID(), fixupData);
					sequenceCB?.Invoke(name, null, fixupName, null, PTB_ESequenceState.kPTB_SequenceStateFixupSuccess, sequenceData);
					sequenceCB?.Invoke(name, null, fixupName, null, PTB_ESequenceState.kPTB_SequenceStateEnd, sequenceData);
				}
				bool certificate = (flags & (uint)PTB_EPreflightFlags.kPTB_EmbedCertificate) != 0;
				string path = fixups.Any() || certificate ? saveCB?.Invoke(idResult, default, default, default, default, default, Engine.Str(Engine.Beside(pdf, "_fixed.pdf")), saveData) : null;
				if (path != null)
				{
					if (certificate)
					{
						CCertify.Store(doc, name, kfp, idResult);
					}
					Engine.Save(doc, path);
				}
			});
		}

		static void Progress(int pages, PTB_PreflightCB_Net cb, IntPtr userData) => Engine.Progress(pages, cb == null ? null : (m, c) => cb(m, c, default, new TStringID(), userData));

		/// <summary>The hits of the result as XML: profile, file and one element per hit with rule, severity and page.</summary>
		public static PTB_EError PTB_Report(TResultID idResult, string path, PTB_EReportType type, PTB_ETextLineEndings lineEndings, PTB_ETextEncoding encoding, uint parts,
											PTB_EResultDetails details, string textParts, PTB_PreflightCB_Net progressCB, IntPtr progressData, uint firstPage, uint lastPage, IntPtr reserved)
		{
			return Engine.Run(() =>
			{
				Progress(idResult.pages, progressCB, progressData);
				XElement report = new XElement("report", new XAttribute("profile", idResult.profile), new XAttribute("file", idResult.file),
					idResult.hits.Select(h => new XElement("hit", new XAttribute("rule", h.rule), new XAttribute("severity", h.severity.ToString().Replace("kPTB_PRCSeverity", "")), new XAttribute("page", h.page))));
				Engine.WriteText(path, report.ToString());
			});
		}

		public static PTB_EError PTB_PreflightRelease(TResultID idResult, IntPtr reserved)
		{
			idResult.hits.Clear();
			return PTB_EError.kPTB_NoError;
		}

		/// <summary>An Error hit when the XMP metadata's pdfaid part and conformance do not name the version asked for.</summary>
		public static PTB_EError PTB_CheckPDFA(string pdf, PTB_EPDFAVersion version, PTB_HitCB_Net hitCB, IntPtr hitData, PTB_PreflightCB_Net progressCB, IntPtr progressData,
											   string option, TResultID idResult, IntPtr reserved)
		{
			return Engine.Run(() =>
			{
				string v = Engine.Check(version).ToString();
				PdfDocument doc = Engine.Open(pdf);
				idResult.file = pdf;
				idResult.pages = doc.PageCount;
				Progress(doc.PageCount, progressCB, progressData);
				string xmp = Encoding.UTF8.GetString(Engine.Xmp(doc));
				// Only the XMP pdfaid part and conformance are compared here, so a file whose
				// identification matches passes even if its content breaks PDF/A rules, unlike a
				// real PDF/A check, which tests the file against the requirements of the standard.
				Match part = Regex.Match(xmp, @"pdfaid:part(?:=[""']|>)\s*(\d)");
				Match conformance = Regex.Match(xmp, @"pdfaid:conformance(?:=[""']|>)\s*([ABUabu])");
				if (part.Groups[1].Value != v[^2].ToString() || !conformance.Groups[1].Value.Equals(v[^1].ToString(), StringComparison.OrdinalIgnoreCase))
				{
					string rule = "Not identified as PDF/A-" + v[^2] + v[^1];
					if (hitCB?.Invoke(idResult, rule, new THitID(), PTB_PRCERuleCheckSeverity.kPTB_PRCSeverityError, 0, hitData) == PTB_EHitCBResult.kPTB_HitCBResultReportHit)
					{
						idResult.hits.Add((rule, PTB_PRCERuleCheckSeverity.kPTB_PRCSeverityError, 0));
					}
				}
			});
		}

		/// <summary>Sets the PDF/A identification (fixup Applying, Success), then saves where the save callback says. No other conversion.</summary>
		public static PTB_EError PTB_ConvertPDFA(string pdf, PTB_EPDFAVersion version, PTB_FixupCB_Net fixupCB, IntPtr fixupData, PTB_HitCB_Net hitCB, IntPtr hitData,
												 PTB_PreflightCB_Net progressCB, IntPtr progressData, PTB_SaveCB_Net saveCB, IntPtr saveData,
												 string option1, string option2, string option3, string option4, bool flag1, bool flag2,
												 string option5, string option6, string option7, string option8, string option9, bool flag3,
												 uint firstPage, uint lastPage, string option10, TResultID idResult, IntPtr reserved)
		{
			return Engine.Run(() =>
			{
				PdfDocument doc = Engine.Open(pdf);
				idResult.file = pdf;
				idResult.pages = doc.PageCount;
				Progress(doc.PageCount, progressCB, progressData);
				string fixup = "Set PDF/A identification";
				fixupCB?.Invoke(fixup, PTB_EFixupState.kPTB_FixupStateApplying, new TStringID(), fixupData);
				Engine.SetPdfA(doc, version);
				fixupCB?.Invoke(fixup, PTB_EFixupState.kPTB_FixupStateSuccess, new TStringID(), fixupData);
				string path = saveCB?.Invoke(idResult, default, default, default, default, version, Engine.Str(Engine.Beside(pdf, "_fixed.pdf")), saveData);
				if (path != null)
				{
					Engine.Save(doc, path);
				}
			});
		}
	}
}
