/*
 * Command-line front end to the PDFEngine library. Main prints the library version, normalises the
 * arguments, initialises the library with the first two entries and hands the rest to samples.
 * samples picks one operation from the option in the third entry or, if that entry is not an
 * option, runs a preflight profile. Each do* method echoes its inputs, turns text arguments into
 * numbers, enums or flags, wraps static handler methods in the library's *_Net delegate types and
 * returns the library's error code. The library calls those handlers back to report progress,
 * hits, fixups and created files, and to ask for save paths. Three static fields carry state
 * between the handlers: tab (output indent), destFile (the path the save and compare handlers
 * return) and lastval (the highest progress percentage printed).
 */
namespace ValdeVo.Sample
{
	using System;
	using System.IO;
	using System.Runtime.InteropServices;
	using System.Text;

	using ValdeVo.PDFEngine;
	using static ValdeVo.PDFEngine.CError;
	using static ValdeVo.PDFEngine.CPreflight;
	using static ValdeVo.PDFEngine.CColors;
	using static ValdeVo.PDFEngine.CDocuments;
	using static ValdeVo.PDFEngine.CArrange;
	using static ValdeVo.PDFEngine.CProgress;
	using static ValdeVo.PDFEngine.CCertify;
	using static ValdeVo.PDFEngine.CExport;
	using static ValdeVo.PDFEngine.CLayers;
	using static ValdeVo.PDFEngine.CLib;
	using static ValdeVo.PDFEngine.CPresentation;
	using static ValdeVo.PDFEngine.CStrings;

	/// <summary>
	/// Every member is static, so all handlers and operations share the three fields below; no
	/// instance is created.
	/// </summary>
	class pdfToolboxDotNetSample
	{
		/// <summary>
		/// Prints the version, builds parms from argv, initialises the library with parms[0] and
		/// parms[1], then runs samples. A failing PTB_LibInit throws through require_noErr and
		/// skips samples. Any exception, including an argument index past the end inside samples,
		/// lands in the catch and sets exit code 100.
		/// </summary>
		static void Main(string[] argv)
		{
			// Exit code for the process: stays 0 unless samples returns 100 or an exception is
			// caught.
			int err = 0;
			try
			{
				// Filled in place by PTB_LibAPIGetVersion; the three numbers and two flags printed
				// below are read from this object.
				TVersion version = new TVersion();
				CLib.PTB_LibAPIGetVersion(version);
				// Collects build traits. With both flags set it ends as " (x64 threadSafe)", with
				// only threadSafe as " (threadSafe)", and with neither it stays empty, so the
				// first version line ends right after the build number.
				string str1 = "";
				if (version.x64)
				{
					str1 += "x64";
				}
				if (version.threadSafe)
				{
					// The separating space is added only when x64 was already written, so a lone
					// threadSafe gets no leading blank.
					if (str1.Length > 0)
					{
						str1 += " ";
					}
					str1 += "threadSafe";
				}
				if (str1.Length > 0)
				{
					str1 = " (" + str1 + ")";
				}
				Console.WriteLine("qualenor pdfEngine SDK {0}.{1}.{2}{3}", version.pdfEngineVersion, version.apiVersion, version.buildNumber, str1);
				Console.WriteLine("x64: " + (version.x64 ? "yes" : "no"));
				Console.WriteLine("ThreadSafe: " + (version.threadSafe ? "yes" : "no"));

				// Receives a copy of argv, printing each original argument with its original
				// index, but may hold the first argument a second time as its second entry.
				System.Collections.ArrayList args = new System.Collections.ArrayList();
				for (int i = 0;i < argv.Length;i++)
				{
					// Runs once, before argv[1] is copied. Unless argv[1] equals argv[0] or is
					// exactly 24 or 44 characters long, argv[0] is added again. For {K,
					// --listlanguages}, the option is 15 characters and differs from K, so args
					// becomes {K, K, --listlanguages}. A second argument of 24 characters is kept
					// as is and becomes the second init value.
					if (i == 1)
					{
						string s = argv[i];
						// args[0] always exists here because the first pass of the loop already
						// added argv[0].
						if ((string)args[0] != s && s.Length != 24 && s.Length != 44)
						{
							args.Add(args[0]);
						}
					}
					args.Add(argv[i]);
					Console.WriteLine("args[{0}] = {1}", i, argv[i]);
				}
				// After normalisation parms[0] and parms[1] feed PTB_LibInit, and parms[2] onward
				// is what samples dispatches on.
				string[] parms = args.ToArray(typeof(string)) as string[];
				// With fewer than three entries there is no option or profile in parms[2]. Usage
				// is printed and Main returns before the library is initialised, so the process
				// ends with exit code 0.
				if (parms.Length < 3)
				{
					usage();
					return;
				}

				// Passes the key in parms[0], the second value in parms[1] (the same key again
				// when the loop duplicated it), null for the third argument and the language code
				// en.
				PTB_EError initErr = CLib.PTB_LibInit(parms[0], parms[1], null, "en");
				require_noErr(initErr);

				// samples returns 0 on success and 100 on a library error or an unknown option.
				err = samples(parms);
			}
			catch (Exception e)
			{
				// Catches both the formatted library errors thrown by require_noErr and .NET
				// exceptions raised while parsing or indexing arguments.
				Console.WriteLine("Exception catched: " + e.Message);
				err = 100;
			}
			// Reached after both the normal and the exception path, so the library is released
			// even when samples threw. Environment.Exit then ends the process with err as its
			// code.
			CLib.PTB_LibRelease();
			Environment.Exit(err);
		}

		/// <summary>
		/// Highest percentage printed so far, shared by both progressCB overloads. Nothing in this
		/// code resets it, so once a run has printed 100, later progress in the same process prints
		/// nothing. An example is the report that follows a preflight.
		/// </summary>
		static uint lastval = 0;

		/// <summary>
		/// Path returned by saveCB, sequenceSaveCB and compareCB. doKfpProfile, doCompare and
		/// doPDFA set it just before the library call that invokes those handlers. When it is null
		/// or empty, the save handlers fall back to the library's current path.
		/// </summary>
		public static string destFile = null;
		/// <summary>
		/// Prefix for handler output. sequenceCB sets it to a tab when a sequence step starts and
		/// clears it when the step ends, so fixups, hits and progress printed in between are
		/// indented.
		/// </summary>
		public static string tab = "";

		/// <summary>
		/// Dynamic-parameter handler given to PTB_Preflight by doKfpProfile. It reads only the
		/// parameter's key. When the key is exactly test, the value is set to the string 100; any
		/// other key is left untouched. The comparison is case-sensitive, so Test does not match.
		/// </summary>
		public static void modifyDynParamCB(TDynParamID idParam, System.IntPtr userData)
		{
			TStringID idval = new TStringID();
			CPreflight.PTB_PRCGetDynParamData(idParam, CPreflight.PTB_PRCEDataType.kPTB_PRCTypeDynParamKey, idval);
			// getString gives an empty string for an invalid id or a failed read, so such a
			// parameter never matches.
			if (getString(idval) == "test")
			{
				string value = "100";
				CPreflight.PTB_PRCSetDynParamValueString(idParam, value);
			}
		}

		/// <summary>
		/// Handler for PTB_PRCEngineProfileEnumDynParams in doListVariables. It fetches key, value
		/// and description as three separate string ids and prints them as a two-line block,
		/// description first. A missing item prints as empty text because getString maps failures
		/// to the empty string.
		/// </summary>
		public static void listDynParamCB(TDynParamID idParam, System.IntPtr userData)
		{
			TStringID idkey = new TStringID();
			TStringID idval = new TStringID();
			TStringID iddescr = new TStringID();
			CPreflight.PTB_PRCGetDynParamData(idParam, CPreflight.PTB_PRCEDataType.kPTB_PRCTypeDynParamKey, idkey);
			CPreflight.PTB_PRCGetDynParamData(idParam, CPreflight.PTB_PRCEDataType.kPTB_PRCTypeDynParamValue, idval);
			CPreflight.PTB_PRCGetDynParamData(idParam, CPreflight.PTB_PRCEDataType.kPTB_PRCTypeDynParamDescription, iddescr);

			Console.WriteLine("Variable: " + getString(iddescr));
			Console.WriteLine("   Key: " + getString(idkey) + " = " + getString(idval));
		}

		/// <summary>
		/// Handler for PTB_LanguageEnum in doListLanguages: prints the language string and returns
		/// true.
		/// </summary>
		public static bool listLangCB(TStringID idLang, System.IntPtr userData)
		{
			Console.WriteLine("Lang: " + getString(idLang));
			return true;
		}
		
		/// <summary>
		/// Fixup handler used by doKfpProfile and doPDFA. The applying state prints nothing. For
		/// success or failure it prints the fixup name, the status word and, when non-empty, the
		/// reason. Any other state prints the name with an empty status. Each line starts with tab,
		/// so output inside a sequence step is indented.
		/// </summary>
		public static void fixupCB (String fixupName, CPreflight.PTB_EFixupState state, TStringID idReason, System.IntPtr userData)
		{
			if (state != CPreflight.PTB_EFixupState.kPTB_FixupStateApplying)
			{
				Console.WriteLine(tab + "Fixup \"" + fixupName + "\"");
				string statetext = "";
				switch (state)
				{
					case CPreflight.PTB_EFixupState.kPTB_FixupStateSuccess: statetext += "Success"; break;
					case CPreflight.PTB_EFixupState.kPTB_FixupStateFailure: statetext += "Failure"; break;
				}
				Console.WriteLine(tab +"  Status: " + statetext);
				string reason = getString(idReason);
				if (! string.IsNullOrEmpty(reason))
				{
					Console.WriteLine(tab + "  Reason: " + reason);
				}
			}
		}

		
		/// <summary>
		/// Hit handler for the preflight, the PDF/A check and the PDF/A conversion. A warning from
		/// rule R prints "Hit with severity 'Warning': R". A severity outside the three listed ones
		/// leaves the quotes empty. Every hit answers kPTB_HitCBResultReportHit.
		/// </summary>
		public static CPreflight.PTB_EHitCBResult hitCB(TResultID idResult, String ruleName, THitID idHit, CPreflight.PTB_PRCERuleCheckSeverity ruleSev, uint pageNum, System.IntPtr userData)
		{
			String s = "Hit with severity '";
			switch (ruleSev)
			{
				case CPreflight.PTB_PRCERuleCheckSeverity.kPTB_PRCSeverityInfo: s += "Info";break;
				case CPreflight.PTB_PRCERuleCheckSeverity.kPTB_PRCSeverityWarning: s += "Warning";break;
				case CPreflight.PTB_PRCERuleCheckSeverity.kPTB_PRCSeverityError: s += "Error";break;
			}
			s += "': " + ruleName;
			Console.WriteLine(tab + s);
			return CPreflight.PTB_EHitCBResult.kPTB_HitCBResultReportHit;
		}

