// Stand-in for the pdfEngine SDK (not the real library): the ID types and the callback
// delegates of namespace ValdeVo.PDFEngine, written from the sample's calls alone.
namespace ValdeVo.PDFEngine
{
	using System;

	public class TVersion
	{
		public uint pdfEngineVersion;
		public uint apiVersion;
		public uint buildNumber;
		public bool x64;
		public bool threadSafe;
	}

	/// <summary>An entry of the stand-in's string table; 0 is no entry.</summary>
	public class TStringID
	{
		internal long id;
	}

	public class TSizeType
	{
		public ulong size;
	}

	/// <summary>The result of one preflight run: its profile, file, page count and hits.</summary>
	public class TResultID
	{
		internal string profile = "";
		internal string file = "";
		internal int pages;
		internal System.Collections.Generic.List<(string rule, CPreflight.PTB_PRCERuleCheckSeverity severity, uint page)> hits = new();
	}

	public class THitID
	{
	}

	/// <summary>One variable of a profile, as handed to the dyn-param callback.</summary>
	public class TDynParamID
	{
		internal string key;
		internal string value;
		internal string description;
	}

	public delegate bool PTB_LanguageCB_Net(TStringID idLang, IntPtr userData);
	public delegate bool PTB_CommonCB_Net(uint max, uint current, IntPtr userData);
	public delegate void PTB_PRCDynParamCB_Net(TDynParamID idParam, IntPtr userData);
	public delegate void PTB_SequenceCB_Net(string profile, string rule, string fixup, string action, CPreflight.PTB_ESequenceState state, IntPtr userData);
	public delegate void PTB_FixupCB_Net(string fixupName, CPreflight.PTB_EFixupState state, TStringID idReason, IntPtr userData);
	public delegate CPreflight.PTB_EHitCBResult PTB_HitCB_Net(TResultID idResult, string ruleName, THitID idHit, CPreflight.PTB_PRCERuleCheckSeverity ruleSev, uint pageNum, IntPtr userData);
	public delegate bool PTB_PreflightCB_Net(uint max, uint current, CProgress.PTB_EPreflightPart part, TStringID idStr, IntPtr userData);
	public delegate string PTB_SaveCB_Net(TResultID idResult, CPreflight.PTB_ESaveAsReason reason, CPreflight.PTB_ESaveAsReasonPDFX reasonPDFX, CPreflight.PTB_EPDFXVersion versionPDFX,
										  CPreflight.PTB_ESaveAsReasonPDFA reasonPDFA, CPreflight.PTB_EPDFAVersion versionPDFA, TStringID idCurrentPath, IntPtr userData);
	public delegate string PTB_SequenceSaveCB_Net(CPreflight.PTB_ESequenceReason reason, TStringID idCurrentPath, IntPtr userData);
	public delegate string PTB_ICCSaveCB_Net(TStringID currentPath, IntPtr userData);
	public delegate void PTB_SplitLayersCB_Net(TStringID idFile, TStringID idName, CLayers.PTB_ELayerType type, int page, IntPtr userData);
	public delegate void PTB_SplitPDFCB_Net(TStringID idFile, int page, IntPtr userData);
	public delegate void PTB_SaveAsEPSCB_Net(TStringID idFile, int page, IntPtr userData);
	public delegate void PTB_SaveAsImageCB_Net(TStringID idFile, int page, IntPtr userData);
	public delegate void PTB_VisualizerCB_Net(TStringID idFile, IntPtr userData);
	public delegate string PTB_CompareCB_Net(double differences, IntPtr userData);
	public delegate void PTB_PCertCB_Net(CCertify.PTB_EPCertStatus status, TStringID profile_name, TStringID profile_creator, TStringID profile_creator_version, TStringID profile_fingerprint,
										 CCertify.PTB_EPCertResults result, TStringID preflight_results_string, TStringID preflight_results_description, TStringID preflight_executed_date, IntPtr userData);
	public delegate bool PTB_EmbeddedFilesCB_Net(TStringID idFile, IntPtr userData);
	public delegate void PTB_ExportZUGFeRDCB_Net(TStringID idFile, IntPtr userData);
	public delegate void PTB_ExtractCxFCB_Net(TStringID idFile, IntPtr userData);
	public delegate void PTB_QuickInfoCB_Net(TStringID idKey, TStringID idValue, IntPtr userData);
	public delegate void PTB_ExportPDFFontCB_Net(TStringID idMissingFont, TStringID idSubstitutedFont, IntPtr userData);
}