		/// <summary>
		/// Supplies the path for the saved PDF. It tries, in order: a string held by a GCHandle in
		/// userData, then destFile, then the library's current path if its id is valid; otherwise
		/// it returns null. Every caller in this file passes IntPtr.Zero as userData, so destFile
		/// or the current path decides. doKfpProfile with an empty dest argument therefore yields
		/// the current path.
		/// </summary>
		public static string saveCB(TResultID idResult, CPreflight.PTB_ESaveAsReason reason, CPreflight.PTB_ESaveAsReasonPDFX reasonPDFX,
									CPreflight.PTB_EPDFXVersion versionPDFX, CPreflight.PTB_ESaveAsReasonPDFA reasonPDFA,
									CPreflight.PTB_EPDFAVersion versionPDFA, TStringID idCurrentPath, System.IntPtr userData)
		{
			if (userData != System.IntPtr.Zero)
			{
				// The explicit conversion is GCHandle.FromIntPtr, so userData must come from
				// GCHandle.ToIntPtr on a live handle. Its target must be a string, or the (string)
				// cast throws.
				GCHandle hndl = (GCHandle)userData;
				Console.WriteLine("Saving PDF file: " + (string)hndl.Target);
				return (string)hndl.Target;
			}
			else if (! string.IsNullOrEmpty(destFile))
			{
				Console.WriteLine("Saving PDF file: " + destFile);
				return destFile;
			}
			else if (CStrings.PTB_IsValidStringID(idCurrentPath))
			{
				string s = getString (idCurrentPath);
				Console.WriteLine("Saving PDF file: " + s);
				return s;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Save handler for sequence steps in doKfpProfile. For the report-file and action-file
		/// reasons it only logs the library's path and returns null. Any other reason uses saveCB's
		/// order (GCHandle string, destFile, valid current path), except that the destFile branch
		/// prints nothing. When none of these applies it returns null.
		/// </summary>
		public static string sequenceSaveCB (CPreflight.PTB_ESequenceReason reason, TStringID idCurrentPath, System.IntPtr userData)
		{
			if (reason == CPreflight.PTB_ESequenceReason.kPTB_SequenceSaveReportFile)
			{
				string s = getString (idCurrentPath);
				Console.WriteLine ("Saving report file: " + s);
			}
			else if (reason == CPreflight.PTB_ESequenceReason.kPTB_SequenceSaveActionFile)
			{
				string s = getString (idCurrentPath);
				Console.WriteLine ("Created action file: " + s);
			}
			else
			{
				if (userData != System.IntPtr.Zero)
				{
					GCHandle hndl = (GCHandle)userData;
					Console.WriteLine("Saving PDF file: " + (string)hndl.Target);
					return (string)hndl.Target;
				}
				else if (!string.IsNullOrEmpty(destFile))
				{
					return destFile;
				}
				else if (CStrings.PTB_IsValidStringID(idCurrentPath))
				{
					string s = getString(idCurrentPath);
					Console.WriteLine("Saving PDF file: " + s);
					return s;
				}
			}
			return null;
		}

		/// <summary>
		/// Step handler for sequences in doKfpProfile. The start state sets tab and names what the
		/// step runs. Each result state prints one indented line. The end state clears tab. States
		/// not listed in the switch print nothing.
		/// </summary>
		public static void sequenceCB (string profile, string rule, string fixup, string action, CPreflight.PTB_ESequenceState state, System.IntPtr userData)
		{
			switch (state)
			{
				case CPreflight.PTB_ESequenceState.kPTB_SequenceStateStart:
					tab = "\t";
					string on;
					on = "";
					// Each check overwrites on, so the last non-empty name wins: a step that
					// reports both a rule and a fixup prints only "with Fixup". If all four names
					// are empty, the line ends after "begins ".
					if (!string.IsNullOrEmpty (profile))
					{
						on = "with Profile: \"" + profile + "\"";
					}
					if (! string.IsNullOrEmpty(rule))
					{
						on = "with Rule: \"" + rule + "\"";
					}
					if (! string.IsNullOrEmpty(fixup))
					{
						on = "with Fixup: \"" + fixup + "\"";
					}
					if (! string.IsNullOrEmpty(action))
					{
						on = "with Action: \"" + action + "\"";
					}
					Console.WriteLine ("Sequence step begins " + on);
					break;
				case CPreflight.PTB_ESequenceState.kPTB_SequenceStateNoHits:      
					Console.WriteLine(tab + "Sequence result: None"); 
					break;
				case CPreflight.PTB_ESequenceState.kPTB_SequenceStateInfoOnlyHits:       
					Console.WriteLine(tab + "Sequence result: Info"); 
					break;
				case CPreflight.PTB_ESequenceState.kPTB_SequenceStateWarningHits:       
					Console.WriteLine(tab + "Sequence result: Warning"); 
					break;
				case CPreflight.PTB_ESequenceState.kPTB_SequenceStateErrorHits:       
					Console.WriteLine(tab + "Sequence result: Error"); 
					break;
				case CPreflight.PTB_ESequenceState.kPTB_SequenceStateFixupSuccess:       
					Console.WriteLine(tab + "Sequence result: Success"); 
					break;
				case CPreflight.PTB_ESequenceState.kPTB_SequenceStateFixupFailure:       
					Console.WriteLine(tab + "Sequence result: Failure"); 
					break;
				case CPreflight.PTB_ESequenceState.kPTB_SequenceStateEnd:         
					tab = "";
					Console.WriteLine ("Sequence step ends"); 
					break;
				}
		}

		/// <summary>
		/// ICC extraction handler for doExtractICCProfile. It reads the current path into a buffer
		/// sized by PTB_StringLength, prints it and returns it unchanged. An invalid id returns
		/// null. Unlike getString, a failed length or read throws through require_noErr instead of
		/// yielding empty text.
		/// </summary>
		public static string iccSaveCB(TStringID currentPath, System.IntPtr userData)
		{
			if (CStrings.PTB_IsValidStringID(currentPath))
			{
				TSizeType size = new TSizeType();
				require_noErr(CStrings.PTB_StringLength(currentPath, size));
				StringBuilder newpath = new StringBuilder(System.Convert.ToInt32(size.size));
				require_noErr(CStrings.PTB_StringGetAndRelease(currentPath, newpath, size));
				Console.WriteLine("Extracting ICC Profile: " + newpath);
				return newpath.ToString();
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Prints one line per reported layer, prefixed OCG or OCCD by its type, with the layer
		/// name and the created file. Layer types other than these two print nothing.
		/// </summary>
		public static void splitLayersCB(TStringID idFile, TStringID idName, CLayers.PTB_ELayerType type, int page, System.IntPtr userData)
		{
			switch (type)
			{
				case CLayers.PTB_ELayerType.kPTB_LayerTypeOCG:
					Console.WriteLine("OCG  " + getString(idName) + ", file: " + getString(idFile));
					break;
				case CLayers.PTB_ELayerType.kPTB_LayerTypeOCCD:
					Console.WriteLine("OCCD " + getString(idName) + ", file: " + getString(idFile));
					break;
			}
		}

		/// <summary>
		/// Reports a file created by PTB_SplitPDF in doSplitPDF.
		/// </summary>
		public static void splitPDFCB(TStringID idFile, int page, System.IntPtr userData)
		{
			Console.WriteLine("Created: " + getString(idFile));
		}

		/// <summary>
		/// Reports a file created by PTB_SaveAsEPS in doSaveAsEPS.
		/// </summary>
		public static void saveasEPSCB(TStringID idFile, int page, System.IntPtr userData)
		{
			Console.WriteLine("Created: " + getString(idFile));
		}

		/// <summary>
		/// Reports a file created by PTB_SaveAsImage in doSaveAsImage.
		/// </summary>
		public static void saveAsImageCB(TStringID idFile, int page, System.IntPtr userData)
		{
			Console.WriteLine("Created: " + getString(idFile));
		}

		/// <summary>
		/// Reports a file created by PTB_Visualizer in doVisualizer; unlike the handlers above it
		/// receives no page number.
		/// </summary>
		public static void visualizerCB(TStringID idFile, System.IntPtr userData)
		{
			Console.WriteLine("Created: " + getString(idFile));
		}

		/// <summary>
		/// Receives the difference figure from PTB_Compare in doCompare. Exactly 0.0 prints No
		/// Differences and returns null. Any other value is printed with a percent sign, so 2.5
		/// prints "Differences: 2.5%". destFile, set by doCompare to the report argument, is then
		/// returned when non-empty; an empty one returns null.
		/// </summary>
		public static string compareCB(double differences, System.IntPtr userData)
		{
			if (differences == 0.0)
			{
				Console.WriteLine("No Differences");
			}
			else
			{
				Console.WriteLine("Differences: {0}%", differences);
				if (! string.IsNullOrEmpty(destFile))
				{
					Console.WriteLine("Saving differences report file " + destFile);
					return destFile;
				}
			}
			return null;
		}

		/// <summary>
		/// Prints the outcome of PTB_PCertValidate. It gives one sentence for each of the five
		/// listed status values and empty text for any other. It then prints profile name, creator,
		/// creator version, fingerprint, result text, result description and execution date, each
		/// through getString, so a missing item prints empty.
		/// </summary>
		public static void pcertCB(CCertify.PTB_EPCertStatus status, TStringID profile_name, TStringID profile_creator, TStringID profile_creator_version, TStringID profile_fingerprint, 
									CCertify.PTB_EPCertResults result, TStringID preflight_results_string, TStringID preflight_results_description, TStringID preflight_executed_date, System.IntPtr userData)
		{
			string s = "";
			switch (status)
			{
				case CCertify.PTB_EPCertStatus.kPTB_PCertStatusUnknown: s = "Signature validity is unknown, An error occurred while attempting to validate the signature."; break;
				case CCertify.PTB_EPCertStatus.kPTB_PCertStatusValidAltered:                 s = "Signature is valid. Document has been altered or corrupted since it was signed."; break;
				case CCertify.PTB_EPCertStatus.kPTB_PCertStatusValidUnaltered:               s = "Signature is valid. Document has not been changed since this signature was applied."; break;
				case CCertify.PTB_EPCertStatus.kPTB_PCertStatusInvalidAltered:               s = "Signature is invalid. Document has been altered or corrupted since it was signed."; break;
				case CCertify.PTB_EPCertStatus.kPTB_PCertStatusInvalidUnaltered:             s = "Signature is invalid. Document has not been changed since this signature was applied."; break;
			}
			Console.WriteLine("Status: " + s);
			Console.WriteLine("Profile: " + getString(profile_name));
			Console.WriteLine("Creator: " + getString(profile_creator));
			Console.WriteLine("Creator version: " + getString(profile_creator_version));
			Console.WriteLine("Fingerprint: " + getString(profile_fingerprint));
			Console.WriteLine("Result: " + getString(preflight_results_string));
			Console.WriteLine("Result (Description): " + getString(preflight_results_description));
			Console.WriteLine("Executed: " + getString(preflight_executed_date));
		}

		/// <summary>
		/// Reports each file written by PTB_ExtractEmbeddedFiles in doExtractEmbeddedFiles and
		/// returns true.
		/// </summary>
		public static bool embeddedFilesCB(TStringID idFile, System.IntPtr userData)
		{
			Console.WriteLine("Created: " + getString(idFile));
			return true;
		}

		/// <summary>
		/// Reports a file written by PTB_ExportZUGFeRD in doExportZUGFeRD.
		/// </summary>
		public static void exportZUGFeRDCB(TStringID idFile, System.IntPtr userData)
		{
			Console.WriteLine("Created: " + getString(idFile));
		}

		/// <summary>
		/// Reports a file written by PTB_ExtractCxF in doExtractCxF.
		/// </summary>
		public static void extractCxFCB(TStringID idFile, System.IntPtr userData)
		{
			Console.WriteLine("Created: " + getString(idFile));
		}

		/// <summary>
		/// Prints one key: value pair per call from PTB_QuickInfo in doQuickInfo.
		/// </summary>
		public static void quickInfoCB(TStringID idKey, TStringID idValue, System.IntPtr userData)
		{
			Console.WriteLine(getString(idKey) + ": " + getString(idValue));
		}

		/// <summary>
		/// Handler for PTB_SaveAsPDF in doSaveAsPDF: names the missing font and the font used in
		/// its place.
		/// </summary>
		public static void missingFontCB(TStringID idMissingFont, TStringID idSubstitutedFont, System.IntPtr userData)
		{
			Console.WriteLine("Missing font '" + getString(idMissingFont) + "' substituted with '" + getString(idSubstitutedFont) + "'");
		}

		/// <summary>
		/// Progress handler for the preflight, PDF/A and report calls. Integer division turns
		/// current/max into a whole percentage: 37 of 120 gives 3700/120 = 30. The value is printed
		/// only if it exceeds lastval, so repeats and drops stay silent. The handler returns true
		/// on every call.
		/// </summary>
		public static bool progressCB (uint max, uint current, CProgress.PTB_EPreflightPart part, TStringID idStr, System.IntPtr userData)
		{
			uint val = (current * 100) / max;
			if (lastval < val)
			{
				Console.WriteLine(tab +"{0}%", val);
				lastval = val;
			}
			return true;
		}

		/// <summary>
		/// Same percentage rule for the operations that take a PTB_CommonCB_Net. Both overloads
		/// share lastval, so a later operation prints only percentages above the highest one
		/// already shown.
		/// </summary>
		public static bool progressCB (uint max, uint current, System.IntPtr userData)
		{
			uint val = (current * 100) / max;
			if (lastval < val)
			{
				Console.WriteLine(tab + "{0}%", val);
				lastval = val;
			}
			return true;
		}

		/// <summary>
		/// Prints the command forms. Each numbered choice is printed with Convert.ToUInt32 on the
		/// library's own enum member, so the numbers follow the values that the do* methods later
		/// cast back from the arguments. A new choice should be printed the same way.
		/// </summary>
		static void usage()
		{
			Console.WriteLine("USAGE:");
			// In this form, after Main's duplication, kfp is args[2], pdf args[3], dest args[4],
			// report args[5] and flags args[6].
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> <kfp> <pdf> <dest file> [<report file> <flags>]");
			// The flags argument is read with Convert.ToUInt32 as one decimal number and passed to
			// PTB_Preflight unchanged.
			Console.WriteLine("     flags:");
			Console.WriteLine("        " + Convert.ToUInt32(CPreflight.PTB_EPreflightFlags.kPTB_DeactivateOptimization) + ": Deactivates optimization of the internal structure when saving the PDF");
			Console.WriteLine("        " + Convert.ToUInt32(CPreflight.PTB_EPreflightFlags.kPTB_AnalyzePixelsForPlateCount) + ": Analyzes image pixels for plate count");
			Console.WriteLine("        " + Convert.ToUInt32(CPreflight.PTB_EPreflightFlags.kPTB_AnalyzeOnly) + ": Analyze only; Fixups will not be applied");
			Console.WriteLine("        " + Convert.ToUInt32(CPreflight.PTB_EPreflightFlags.kPTB_EmbedCertificate) + ": Embed a Preflight Certificate after processing)");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --importacrobatprofiles <kfp>");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --listlanguages");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --listvariables <kfp>");
			// The four impose arguments reach doImpose in the order runlist, sheetconfig, pdf,
			// dest.
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --impose <runlist file> <sheetconfig file> <pdf> <dest file>");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --processconversion <cfg_source> <cfg_spot> <cfg_dest> <pdf> <dest file>");
			// bCutmarks and the other b-prefixed switches below mean true only when they parse to
			// 1, except bSinglePages, which must be the exact text 1.
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --booklet <pdf> <bCutmarks> <dest file>");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --nup <pdf> <vtimes> <htimes> <distance> <bCutmarks> <dest file>");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --fillpage <pdf> <pagewidth> <pageheight> <distance> <bCutmarks> <dest file>");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --readerspreads <pdf> <dest file>");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --splithalf <pdf> <dest file>");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --steprepeat <pdf> <vtimes> <htimes> <distance> <bCutmarks> <dest file>");
			// doSlice receives the profile first, then the PDF, then the upper and lower output
			// paths in this order.
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --slice <kfp> <pdf> <destUpper> <destLower>");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --presentation <pdf> <transition> <selfrunning> <bFullscreen> <bBlackpage> <bProgress> <dest file>");
			Console.WriteLine("     transition:");
			Console.WriteLine("        " + Convert.ToUInt32(CPresentation.PTB_ETransition.kPTB_TransitionBlind) + ": use blinds");
			Console.WriteLine("        " + Convert.ToUInt32(CPresentation.PTB_ETransition.kPTB_TransitionBox) + ": use box");
			Console.WriteLine("        " + Convert.ToUInt32(CPresentation.PTB_ETransition.kPTB_TransitionComb) + ": use comb");
			Console.WriteLine("        " + Convert.ToUInt32(CPresentation.PTB_ETransition.kPTB_TransitionCover) + ": use cover");
			Console.WriteLine("        " + Convert.ToUInt32(CPresentation.PTB_ETransition.kPTB_TransitionDissolve) + ": use dissolve");
			Console.WriteLine("        " + Convert.ToUInt32(CPresentation.PTB_ETransition.kPTB_TransitionFade) + ": use fade");
			Console.WriteLine("        " + Convert.ToUInt32(CPresentation.PTB_ETransition.kPTB_TransitionGlitter) + ": use glitter");
			Console.WriteLine("        " + Convert.ToUInt32(CPresentation.PTB_ETransition.kPTB_TransitionPush) + ": use push");
			Console.WriteLine("        " + Convert.ToUInt32(CPresentation.PTB_ETransition.kPTB_TransitionRandom) + ": use random");
			Console.WriteLine("        " + Convert.ToUInt32(CPresentation.PTB_ETransition.kPTB_TransitionReplace) + ": use replace");		
			Console.WriteLine("        " + Convert.ToUInt32(CPresentation.PTB_ETransition.kPTB_TransitionSplit) + ": use split");
			Console.WriteLine("        " + Convert.ToUInt32(CPresentation.PTB_ETransition.kPTB_TransitionUncover) + ": use uncover");
			Console.WriteLine("        " + Convert.ToUInt32(CPresentation.PTB_ETransition.kPTB_TransitionWipe) + ": use wipe");
			Console.WriteLine("        " + Convert.ToUInt32(CPresentation.PTB_ETransition.kPTB_TransitionZoomIn)  + ": use zoom in");
			Console.WriteLine("        " + Convert.ToUInt32(CPresentation.PTB_ETransition.kPTB_TransitionZoomOut) + ": use zoom out");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --handout <pdf> <slotconfig> <bNotes> <bSlidefirstpage> <pageformat> <dest file>");
			Console.WriteLine("     slotconfig:");
			Console.WriteLine("        " + Convert.ToUInt32(CPresentation.PTB_ESlotConfig.kPTB_SlotConfig_2x1) + ": 2");
			Console.WriteLine("        " + Convert.ToUInt32(CPresentation.PTB_ESlotConfig.kPTB_SlotConfig_3x1) + ": 3");
			Console.WriteLine("        " + Convert.ToUInt32(CPresentation.PTB_ESlotConfig.kPTB_SlotConfig_2x2) + ": 2x2");
			Console.WriteLine("        " + Convert.ToUInt32(CPresentation.PTB_ESlotConfig.kPTB_SlotConfig_3x2) + ": 2x3 (3x2 with notes)");
			Console.WriteLine("     pageformat:");
			Console.WriteLine("        " + Convert.ToUInt32(CPresentation.PTB_EPageFormat.kPTB_PageFormat_DINA4) + "DINA4");
			Console.WriteLine("        " + Convert.ToUInt32(CPresentation.PTB_EPageFormat.kPTB_PageFormat_Letter) + "Letter");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --passepartout <pdf> <background> <borderwidth> <dest file>");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --lighttable <pdf> <pagewidth> <pageheight> <columns> <background> <dest file>");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --overlay <pdf> <overlay-pdf> <placement> <h-offset> <v-offset> <dest file>");
			Console.WriteLine("     placement:");
			Console.WriteLine("        " + Convert.ToUInt32(CDocuments.PTB_EPlacement.kPTB_Placement_TopLeft) + ": top left");
			Console.WriteLine("        " + Convert.ToUInt32(CDocuments.PTB_EPlacement.kPTB_Placement_TopCenter) + ": top center");
			Console.WriteLine("        " + Convert.ToUInt32(CDocuments.PTB_EPlacement.kPTB_Placement_TopRight) + ": top right");
			Console.WriteLine("        " + Convert.ToUInt32(CDocuments.PTB_EPlacement.kPTB_Placement_CenterLeft) + ": center left");
			Console.WriteLine("        " + Convert.ToUInt32(CDocuments.PTB_EPlacement.kPTB_Placement_Center) + ": center");
			Console.WriteLine("        " + Convert.ToUInt32(CDocuments.PTB_EPlacement.kPTB_Placement_CenterRight) + ": center right");
			Console.WriteLine("        " + Convert.ToUInt32(CDocuments.PTB_EPlacement.kPTB_Placement_BottomLeft) + ": bottom left");
			Console.WriteLine("        " + Convert.ToUInt32(CDocuments.PTB_EPlacement.kPTB_Placement_BottomCenter) + ": bottom center");
			Console.WriteLine("        " + Convert.ToUInt32(CDocuments.PTB_EPlacement.kPTB_Placement_BottomRight) + ": bottom right");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --extractxmpmetadata <pdf> <cfg> <xml>");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --extracticcprofile <pdf>");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --enumeratelayers <pdf> <bSpots> <bFonts> <bICCs> <dest file>");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --importaslayer <pdf> <import file> <layername> <dest file>");
			Console.WriteLine("New in qualenor pdfToolbox SDK 4.3");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --splitlayers <pdf> <bSinglePages> <dest folder>");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --splitpdf <pdf> <scheme> <dest folder>");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --mergepdf <pdf1> <pdf2> <dest file>");
			Console.WriteLine("New in qualenor pdfToolbox SDK 4.5");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --visualizer <pdf> <format> <dest folder>");
			Console.WriteLine("     format:");
			Console.WriteLine("        " + Convert.ToUInt32(CDocuments.PTB_EVisualizerFormat.kPTB_VisualizerPDF) + ": PDF");
			Console.WriteLine("        " + Convert.ToUInt32(CDocuments.PTB_EVisualizerFormat.kPTB_VisualizerImages) + ": Images");
			Console.WriteLine("New in qualenor pdfEngine SDK 5.0");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --saveaseps <pdf>  <level> <dest folder>");
			Console.WriteLine("     Postscript level:");
			Console.WriteLine("        " + Convert.ToUInt32(CExport.PTB_EPostScriptLevel.kPTB_PostScriptLevel2) + ": PostScript level 2");
			Console.WriteLine("        " + Convert.ToUInt32(CExport.PTB_EPostScriptLevel.kPTB_PostScriptLevel3) + ": PostScript level 3");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --saveasps <pdf>  <level> <dest folder>");
			Console.WriteLine("     Postscript level:");
			Console.WriteLine("        " + Convert.ToUInt32(CExport.PTB_EPostScriptLevel.kPTB_PostScriptLevel2) + ": PostScript level 2");
			Console.WriteLine("        " + Convert.ToUInt32(CExport.PTB_EPostScriptLevel.kPTB_PostScriptLevel3) + ": PostScript level 3");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --saveaspdf <file> <dest file>");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --extracttext <file> <dest txt file>");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --extractcontent <file> <dest xml file>");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --redistill <file> <dest file>");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --compare <pdf1> <pdf2> <sensitivity> <report file>");
			Console.WriteLine("     sensitivity:");
			Console.WriteLine("        " + Convert.ToUInt32(CDocuments.PTB_ESensitivity.kPTB_SensitivityMaximum) + ": Maximum");
			Console.WriteLine("        " + Convert.ToUInt32(CDocuments.PTB_ESensitivity.kPTB_SensitivityMedium) + ": Medium");
			Console.WriteLine("        " + Convert.ToUInt32(CDocuments.PTB_ESensitivity.kPTB_SensitivityMinimum) + ": Minimum");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --validatepreflightcertificate <pdf>");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --removepreflightcertificate <pdf> <dest file>");
			Console.WriteLine("New in qualenor pdfEngine SDK 5.4");
			// The dest file is optional: samples reads args[5] only when present, and without it
			// doPDFA checks instead of converting.
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --pdfa <pdf> <version> [ <dest file> ]");
			Console.WriteLine("     version:");
			Console.WriteLine("        " + Convert.ToUInt32(CPreflight.PTB_EPDFAVersion.kPTB_PDFAVersion_1a) + ": PDF/A-1a:2005");
			Console.WriteLine("        " + Convert.ToUInt32(CPreflight.PTB_EPDFAVersion.kPTB_PDFAVersion_1b) + ": PDF/A-1b:2005");
			Console.WriteLine("        " + Convert.ToUInt32(CPreflight.PTB_EPDFAVersion.kPTB_PDFAVersion_2a) + ": PDF/A-2a");
			Console.WriteLine("        " + Convert.ToUInt32(CPreflight.PTB_EPDFAVersion.kPTB_PDFAVersion_2b) + ": PDF/A-2b");
			Console.WriteLine("        " + Convert.ToUInt32(CPreflight.PTB_EPDFAVersion.kPTB_PDFAVersion_2u) + ": PDF/A-2u");
			Console.WriteLine("        " + Convert.ToUInt32(CPreflight.PTB_EPDFAVersion.kPTB_PDFAVersion_3a) + ": PDF/A-3a");
			Console.WriteLine("        " + Convert.ToUInt32(CPreflight.PTB_EPDFAVersion.kPTB_PDFAVersion_3b) + ": PDF/A-3b");
			Console.WriteLine("        " + Convert.ToUInt32(CPreflight.PTB_EPDFAVersion.kPTB_PDFAVersion_3u) + ": PDF/A-3u");
			// intofile may be an empty argument, which doCreateCollection passes as null.
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --createcollection <file1> <file2> <intofile> <version> <flags> <dest file>");
			Console.WriteLine("     intofile:");
			Console.WriteLine("        If empty an index file will be created");
			Console.WriteLine("     version:");
			Console.WriteLine("        " + Convert.ToUInt32(CPreflight.PTB_EPDFAVersion.kPTB_PDFAVersion_1a) + ": PDF/A-1a:2005");
			Console.WriteLine("        " + Convert.ToUInt32(CPreflight.PTB_EPDFAVersion.kPTB_PDFAVersion_1b) + ": PDF/A-1b:2005");
			Console.WriteLine("        " + Convert.ToUInt32(CPreflight.PTB_EPDFAVersion.kPTB_PDFAVersion_2a) + ": PDF/A-2a");
			Console.WriteLine("        " + Convert.ToUInt32(CPreflight.PTB_EPDFAVersion.kPTB_PDFAVersion_2b) + ": PDF/A-2b");
			Console.WriteLine("        " + Convert.ToUInt32(CPreflight.PTB_EPDFAVersion.kPTB_PDFAVersion_2u) + ": PDF/A-2u");
			Console.WriteLine("        " + Convert.ToUInt32(CPreflight.PTB_EPDFAVersion.kPTB_PDFAVersion_3a) + ": PDF/A-3a");
			Console.WriteLine("        " + Convert.ToUInt32(CPreflight.PTB_EPDFAVersion.kPTB_PDFAVersion_3b) + ": PDF/A-3b");
			Console.WriteLine("        " + Convert.ToUInt32(CPreflight.PTB_EPDFAVersion.kPTB_PDFAVersion_3u) + ": PDF/A-3u");
			Console.WriteLine("     flags:");
			// The collection flags are bits, printed as numbers like the other lists. The numbers
			// shown can be added together and passed as the flags argument of --createcollection.
			Console.WriteLine("        " + Convert.ToUInt32(CDocuments.PTB_ECollectionFlags.kPTB_DeactivatePDFA_Conversion) + ": Deactivates PDF/A conversion, just creates a collection (will ignore 'version' parameter)");
			Console.WriteLine("        " + Convert.ToUInt32(CDocuments.PTB_ECollectionFlags.kPTB_DeactivateNonPDF_Conversion) + ": Deactivates non-PDF (Office, Image PostScript) to PDF conversion - only allowed in PDF/A-3");
			Console.WriteLine("        " + Convert.ToUInt32(CDocuments.PTB_ECollectionFlags.kPTB_EmbedNonPDF_Source) + ": Embed non PDF as source document - only allowed in PDF/A-3");
			Console.WriteLine("New in qualenor pdfEngine SDK 6.2");
			Console.WriteLine("pdfToolboxDotNetSample <keycode> --saveashtml <pdf> <dest folder>");
			Console.WriteLine("pdfToolboxDotNetSample <keycode> --saveasepub <pdf> <dest");
			Console.WriteLine("New in qualenor pdfEngine SDK 6.3");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --extractembeddedfiles <pdf> <dest folder>");
			// The five choices after pdf are parsed as numbers; resolution is a plain UInt32 and
			// the other four are cast to the enums listed below.
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --saveasimg <pdf> <imgformat> <resolution> <jpegformat> <compression> <colorspace> <dest folder>");
			Console.WriteLine("     imgformat:");
			Console.WriteLine("        " + Convert.ToUInt32(CExport.PTB_EImageFormat.kPTB_ImageJPEG) + ": JPEG");
			Console.WriteLine("        " + Convert.ToUInt32(CExport.PTB_EImageFormat.kPTB_ImagePNG) + ": PNG");
			Console.WriteLine("        " + Convert.ToUInt32(CExport.PTB_EImageFormat.kPTB_ImageTIFF) + ": TIFF");
			Console.WriteLine("        " + Convert.ToUInt32(CExport.PTB_EImageFormat.kPTB_ImagePDF) + ": PDF");
			Console.WriteLine("     resolution:");
			Console.WriteLine("        Resolution in ppi (e.g. 72)");
			Console.WriteLine("     jpegformat:");
			Console.WriteLine("        " + Convert.ToUInt32(CExport.PTB_EJPEGFormat.kPTB_JPEGBaselineStandard) + ": Baseline_Standard");
			Console.WriteLine("        " + Convert.ToUInt32(CExport.PTB_EJPEGFormat.kPTB_JPEGProgressive3Scan) + ": Progressive_3_Scan");
			Console.WriteLine("     compression:");
			Console.WriteLine("        " + Convert.ToUInt32(CExport.PTB_ECompression.kPTB_CompressionLowCompressionHighQuality) + ": JPEG, PDF: low compression (Quality: high)");
			Console.WriteLine("        " + Convert.ToUInt32(CExport.PTB_ECompression.kPTB_CompressionMediumCompressionMediumQuality) + ": JJPEG, PDF: medium compression (Quality: medium)");
			Console.WriteLine("        " + Convert.ToUInt32(CExport.PTB_ECompression.kPTB_CompressionHighCompressionLowQuality) + ": JPEG, PDF: high compression (Quality: low)");
			Console.WriteLine("        " + Convert.ToUInt32(CExport.PTB_ECompression.kPTB_CompressionMinimumCompressionMaximumQuality) + ": JPEG, PDF: minimum compression (Quality: maximum)");
			Console.WriteLine("        " + Convert.ToUInt32(CExport.PTB_ECompression.kPTB_CompressionMaximumCompressionMinimumQuality) + ": JPEG, PDF: maximum compression (Quality: minimum)");
			Console.WriteLine("        " + Convert.ToUInt32(CExport.PTB_ECompression.kPTB_CompressionPDF_Flate) + ": PDF: flate (lossless)");
			Console.WriteLine("        " + Convert.ToUInt32(CExport.PTB_ECompression.kPTB_CompressionTIFF_None) + ": TIFF: None (lossless)");
			Console.WriteLine("        " + Convert.ToUInt32(CExport.PTB_ECompression.kPTB_CompressionTIFF_LZW) + ": TIFF: LZW (lossless)");
			Console.WriteLine("        " + Convert.ToUInt32(CExport.PTB_ECompression.kPTB_CompressionTIFF_Flate) + ": TIFF: flate (lossless)");
			Console.WriteLine("     colorspace:");
			Console.WriteLine("        " + Convert.ToUInt32(CExport.PTB_EColorSpace.kPTB_ColorSpaceCMYK) + ": CMYK - NOTE: Currently not supported for PNG");
			Console.WriteLine("        " + Convert.ToUInt32(CExport.PTB_EColorSpace.kPTB_ColorSpaceRGB) + ": RGB");
			Console.WriteLine("        " + Convert.ToUInt32(CExport.PTB_EColorSpace.kPTB_ColorSpaceGray) + ": Gray");
			Console.WriteLine("        " + Convert.ToUInt32(CExport.PTB_EColorSpace.kPTB_ColorSpaceCMYKPlusSpot) + ": CMYK + Spot (Multichannel, TIFF only)");
			Console.WriteLine("        " + Convert.ToUInt32(CExport.PTB_EColorSpace.kPTB_ColorSpaceRGBA) + ": RGB with alpha channel (PNG only)");
			Console.WriteLine("New in qualenor pdfEngine SDK 7.0");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --createzugferd <pdf> <xml> <dest>");
			// parts is converted with Convert.ToUInt32 and passed to PTB_ExportZUGFeRD unchanged.
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --exportzugferd <pdf> <parts> <dest folder>");
			Console.WriteLine("     parts:");
			Console.WriteLine("        " + Convert.ToUInt32(CDocuments.PTB_EExportZUGFeRDParts.kPTB_ExportZUGFeRD_Images) + ": Images from the PDF pages");
			Console.WriteLine("        " + Convert.ToUInt32(CDocuments.PTB_EExportZUGFeRDParts.kPTB_ExportZUGFeRD_XML) + ": XML invoice");
			Console.WriteLine("        " + Convert.ToUInt32(CDocuments.PTB_EExportZUGFeRDParts.kPTB_ExportZUGFeRD_HTML) + ": HTML view of the XML");
			Console.WriteLine("        " + Convert.ToUInt32(CDocuments.PTB_EExportZUGFeRDParts.kPTB_ExportZUGFeRD_HTMLSynopsis) + ": HTML synopsis of PDF images and XML");
			Console.WriteLine("        " + Convert.ToUInt32(CDocuments.PTB_EExportZUGFeRDParts.kPTB_ExportZUGFeRD_ValidationReport) + ": ZUGFeRD validation report");
			Console.WriteLine("        " + Convert.ToUInt32(CDocuments.PTB_EExportZUGFeRDParts.kPTB_ExportZUGFeRD_All) + ": All");
			Console.WriteLine("New in qualenor pdfEngine SDK 7.4");
			Console.WriteLine("  pdfToolboxDotNetSample <keycode> --quickinfo <pdf>");
			Console.WriteLine("New in qualenor pdfEngine SDK 9.0");
			Console.WriteLine("  pdfToolboxSample <keycode> --embedcxf <pdf> <cxf> <dest>");
			Console.WriteLine("  pdfToolboxSample <keycode> --extractcxf <pdf> <dest folder>");
			Console.WriteLine("  pdfToolboxSample <keycode> --tilingbynumber <pdf> <dest>");
		}

		/// <summary>
		/// For any code other than kPTB_NoError it throws an Exception. The message is the enum
		/// name, ": 0x" and the hexadecimal underlying value; Enum.ToString("X") zero-pads it to
		/// the width of the underlying type. The library message follows in parentheses when
		/// getErrorString returns one. Main's catch turns the exception into exit code 100.
		/// </summary>
		static void require_noErr (PTB_EError err)
		{
			if (err != PTB_EError.kPTB_NoError)
			{
				String s = err + ": 0x" + err.ToString("X");
				String es = getErrorString(err);
				if (!string.IsNullOrEmpty(es))
				{
					s = s + " (" + es + ")";
				}
				throw new Exception (s);
			}
		}

		/// <summary>
		/// Builds the same text as require_noErr but prints it and returns, so the caller keeps
		/// control. This matters after preflight calls, whose result id must still be released.
		/// </summary>
		static void require_noErr_log (PTB_EError err)
		{
			if (err != PTB_EError.kPTB_NoError)
			{
				String s = err + ": 0x" + err.ToString("X");
				String es = getErrorString(err);
				if (!string.IsNullOrEmpty(es))
				{
					s = s + " (" + es + ")";
				}
				Console.WriteLine(s);
			}
		}

		/// <summary>
		/// Turns a library string id into a .NET string. It asks for the length, sizes a
		/// StringBuilder from it and reads the text with PTB_StringGetAndRelease. An invalid id, or
		/// a failing length or read, yields string.Empty and never null, so callers can concatenate
		/// and test with IsNullOrEmpty directly.
		/// </summary>
		static String getString (TStringID idString)
		{
			if (CStrings.PTB_IsValidStringID(idString))
			{
				TSizeType siz = new TSizeType();
				PTB_EError err = CStrings.PTB_StringLength(idString, siz);
				if (err != PTB_EError.kPTB_NoError)
				{
					return string.Empty;
				}
				// The capacity comes from the reported length, and the same size object is handed
				// to the read call.
				StringBuilder newpath = new StringBuilder(System.Convert.ToInt32(siz.size));
				err = CStrings.PTB_StringGetAndRelease(idString, newpath, siz);
				if (err != PTB_EError.kPTB_NoError)
				{
					return string.Empty;
				}
				return newpath.ToString();
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Asks the library for the message and extended text of err. Message M with extension E
		/// gives "M -&gt; E". An empty extension gives just M, and neither gives an empty string,
		/// which require_noErr then leaves out. Both ids pass through getString, so failures become
		/// empty text.
		/// </summary>
		static String getErrorString (PTB_EError err)
		{
			TStringID id = new TStringID();
			TStringID ext = new TStringID();
			CError.PTB_GetErrorMessage(err, id, ext);

			String s = getString (id);
			String t = getString (ext);

			if (!string.IsNullOrEmpty(t))
			{
				return s + " -> " + t;
			}
			return s;
		}

		/// <summary>
		/// Dispatches on args[2]. A known option calls its do* method with the following entries by
		/// position. An unknown dash-prefixed option prints usage and returns 100. Anything else is
		/// treated as a profile path for doKfpProfile. Entries are indexed without length checks,
		/// so an option with too few values throws IndexOutOfRangeException and Main exits with
		/// 100.
		/// </summary>
		static int samples (string[] args)
		{
			PTB_EError err = PTB_EError.kPTB_NoError;
			if (args[2] == "--listlanguages")
			{
				err = doListLanguages();
			}
			else if (args[2] == "--listvariables")
			{
				err = doListVariables(args[3]);
			}
			else if (args[2] == "--impose")
			{
				err = doImpose(args[3], args[4], args[5], args[6]);
			}
			else if (args[2] == "--processconversion")
			{
				err = doProcessConversion(args[3], args[4], args[5], args[6], args[7]);
			}
			else if (args[2] == "--booklet")
			{
				err = doBooklet (args[3], args[4], args[5]);
			}
			else if (args[2] == "--nup")
			{
				err = doNup(args[3], args[4], args[5], args[6], args[7], args[8]);
			}
			else if (args[2] == "--fillpage")
			{
				err = doFillPage(args[3], args[4], args[5], args[6], args[7], args[8]);
			}
			else if (args[2] == "--readerspreads")
			{
				err = doReaderSpreads(args[3], args[4]);
			}
			else if (args[2] == "--splithalf")
			{
				err = doSplitHalf(args[3], args[4]);
			}
			else if (args[2] == "--steprepeat")
			{
				err = doStepRepeat(args[3], args[4], args[5], args[6], args[7], args[8]);
			}
			else if (args[2] == "--slice")
			{
				err = doSlice(args[3], args[4], args[5], args[6]);
			}
			else if (args[2] == "--presentation")
			{
				err = doPresentation(args[3], args[4], args[5], args[6], args[7], args[8], args[9]);
			}
			else if (args[2] == "--handout")
			{
				err = doHandout(args[3], args[4], args[5], args[6], args[7], args[8]);
			}
			else if (args[2] == "--passepartout")
			{
				err = doPassePartout(args[3], args[4], args[5], args[6]);
			}
			else if (args[2] == "--lighttable")
			{
				err = doLightTable(args[3], args[4], args[5], args[6], args[7], args[8]);
			}
			else if (args[2] == "--enumeratelayers")
			{
				err = doEnumerateLayers(args[3], args[4], args[5], args[6], args[7]);
			}
			else if (args[2] == "--importaslayer")
			{
				err = doImportAsLayer(args[3], args[4], args[5], args[6]);
			}
			else if (args[2] == "--overlay")
			{
				err = doOverlay(args[3], args[4], args[5], args[6], args[7], args[8]);
			}
			else if (args[2] == "--extractxmpmetadata")
			{
				err = doExtractXMPMetadata(args[3], args[4], args[5]);
			}
			else if (args[2] == "--extracticcprofile")
			{
				err = doExtractICCProfile(args[3]);
			}
			else if (args[2] == "--splitlayers")
			{
				err = doSplitLayers(args[3], args[4], args[5]);
			}
			else if (args[2] == "--saveasimg")
			{
				err = doSaveAsImage(args[3], args[4], args[5], args[6], args[7], args[8], args[9]);
			}
			else if (args[2] == "--splitpdf")
			{
				err = doSplitPDF(args[3], args[4], args[5]);
			}
			else if (args[2] == "--mergepdf")
			{
				err = doMergePDF(args[3], args[4], args[5]);
			}
			else if (args[2] == "--visualizer")
			{
				err = doVisualizer(args[3], args[4], args[5]);
			}
			else if (args[2] == "--saveaseps")
			{
				err = doSaveAsEPS(args[3], args[4], args[5]);
			}
			else if (args[2] == "--saveasps")
			{
				err = doSaveAsPS(args[3], args[4], args[5]);
			}
			else if (args[2] == "--saveaspdf")
			{
				err = doSaveAsPDF(args[3], args[4]);
			}
			else if (args[2] == "--extracttext")
			{
				err = doExtractText(args[3], args[4]);
			}
			else if (args[2] == "--extractcontent")
			{
				err = doExtractContent(args[3], args[4]);
			}
			else if (args[2] == "--redistill")
			{
				err = doRedistill(args[3], args[4]);
			}
			else if (args[2] == "--compare")
			{
				err = doCompare(args[3], args[4], args[5], args[6]);
			}
			else if (args[2] == "--validatepreflightcertificate")
			{
				err = doValidatePreflightCertificate(args[3]);
			}
			else if (args[2] == "--removepreflightcertificate")
			{
				err = doRemovePreflightCertificate(args[3], args[4]);
			}
			else if (args[2] == "--createcollection")
			{
				err = doCreateCollection(args[3], args[4], args[5], args[6], args[7], args[8]);
			}
			else if (args[2] == "--saveashtml")
			{
				err = doSaveAsHTML(args[3], args[4]);
			}
			else if (args[2] == "--saveasepub")
			{
				err = doSaveAsEPUB(args[3], args[4]);
			}
			else if (args[2] == "--extractembeddedfiles")
			{
				err = doExtractEmbeddedFiles(args[3], args[4]);
			}
			else if (args[2] == "--createzugferd")
			{
				err = doCreateZUGFeRD(args[3], args[4], args[5]);
			}
			else if (args[2] == "--exportzugferd")
			{
				err = doExportZUGFeRD(args[3], args[4], args[5]);
			}
			else if (args[2] == "--extractcxf")
			{
				err = doExtractCxF(args[3], args[4]);
			}
			else if (args[2] == "--embedcxf")
			{
				err = doEmbedCxF(args[3], args[4], args[5]);
			}
			else if (args[2] == "--tilingbynumber")
			{
				err = doTilingByNumber(args[3], args[4]);
			}
			else if (args[2] == "--quickinfo")
			{
				err = doQuickInfo(args[3]);
			}
			else if (args[2] == "--pdfa")
			{
				// dest stays empty unless a sixth entry exists; the empty string makes doPDFA
				// check without converting.
				string dest = "";
				if (args.Length > 5)
				{
					dest = args[5];
				}
				err = doPDFA(args[3], args[4], dest);
			}
			else if (args[2].StartsWith("-"))
			{
				usage();
				return 100;
			}
			else
			{
				// Profile mode. The local named resultPDF holds args[5] and becomes doKfpProfile's
				// report argument, while args[4] is the output PDF. flags defaults to 0, and
				// Convert.ToUInt32 throws on non-numeric text.
				String resultPDF = "";
				if (args.Length > 5)
				{
					resultPDF = args[5];
				}
				UInt32 flags = 0;
				if (args.Length > 6)
				{
					flags = Convert.ToUInt32 (args[6]);
				}
 				err = doKfpProfile(args[2], args[3], args[4], resultPDF, flags);
			}
			// Any nonzero library code is printed here. doKfpProfile and doPDFA already printed
			// the same text inside, so for them it appears a second time.
			if (err != PTB_EError.kPTB_NoError)
			{
				require_noErr_log(err);
				return 100;
			}
			Console.WriteLine("DONE");
			return 0;
		}

		/// <summary>
		/// Lists the languages through listLangCB. It returns kPTB_NoError whatever the enumeration
		/// call returns, so this option always ends with DONE.
		/// </summary>
		private static PTB_EError doListLanguages()
		{
			Console.WriteLine("List Lanuages...");
			PTB_LanguageCB_Net cb = new PTB_LanguageCB_Net(listLangCB);
			CLib.PTB_LanguageEnum(cb, System.IntPtr.Zero);
			return PTB_EError.kPTB_NoError;
		}

		/// <summary>
		/// Prints each reported dynamic parameter of the profile via listDynParamCB. Like
		/// doListLanguages, it returns kPTB_NoError regardless of the enumeration's result.
		/// </summary>
		private static PTB_EError doListVariables(String kfp)
		{
			Console.WriteLine("List Variables...");
			Console.WriteLine("KFP      : " + kfp);
			PTB_PRCDynParamCB_Net cb = new PTB_PRCDynParamCB_Net(listDynParamCB);
			CPreflight.PTB_PRCEngineProfileEnumDynParams(kfp, cb, System.IntPtr.Zero);
			Console.WriteLine("");
			return PTB_EError.kPTB_NoError;
		}

		/// <summary>
		/// Runs profile kfp on pdf with all seven handlers. If the preflight succeeded and report
		/// is non-empty, it then writes an XML report: format version 2, UTF-8, native line
		/// endings, object status parts, low detail. The result id is released on every path. The
		/// returned code is the report's when a report was attempted, otherwise the preflight's.
		/// </summary>
		private static PTB_EError doKfpProfile (String kfp, string pdf, string resultPDF, string report, uint flags)
		{
			PTB_EError err = PTB_EError.kPTB_NoError;
			PTB_PRCDynParamCB_Net modcb = new PTB_PRCDynParamCB_Net(modifyDynParamCB);
			PTB_SequenceCB_Net seqcb = new PTB_SequenceCB_Net(sequenceCB);
			PTB_FixupCB_Net fixupcb = new PTB_FixupCB_Net(fixupCB);
			PTB_HitCB_Net hitcb = new PTB_HitCB_Net (hitCB);
			PTB_PreflightCB_Net progresscb = new PTB_PreflightCB_Net(progressCB);
			PTB_SaveCB_Net savecb = new PTB_SaveCB_Net(saveCB);
			PTB_SequenceSaveCB_Net seqsavecb = new PTB_SequenceSaveCB_Net(sequenceSaveCB);

			TResultID idResult = new TResultID();
			Console.WriteLine("Running preflight");
			Console.WriteLine("  using profile '{0}'", Path.GetFileName(kfp));
			// Must come before PTB_Preflight, because saveCB and sequenceSaveCB read destFile
			// while the call runs. An empty resultPDF makes them fall back to the library's
			// current path.
			destFile = resultPDF;
			// Each handler is paired with IntPtr.Zero as its user data, so saveCB's GCHandle
			// branch is never taken. The command-line flags follow, then pages 0 to
			// PTB_MAX_END_PAGE. idResult is filled here and read by PTB_Report.
			err = CPreflight.PTB_Preflight (pdf, kfp, modcb, System.IntPtr.Zero, seqcb, System.IntPtr.Zero, fixupcb, System.IntPtr.Zero, hitcb, System.IntPtr.Zero, progresscb, System.IntPtr.Zero, savecb, System.IntPtr.Zero, seqsavecb, System.IntPtr.Zero, false, flags, 0,	CPreflight.PTB_MAX_END_PAGE, idResult, System.IntPtr.Zero);
			require_noErr_log(err);
			// Skipping the report after a failed preflight keeps err as the preflight's code for
			// samples to return.
			if (err == PTB_EError.kPTB_NoError && ! string.IsNullOrEmpty(report))
			{
				Console.WriteLine("Creating XMLV2 report");
				Console.WriteLine("  {0}", Path.GetFileName(report));
				// Reuses idResult, so it must run before PTB_PreflightRelease. It shares
				// progresscb with the preflight, and because lastval is still at the preflight's
				// highest value, report percentages up to that value stay silent.
				err = CPreflight.PTB_Report(idResult, report,
								CPreflight.PTB_EReportType.kPTB_XMLReportFormatVersion2, CPreflight.PTB_ETextLineEndings.kPTB_TextLineEndingsNative,
								CPreflight.PTB_ETextEncoding.kPTB_TextEncodingUTF8, Convert.ToUInt32(CPreflight.PTB_EResultParts.kPTB_ResultReport_Object_Status),
								CPreflight.PTB_EResultDetails.kPTB_ResultReport_Details_low, null, // text parts
								progresscb, System.IntPtr.Zero, 0, CPreflight.PTB_MAX_END_PAGE, System.IntPtr.Zero);

				require_noErr_log(err);
			}
			// Runs on success and failure alike, so the result id from PTB_Preflight is always
			// handed back.
			CPreflight.PTB_PreflightRelease(idResult, System.IntPtr.Zero);
			return err;
		}

		/// <summary>
		/// Imposes pdf using the runlist and sheet configuration files and writes result; progress
		/// goes through the general progressCB overload.
		/// </summary>
		private static PTB_EError doImpose (string runlist, string sheetconfig, string pdf, string result)
		{
			Console.WriteLine("Impose...");
			Console.WriteLine("PDF    : " + pdf);
			Console.WriteLine("Runlist: " + runlist);
			Console.WriteLine("Config : " + sheetconfig);
			Console.WriteLine("Result : " + result);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net (progressCB);
			return CArrange.PTB_Impose(pdf, runlist, sheetconfig, result, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doProcessConversion (string cfgSrc, string cfgSpot, string cfgDest, string pdf, string result)
		{
			Console.WriteLine("Process conversion...");
			Console.WriteLine("PDF    : " + pdf);
			Console.WriteLine("Config : " + cfgSrc);
			Console.WriteLine("Config : " + cfgSpot);
			Console.WriteLine("Config : " + cfgDest);
			Console.WriteLine("Result : " + result);
			string[] cfg = new string[]
			{
				cfgSrc, cfgSpot, cfgDest,				
			};
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			// The three configuration paths go in as one array in source, spot, destination order,
			// with its length 3 as the count.
			return CColors.PTB_ConvertColors(cfg, System.Convert.ToUInt32(cfg.Length), pdf, result, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doBooklet (string pdf, string cutmarks, string result)
		{
			Console.WriteLine("Booklet...");
			Console.WriteLine("PDF     : " + pdf);
			Console.WriteLine("Cutmarks: " + cutmarks);
			Console.WriteLine("Result  : " + result);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net (progressCB);
			// cutmarks is true only when it parses to 1, so 0 or 2 mean false. Text that is not a
			// number from 0 to 65535 makes Convert.ToUInt16 throw, ending in exit code 100.
			return CArrange.PTB_Booklet(pdf, Convert.ToUInt16(cutmarks) == 1, result, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doNup(string pdf, string vtimes, string htimes, string distance, string cutmarks, string result)
		{
			Console.WriteLine("N-Up...");
			Console.WriteLine("PDF       : " + pdf);
			Console.WriteLine("Rows      : " + vtimes);
			Console.WriteLine("Columns   : " + htimes);
			Console.WriteLine("Distance  : " + distance);
			Console.WriteLine("Cutmarks  : " + cutmarks);
			Console.WriteLine("Result    : " + result);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			return CArrange.PTB_NUp(pdf, Convert.ToUInt16(vtimes), Convert.ToUInt16(htimes), Convert.ToDouble(distance), Convert.ToUInt16(cutmarks) == 1, result, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doFillPage(string pdf, string pagewidth, string pageheight, string distance, string cutmarks, string result)
		{
			Console.WriteLine("FillPage...");
			Console.WriteLine("PDF       : " + pdf);
			Console.WriteLine("Pagewidth : " + pagewidth);
			Console.WriteLine("Pageheight: " + pageheight);
			Console.WriteLine("Distance  : " + distance);
			Console.WriteLine("Cutmarks  : " + cutmarks);
			Console.WriteLine("Result    : " + result);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			// Page width, height and distance are parsed as culture-dependent doubles, and
			// cutmarks follows the same 1-means-true rule as doBooklet.
			return CArrange.PTB_FillPage(pdf, Convert.ToDouble(pagewidth), Convert.ToDouble(pageheight), Convert.ToDouble(distance), Convert.ToUInt16(cutmarks) == 1, result, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doReaderSpreads (string pdf, string result)
		{
			Console.WriteLine("ReaderSpreads...");
			Console.WriteLine("PDF       : " + pdf);
			Console.WriteLine("Result    : " + result);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			// Needs only the two paths and the progress handler; there are no numeric arguments to
			// parse.
			return CArrange.PTB_ReaderSpreads(pdf, result, cb, System.IntPtr.Zero);
		
		}
		
		private static PTB_EError doSplitHalf (string pdf, string result)
		{
			Console.WriteLine("SplitHalf...");
			Console.WriteLine("PDF       : " + pdf);
			Console.WriteLine("Result    : " + result);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			// Same shape as doReaderSpreads, calling PTB_SplitHalf instead.
			return CArrange.PTB_SplitHalf(pdf, result, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doStepRepeat(string pdf, string vtimes, string htimes, string distance, string cutmarks, string result)
		{
			Console.WriteLine("StepRepeat...");
			Console.WriteLine("PDF       : " + pdf);
			Console.WriteLine("Rows      : " + vtimes);
			Console.WriteLine("Columns   : " + htimes);
			Console.WriteLine("Distance  : " + distance);
			Console.WriteLine("Cutmarks  : " + cutmarks);
			Console.WriteLine("Result    : " + result);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			// Argument parsing is identical to doNup; only the library call differs.
			return CArrange.PTB_StepRepeat(pdf, Convert.ToUInt16(vtimes), Convert.ToUInt16(htimes), Convert.ToDouble(distance), Convert.ToUInt16(cutmarks) == 1, result, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doSlice(string kfp, string pdf, string destUpper, string destLower)
		{
			Console.WriteLine("Slice...");
			Console.WriteLine("PDF           : " + pdf);
			Console.WriteLine("Profile       : " + kfp);
			Console.WriteLine("Result (Lower): " + destLower);
			Console.WriteLine("Result (Upper): " + destUpper);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			// The profile is passed after the PDF, and the outputs go upper then lower, matching
			// the usage order rather than the order printed above.
			return CArrange.PTB_Slice(pdf, kfp, destUpper, destLower, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doPresentation(string pdf, string transition, string selfrunning, string fullscreen, string blackpage, string progress, string result)
		{
			Console.WriteLine("Presentation...");
			Console.WriteLine("PDF           : " + pdf);
			Console.WriteLine("Transition    : " + transition);
			Console.WriteLine("SelfRunning   : " + selfrunning);
			Console.WriteLine("Fullscreen    : " + fullscreen);
			Console.WriteLine("Blackpage     : " + blackpage);
			Console.WriteLine("Progress      : " + progress);
			Console.WriteLine("Result        : " + result);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			// transition is cast to PTB_ETransition from its UInt16 value, and a C# enum cast
			// accepts any number, so a value not listed in usage reaches the library as is.
			// selfrunning is passed as an unsigned number, and the three switches are true only
			// for 1.
			return CPresentation.PTB_Presentation(pdf, (PTB_ETransition)(Convert.ToUInt16(transition)), Convert.ToUInt32(selfrunning), Convert.ToUInt16(fullscreen) == 1, Convert.ToUInt16(blackpage) == 1, Convert.ToUInt16(progress) == 1, result, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doHandout(string pdf, string slotconfig, string notes, string slidefirstpage, string pageformat, string result)
		{
			Console.WriteLine("Handout...");
			Console.WriteLine("PDF           : " + pdf);
			Console.WriteLine("SlotConfig    : " + slotconfig);
			Console.WriteLine("Notes         : " + notes);
			Console.WriteLine("SlideFirstPage: " + slidefirstpage);
			Console.WriteLine("PageFormat    : " + pageformat);
			Console.WriteLine("Result        : " + result);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			// slotconfig and pageformat are cast to their enums from UInt16 values without
			// validation; notes and slidefirstpage are true only for 1.
			return CPresentation.PTB_Handout(pdf, (PTB_ESlotConfig)(Convert.ToUInt16(slotconfig)), Convert.ToUInt16(notes) == 1, Convert.ToUInt16(slidefirstpage) == 1, (PTB_EPageFormat)(Convert.ToUInt16(pageformat)), result, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doPassePartout (string pdf, string background, string borderwidth, string result)
		{
			Console.WriteLine("PassePartout...");
			Console.WriteLine("PDF           : " + pdf);
			Console.WriteLine("Background    : " + background);
			Console.WriteLine("Borderwidth   : " + borderwidth);
			Console.WriteLine("Result        : " + result);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			// background is passed as text and borderwidth as a culture-dependent double.
			return CPresentation.PTB_PassePartout(pdf, background, Convert.ToDouble(borderwidth), result, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doLightTable (string pdf, string pagewidth, string pageheight, string columns, string background, string result)
		{
			Console.WriteLine("LightTable...");
			Console.WriteLine("PDF           : " + pdf);
			Console.WriteLine("Pagewidth     : " + pagewidth);
			Console.WriteLine("Pageheight    : " + pageheight);
			Console.WriteLine("Columns       : " + columns);
			Console.WriteLine("Background    : " + background);
			Console.WriteLine("Result        : " + result);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			// Width and height are culture-dependent doubles, columns must fit a UInt32, and
			// background is passed as text.
			return CPresentation.PTB_LightTable(pdf, Convert.ToDouble(pagewidth), Convert.ToDouble(pageheight), Convert.ToUInt32(columns), background, result, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doEnumerateLayers (string pdf, string spotnames, string fontnames, string iccnames, string result)
		{
			Console.WriteLine("EnumerateLayers...");
			Console.WriteLine("PDF           : " + pdf);
			Console.WriteLine("Spotnames     : " + spotnames);
			Console.WriteLine("Fontnames     : " + fontnames);
			Console.WriteLine("ICCNames      : " + iccnames);
			Console.WriteLine("Result        : " + result);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			// Each of the three name switches is true only when it parses to 1.
			return CLayers.PTB_EnumerateLayers(pdf, Convert.ToUInt16(spotnames) == 1, Convert.ToUInt16(fontnames) == 1, Convert.ToUInt16(iccnames) == 1, result, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doImportAsLayer (string pdf, string importFile, string layername, string result)
		{
			Console.WriteLine("ImportAsLayer...");
			Console.WriteLine("PDF           : " + pdf);
			Console.WriteLine("ImportFile    : " + importFile);
			Console.WriteLine("Layername     : " + layername);
			Console.WriteLine("Result        : " + result);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			// All four arguments are paths or names passed straight through as strings.
			return CLayers.PTB_ImportAsLayer(pdf, importFile, layername, result, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doOverlay (string pdf, string overlayfile, string placement, string hoffset, string voffset, string result)
		{
			Console.WriteLine("Overlay...");
			Console.WriteLine("PDF           : " + pdf);
			Console.WriteLine("OverlayFile   : " + overlayfile);
			Console.WriteLine("Placement     : " + placement);
			Console.WriteLine("HOffset       : " + hoffset);
			Console.WriteLine("VOffset       : " + voffset);
			Console.WriteLine("Result        : " + result);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			// placement is cast to PTB_EPlacement from its UInt16 value; both offsets are
			// culture-dependent doubles.
			return CDocuments.PTB_Overlay(pdf, overlayfile, (PTB_EPlacement)(Convert.ToUInt16(placement)), Convert.ToDouble(hoffset), Convert.ToDouble(voffset), result, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doExtractICCProfile(string pdf)
		{
			Console.WriteLine("ExtractICCProfile...");
			Console.WriteLine("PDF           : " + pdf);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			PTB_ICCSaveCB_Net ecb = new PTB_ICCSaveCB_Net (iccSaveCB);
			// There is no output argument: iccSaveCB receives each path the library proposes and
			// returns it unchanged.
			return CColors.PTB_ExtractICCProfile(pdf, ecb, System.IntPtr.Zero, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doExtractXMPMetadata(string pdf, string cfg, string result)
		{
			Console.WriteLine("Extract XMP Metadata...");
			Console.WriteLine("PDF       : " + pdf);
			Console.WriteLine("Config    : " + cfg);
			Console.WriteLine("Result    : " + result);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			// Input PDF, configuration file and result path are passed through as strings.
			return CDocuments.PTB_ExtractXMPMetadata(pdf, cfg, result, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doSplitLayers (string pdf, string singlePages, string folder)
		{
			Console.WriteLine("Split layers...");
			Console.WriteLine("PDF           : " + pdf);
			Console.WriteLine("Single Pages  : " + singlePages);
			Console.WriteLine("Result    : " + folder);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			PTB_SplitLayersCB_Net lcb = new PTB_SplitLayersCB_Net(splitLayersCB);
			// singlePages is compared as text, so only exactly "1" means true. "01" would count as
			// true in the ToUInt16-based switches elsewhere but false here.
			return CLayers.PTB_SplitLayers(pdf, singlePages == "1", folder, lcb, System.IntPtr.Zero, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doSaveAsImage(string pdf, string imageformat, string resolution, string jpegformat, string compression, string colorspace, string folder)
		{
			Console.WriteLine("Save as Image...");
			Console.WriteLine("PDF:                " + pdf);
			Console.WriteLine("Image format:       " + imageformat);
			Console.WriteLine("Resolution:         " + resolution);
			Console.WriteLine("JEPEG format:       " + jpegformat);
			Console.WriteLine("Compression:        " + compression);
			Console.WriteLine("ColorSpace:         " + colorspace);
			Console.WriteLine("Result:             " + folder);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			PTB_SaveAsImageCB_Net scb = new PTB_SaveAsImageCB_Net(saveAsImageCB);
			// The four numbered choices are cast to their enums without range checks, resolution
			// is a UInt32, the two zeros after it are fixed, and the page range is 0 to
			// CExport.PTB_MAX_END_PAGE. saveAsImageCB reports each file.
			return CExport.PTB_SaveAsImage(pdf, (PTB_EImageFormat)(Convert.ToUInt16(imageformat)), Convert.ToUInt32(resolution), 0, 0,
										(PTB_EJPEGFormat)(Convert.ToUInt16(jpegformat)), (PTB_ECompression)(Convert.ToUInt16(compression)), (PTB_EColorSpace)(Convert.ToUInt16(colorspace)),
										0, CExport.PTB_MAX_END_PAGE, folder, scb, System.IntPtr.Zero, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doSaveAsEPS (string pdf, string level, string folder)
		{
			Console.WriteLine("Save as EPS...");
			Console.WriteLine("PDF:                " + pdf);
			Console.WriteLine("PostScript Level:   " + level);
			Console.WriteLine("Result:             " + folder);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			PTB_SaveAsEPSCB_Net scb = new PTB_SaveAsEPSCB_Net(saveasEPSCB);
			// Only the PostScript level comes from the command line; the flags, the numeric
			// settings and the named output condition are fixed here. saveasEPSCB reports each
			// file in folder.
			return CExport.PTB_SaveAsEPS(pdf, (PTB_EPostScriptLevel) (Convert.ToUInt16(level)), Convert.ToUInt32(PTB_EEPSFlags.kPTB_NoEPSFlags), 0.125, "ISO Coated v2 (ECI)", 100, 360, 1200,
										 0, CExport.PTB_MAX_END_PAGE, folder, scb, System.IntPtr.Zero, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doSplitPDF (string pdf, string scheme, string folder)
		{
			Console.WriteLine("Split PDF...");
			Console.WriteLine("PDF:                " + pdf);
			Console.WriteLine("Scheme:             " + scheme);
			Console.WriteLine("Result:             " + folder);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			PTB_SplitPDFCB_Net scb = new PTB_SplitPDFCB_Net(splitPDFCB);
			// scheme is passed as given, while the file-name template and the number after it are
			// fixed; splitPDFCB prints each created file.
			return CArrange.PTB_SplitPDF(pdf, scheme, "<docname>_<firstpage>_<lastpage>", 4, folder, scb, System.IntPtr.Zero, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doMergePDF (string pdf1, string pdf2, string folder)
		{
			Console.WriteLine("Merge PDF...");
			Console.WriteLine("PDF 1           : " + pdf1);
			Console.WriteLine("PDF 2           : " + pdf2);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			string[] ff = new string[] { pdf1, pdf2 };
			// The parameter named folder holds the dest file from usage; it follows the two-entry
			// input list and its count 2.
			return CArrange.PTB_MergePDF(ff, Convert.ToUInt32(ff.Length), folder, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doVisualizer (string pdf, string format, string folder)
		{
			Console.WriteLine("Visualizer report...");
			Console.WriteLine("PDF:                " + pdf);
			Console.WriteLine("Format:             " + format);
			Console.WriteLine("Result:             " + folder);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			PTB_VisualizerCB_Net scb = new PTB_VisualizerCB_Net(visualizerCB);
			// Only the format comes from the command line. All other visualizer settings are fixed
			// here, including every part via kPTB_VisualizerPart_All and the page range 0 to
			// PTB_MAX_END_PAGE.
			return CDocuments.PTB_Visualizer(pdf, (PTB_EVisualizerFormat)(Convert.ToUInt16(format)), (PTB_ESmallObjectsThreshold)0, 320, 550, 225, Convert.ToUInt32(PTB_EVisualizerParts.kPTB_VisualizerPart_All),
											 72, 0, 0, 0, CDocuments.PTB_MAX_END_PAGE, folder, scb, System.IntPtr.Zero, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doSaveAsPS (string pdf, string level, string result)
		{
			Console.WriteLine("Save as PS...");
			Console.WriteLine("PDF:                " + pdf);
			Console.WriteLine("PostScript Level:   " + level);
			Console.WriteLine("Result:             " + result);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			// Uses the same fixed settings as doSaveAsEPS but writes one result file and takes no
			// per-file handler.
			return CExport.PTB_SaveAsPostScript(pdf, (PTB_EPostScriptLevel)(Convert.ToUInt16(level)), Convert.ToUInt32(PTB_EEPSFlags.kPTB_NoEPSFlags), 0.125, "ISO Coated v2 (ECI)", 100, 360, 1200,
												0, CExport.PTB_MAX_END_PAGE, result, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doSaveAsPDF (string file, string result)
		{
			Console.WriteLine("Save as PDF...");
			Console.WriteLine("File:               " + file);
			Console.WriteLine("Result:             " + result);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			PTB_ExportPDFFontCB_Net fcb = new PTB_ExportPDFFontCB_Net(missingFontCB);
			// Exports the page range 0 to CExport.PTB_MAX_END_PAGE with kPTB_NoPDFExportFlags;
			// missingFontCB reports each font substitution.
			PTB_EError err = CExport.PTB_SaveAsPDF(file, 0, CExport.PTB_MAX_END_PAGE, Convert.ToUInt32(CExport.PTB_EPDFExportFlags.kPTB_NoPDFExportFlags),
												   null, null, result, fcb, System.IntPtr.Zero, cb, System.IntPtr.Zero);
			return err;
		}

		private static PTB_EError doExtractText (string pdf, string result)
		{
			Console.WriteLine("Extract text...");
			Console.WriteLine("PDF:                " + pdf);
			Console.WriteLine("Result:             " + result);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			// Writes the extracted text of pdf to result, with progress only.
			return CDocuments.PTB_ExtractText(pdf, result, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doExtractContent (string pdf, string result)
		{
			Console.WriteLine("Extract content...");
			Console.WriteLine("PDF:                " + pdf);
			Console.WriteLine("Result:             " + result);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			// Requests every content part through kPTB_ExtractParts_All.
			return CDocuments.PTB_ExtractContent(pdf, CDocuments.PTB_EContentParts.kPTB_ExtractParts_All, result, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doRedistill (string pdf, string result)
		{
			Console.WriteLine("Re-Distill...");
			Console.WriteLine("PDF:                " + pdf);
			Console.WriteLine("Result:             " + result);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			// Passes null as the second argument; only the two paths come from the command line.
			return CDocuments.PTB_Redistill(pdf, null, result, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doCompare (string pdf1, string pdf2, string sensitivity, string result)
		{
			Console.WriteLine("Compare...");
			Console.WriteLine("PDF 1:                " + pdf1);
			Console.WriteLine("PDF 2:                " + pdf2);
			Console.WriteLine("Sensitivity:          " + sensitivity);
			Console.WriteLine("Result:               " + result);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			PTB_CompareCB_Net scb = new PTB_CompareCB_Net(compareCB);
			// Must be set before PTB_Compare, because compareCB returns destFile as the report
			// path when differences are found.
			destFile = result;
			return CDocuments.PTB_Compare(pdf1, pdf2, (PTB_ESensitivity)(Convert.ToUInt16(sensitivity)), new PTB_CompareCB_Net(compareCB), System.IntPtr.Zero, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doValidatePreflightCertificate (string pdf)
		{
			Console.WriteLine("Validate Preflight Certificate...");
			Console.WriteLine("PDF:                " + pdf);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			PTB_PCertCB_Net scb = new PTB_PCertCB_Net(pcertCB);
			// pcertCB prints every validation detail; no progress is reported for this operation.
			return CCertify.PTB_PCertValidate(pdf, new PTB_PCertCB_Net(pcertCB), System.IntPtr.Zero);
		}

		private static PTB_EError doRemovePreflightCertificate (string pdf, string result)
		{
			Console.WriteLine("Remove Preflight Certificate...");
			Console.WriteLine("PDF:                 " + pdf);
			// Uses no handlers, so nothing besides the two lines above is printed unless samples
			// logs an error.
			return CCertify.PTB_PCertRemove(pdf, result);
		}

		private static PTB_EError doCreateCollection (string file1, string file2, string intoFile, string version, string flags, string result)
		{
			Console.WriteLine("Create Collection...");
			Console.WriteLine("File 1   : " + file1);
			Console.WriteLine("File 2   : " + file2);
			Console.WriteLine("into file: " + intoFile);
			Console.WriteLine("Version  : " + version);
			Console.WriteLine("Flags    : " + flags);
			Console.WriteLine("Result   : " + result);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			string[] ff = new string[] { file1, file2 };
			// An empty intoFile becomes null, which usage documents as creating an index file.
			// version is cast to PTB_EPDFAVersion, and flags is one decimal number, so two flags
			// printed as 1 and 2 are given as 3.
			return CDocuments.PTB_CreateCollection(ff, Convert.ToUInt32(ff.Length), string.IsNullOrEmpty(intoFile) ? null : intoFile, (PTB_EPDFAVersion)(Convert.ToUInt16(version)), null, Convert.ToUInt32(flags), result, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doSaveAsHTML (string pdf, string folder)
		{
			Console.WriteLine("Save as HTML...");
			Console.WriteLine("PDF   : " + pdf);
			Console.WriteLine("Result: " + folder);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			// Passes null between the PDF and the folder; HTML output goes into folder.
			return CExport.PTB_SaveAsHTML (pdf, null, folder, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doSaveAsEPUB (string pdf, string result)
		{
			Console.WriteLine("Save as EPUB...");
			Console.WriteLine("PDF   : " + pdf);
			Console.WriteLine("Result: " + result);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			// Same call shape as doSaveAsHTML, but produces EPUB output at result.
			return CExport.PTB_SaveAsEPUB (pdf, null, result, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doExtractEmbeddedFiles (string pdf, string folder)
		{
			Console.WriteLine("Extract embedded files...");
			Console.WriteLine("PDF   : " + pdf);
			Console.WriteLine("Result: " + folder);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			PTB_EmbeddedFilesCB_Net scb = new PTB_EmbeddedFilesCB_Net(embeddedFilesCB);
			// Passes null and false as fixed options before the folder; embeddedFilesCB prints
			// each extracted file.
			return CDocuments.PTB_ExtractEmbeddedFiles(pdf, null, false, folder, scb, System.IntPtr.Zero, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doCreateZUGFeRD (string pdf, string xml, string result)
		{
			Console.WriteLine("Create ZUGFeRD...");
			Console.WriteLine("PDF   : " + pdf);
			Console.WriteLine("XML   : " + xml);
			Console.WriteLine("Result: " + result);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			// Combines pdf with the XML invoice into result, with progress only.
			return CDocuments.PTB_CreateZUGFeRD (pdf, xml, result, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doExportZUGFeRD(string pdf, string parts, string folder)
		{
			Console.WriteLine("Export ZUGFeRD...");
			Console.WriteLine("PDF   : " + pdf);
			Console.WriteLine("Result: " + folder);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			PTB_ExportZUGFeRDCB_Net scb = new PTB_ExportZUGFeRDCB_Net(exportZUGFeRDCB);
			// parts is one decimal number passed unchanged, and exportZUGFeRDCB reports each
			// written file in folder.
			return CDocuments.PTB_ExportZUGFeRD (pdf, Convert.ToUInt32 (parts), folder, scb, System.IntPtr.Zero, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doQuickInfo(string pdf)
		{
			Console.WriteLine("Quick Info...");
			Console.WriteLine("PDF   : " + pdf);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			PTB_QuickInfoCB_Net scb = new PTB_QuickInfoCB_Net(quickInfoCB);
			// quickInfoCB prints each key and value the library reports for pdf.
			return CDocuments.PTB_QuickInfo(pdf, scb, System.IntPtr.Zero, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doEmbedCxF(string pdf, string cxf, string resultPDF)
		{
			Console.WriteLine("Embed CxF...");
			Console.WriteLine("PDF   : " + pdf);
			Console.WriteLine("CxF   : " + cxf);
			Console.WriteLine("Result: " + resultPDF);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			string[] cxfs = new string[] { cxf };
			// The single CxF path is wrapped in a one-entry array passed with count 1.
			return CDocuments.PTB_EmbedCxF (pdf, cxfs, Convert.ToUInt32(cxfs.Length), resultPDF, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doExtractCxF(string pdf, string folder)
		{
			Console.WriteLine("Extract CxF...");
			Console.WriteLine("PDF   : " + pdf);
			Console.WriteLine("Result: " + folder);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			PTB_ExtractCxFCB_Net scb = new PTB_ExtractCxFCB_Net(extractCxFCB);
			// extractCxFCB reports each file written into folder.
			return CDocuments.PTB_ExtractCxF(pdf, folder, scb, System.IntPtr.Zero, cb, System.IntPtr.Zero);
		}

		private static PTB_EError doTilingByNumber(string pdf, string result)
		{
			Console.WriteLine("Tiling by Number...");
			Console.WriteLine("PDF   : " + pdf);
			Console.WriteLine("Result: " + result);
			PTB_CommonCB_Net cb = new PTB_CommonCB_Net(progressCB);
			// All tiling settings are fixed: a three-by-three grid, construction from the left and
			// bottom, zero for both offsets and the trim flag.
			return CDocuments.PTB_TilingByNumber(pdf, 3, 3, CDocuments.PTB_EContructionHorizontal.kPTB_ContructionMastLeft, CDocuments.PTB_EContructionVertical.kPTB_ContructionMastBottom, 0.0, 0.0, Convert.ToUInt32 (CDocuments.PTB_ETilingFlags.kPTB_TilingByNumberUseTrim), result, cb, System.IntPtr.Zero);
		}

		/// <summary>
		/// Checks or converts pdf against the PDF/A version given as a number. An empty resultPDF
		/// runs PTB_CheckPDFA, which reports hits and progress only. Otherwise destFile is set and
		/// PTB_ConvertPDFA runs with fixup and save handlers, so saveCB returns resultPDF. Either
		/// way the error is logged, the result id released and the code returned.
		/// </summary>
		private static PTB_EError doPDFA(string pdf, string version, string resultPDF)
		{
			Console.WriteLine("PDF/A...");
			Console.WriteLine("PDF    : " + pdf);
			Console.WriteLine("Version: " + version);
			if (resultPDF.Length > 0)
			{
				Console.WriteLine("Result : " + resultPDF);
			}	
			PTB_EError err = PTB_EError.kPTB_NoError;
			PTB_HitCB_Net hitcb = new PTB_HitCB_Net (hitCB);
			PTB_PreflightCB_Net progresscb = new PTB_PreflightCB_Net(progressCB);
			TResultID idResult = new TResultID();
			// An empty string is what samples passes when no dest argument was given.
			if (resultPDF.Length <= 0)
			{
				err = CPreflight.PTB_CheckPDFA(pdf, (PTB_EPDFAVersion) (Convert.ToUInt16(version)), hitcb, System.IntPtr.Zero, progresscb, System.IntPtr.Zero, null, idResult, System.IntPtr.Zero);
			}
			else
			{
				PTB_FixupCB_Net fixupcb = new PTB_FixupCB_Net(fixupCB);
				PTB_SaveCB_Net savecb = new PTB_SaveCB_Net(saveCB);
				// Must come before PTB_ConvertPDFA, because saveCB reads destFile while the
				// conversion runs.
				destFile = resultPDF;
				err = CPreflight.PTB_ConvertPDFA(pdf, (PTB_EPDFAVersion)(Convert.ToUInt16(version)), fixupcb, System.IntPtr.Zero, hitcb, System.IntPtr.Zero, progresscb, System.IntPtr.Zero, savecb, System.IntPtr.Zero, null, null, null, null, true, true, null, null, null, null, null, true, 0, CPreflight.PTB_MAX_END_PAGE, null, idResult, System.IntPtr.Zero);
			}
			// Logs any error, then releases idResult whether the check or conversion succeeded.
			require_noErr_log(err);
			CPreflight.PTB_PreflightRelease(idResult, System.IntPtr.Zero);
			return err;
		}
	}
}
