/*
 * Tests preflight through the sample: a generated profile run with fixup and report, certificate
 * embedding and removal, variable listing, PDF/A check and conversion, and errors for missing
 * files. The later tests call the static callbacks directly and capture what they print. This
 * fixes their formatting and the state kept across calls: indentation while a sequence step is
 * open, the destFile field and the highest progress shown.
 */
using System.Runtime.InteropServices;
using ValdeVo.PDFEngine;
using Xunit;
using S = ValdeVo.Sample.pdfToolboxDotNetSample;

public class ProfileTests
{
	readonly string dir = Sample.Dir();
	string F(string name) => Path.Combine(dir, name);

	string Profile()
	{
		// Both variables start at 1. The Info rule reads test and the Error rule reads limit, so
		// the rule names show which value a run used; the fixup sets the title to Checked.
		File.WriteAllText(F("p.kfp"), "<profile name=\"Demo\"><variable key=\"test\" value=\"1\" description=\"Highest page count\"/><variable key=\"limit\" value=\"1\" description=\"Limit\"/>"
			+ "<rule name=\"More than {test} pages\" severity=\"Info\" maxpages=\"{test}\"/><rule name=\"Over {limit}\" severity=\"Error\" maxpages=\"{limit}\"/><fixup name=\"Set title\" title=\"Checked\"/></profile>");
		return F("p.kfp");
	}

	[Fact]
	public void ProfileRun()
	{
		(int code, string output) = Sample.Run(Profile(), Sample.Pdf(F("in.pdf")), F("out.pdf"), F("report.xml"), "0");
		Assert.Equal(0, code);
		// Progress is per page, with 1/3 and 2/3 truncating to 33% and 66%. The Info rule runs
		// with test as 100, not 1, and has no hits.
		Assert.Contains("33%\n66%\n100%\nSequence step begins with Rule: \"More than 100 pages\"\n\tSequence result: None", output.Replace("\r", ""));
		// With limit 1 the 3-page input gets two Error hits, matching the two in the report.
		Assert.Contains("\tHit with severity 'Error': Over 1\n\tHit with severity 'Error': Over 1\n\tSequence result: Error", output.Replace("\r", ""));
		Assert.Contains("Sequence step begins with Fixup: \"Set title\"\n\tFixup \"Set title\"\n\t  Status: Success\n\tSequence result: Success", output.Replace("\r", ""));
		Assert.Contains("Saving PDF file: " + F("out.pdf"), output);
		using (var pdf = UglyToad.PdfPig.PdfDocument.Open(F("out.pdf")))
		{
			Assert.Equal("Checked", pdf.Information.Title);
		}
		Assert.Equal(2, File.ReadAllText(F("report.xml")).Split("severity=\"Error\"").Length - 1);
	}

	[Fact]
	public void AnalyzeOnlySavesNothing()
	{
		(int code, string output) = Sample.Run(Profile(), Sample.Pdf(F("in.pdf")), F("out.pdf"), "", "4");
		Assert.Equal(0, code);
		// Mode 4 runs no fixup and writes no PDF even though a path is given.
		Assert.DoesNotContain("Fixup", output);
		Assert.False(File.Exists(F("out.pdf")));
	}

	[Fact]
	public void CertificateIsValidatedAndRemoved()
	{
		// Mode 8 embeds a certificate holding the profile name and the run's hit summary.
		Sample.Run(Profile(), Sample.Pdf(F("in.pdf")), F("cert.pdf"), "", "8");
		(int code, string output) = Sample.Run("--validatepreflightcertificate", F("cert.pdf"));
		Assert.Equal(0, code);
		Assert.Contains("Status: Signature is valid. Document has not been changed", output);
		Assert.Contains("Profile: Demo\nCreator: qualenor pdfEngine SDK", output.Replace("\r", ""));
		Assert.Contains("Result: Error\nResult (Description): 2 hit(s)", output.Replace("\r", ""));
		Assert.Equal(0, Sample.Run("--removepreflightcertificate", F("cert.pdf"), F("plain.pdf")).code);
		output = Sample.Run("--validatepreflightcertificate", F("plain.pdf")).output;
		Assert.Contains("Status: Signature validity is unknown", output);
		Assert.Contains("Profile: \n", output.Replace("\r", ""));
	}

	[Fact]
	public void ListVariables()
	{
		(int code, string output) = Sample.Run("--listvariables", Profile());
		Assert.Equal(0, code);
		// The listing shows the value written in the profile, 1, not the 100 used during the run.
		Assert.Contains("Variable: Highest page count\n   Key: test = 1\nVariable: Limit", output.Replace("\r", ""));
	}

	[Fact]
	public void PdfACheckThenConvert()
	{
		string pdf = Sample.Pdf(F("in.pdf"));
		Assert.Contains("Hit with severity 'Error': Not identified as PDF/A-2b", Sample.Run("--pdfa", pdf, "3").output);
		(int code, string output) = Sample.Run("--pdfa", pdf, "3", F("a.pdf"));
		Assert.Equal(0, code);
		Assert.Contains("Fixup \"Set PDF/A identification\"\n  Status: Success\nSaving PDF file: " + F("a.pdf"), output.Replace("\r", ""));
		Assert.DoesNotContain("Hit", Sample.Run("--pdfa", F("a.pdf"), "3").output);
		// The converted file passes level 3 but still gets hits at level 4.
		Assert.Contains("Hit", Sample.Run("--pdfa", F("a.pdf"), "4").output);
	}

	[Fact]
	public void MissingProfileOrPdfGivesTheEngineError()
	{
		(int code, string output) = Sample.Run(F("none.kfp"), Sample.Pdf(F("in.pdf")), F("out.pdf"));
		Assert.Equal(100, code);
		Assert.Contains("kPTB_FileNotFound: 0x00000002 (File not found -> " + F("none.kfp") + ")", output);
		Assert.Contains("File not found -> " + F("none.pdf"), Sample.Run(Profile(), F("none.pdf"), F("out.pdf")).output);
	}

	[Fact]
	public void HitAndFixupCallbacks()
	{
		string output = Sample.Output(() =>
		{
			foreach (var severity in new[] { 0, 1, 2, 9 })
			{
				// Each severity, including the out-of-range 9, gets ReportHit back; 9 prints an
				// empty name.
				Assert.Equal(CPreflight.PTB_EHitCBResult.kPTB_HitCBResultReportHit, S.hitCB(null, "R", null, (CPreflight.PTB_PRCERuleCheckSeverity)severity, 1, IntPtr.Zero));
			}
			// Applying prints nothing; Failure prints its reason, and Success with an empty ID
			// prints no Reason line.
			S.fixupCB("A", CPreflight.PTB_EFixupState.kPTB_FixupStateApplying, new TStringID(), IntPtr.Zero);
			S.fixupCB("F", CPreflight.PTB_EFixupState.kPTB_FixupStateFailure, Sample.Str("locked"), IntPtr.Zero);
			S.fixupCB("S", CPreflight.PTB_EFixupState.kPTB_FixupStateSuccess, new TStringID(), IntPtr.Zero);
		});
		Assert.Equal("Hit with severity 'Info': R\nHit with severity 'Warning': R\nHit with severity 'Error': R\nHit with severity '': R\nFixup \"F\"\n  Status: Failure\n  Reason: locked\nFixup \"S\"\n  Status: Success\n", output.Replace("\r", ""));
	}

	[Fact]
	public void SequenceNamePrecedenceAndIndentation()
	{
		string output = Sample.Output(() =>
		{
			// For Start the most specific non-null name wins: action, then fixup, then rule, then
			// profile.
			S.sequenceCB("P", null, null, null, CPreflight.PTB_ESequenceState.kPTB_SequenceStateStart, IntPtr.Zero);
			S.sequenceCB("P", "R", null, null, CPreflight.PTB_ESequenceState.kPTB_SequenceStateStart, IntPtr.Zero);
			S.sequenceCB("P", "R", "F", null, CPreflight.PTB_ESequenceState.kPTB_SequenceStateStart, IntPtr.Zero);
			S.sequenceCB("P", "R", "F", "A", CPreflight.PTB_ESequenceState.kPTB_SequenceStateStart, IntPtr.Zero);
			S.sequenceCB(null, null, null, null, CPreflight.PTB_ESequenceState.kPTB_SequenceStateWarningHits, IntPtr.Zero);
			S.sequenceCB(null, null, null, null, CPreflight.PTB_ESequenceState.kPTB_SequenceStateEnd, IntPtr.Zero);
			// After the step ends, a hit is no longer tab-indented as the result line was.
			S.hitCB(null, "R", null, CPreflight.PTB_PRCERuleCheckSeverity.kPTB_PRCSeverityInfo, 1, IntPtr.Zero);
		});
		Assert.Equal("Sequence step begins with Profile: \"P\"\nSequence step begins with Rule: \"R\"\nSequence step begins with Fixup: \"F\"\nSequence step begins with Action: \"A\"\n"
			+ "\tSequence result: Warning\nSequence step ends\nHit with severity 'Info': R\n", output.Replace("\r", ""));
	}

	[Fact]
	public void SavePathPrecedence()
	{
		// A string in a GCHandle passed as userData outranks destFile, which outranks the proposed
		// path. With destFile empty the proposed path is used; with that empty too, null comes
		// back and nothing prints.
		GCHandle handle = GCHandle.Alloc("handle.pdf");
		S.destFile = "dest.pdf";
		// Array elements are evaluated in order, so the assignment in the fifth entry clears
		// destFile before its call and for every later one; prefixing "" leaves its non-null
		// result unchanged.
		var (results, output) = Sample.Capture(() => new[]
		{
			S.saveCB(null, default, default, default, default, default, Sample.Str("proposed.pdf"), (IntPtr)handle),
			S.saveCB(null, default, default, default, default, default, Sample.Str("proposed.pdf"), IntPtr.Zero),
			S.sequenceSaveCB((CPreflight.PTB_ESequenceReason)9, Sample.Str("proposed.pdf"), (IntPtr)handle),
			S.sequenceSaveCB((CPreflight.PTB_ESequenceReason)9, Sample.Str("proposed.pdf"), IntPtr.Zero),
			(S.destFile = "") + S.saveCB(null, default, default, default, default, default, Sample.Str("proposed.pdf"), IntPtr.Zero),
			S.sequenceSaveCB((CPreflight.PTB_ESequenceReason)9, Sample.Str("proposed.pdf"), IntPtr.Zero),
			S.saveCB(null, default, default, default, default, default, new TStringID(), IntPtr.Zero),
			S.sequenceSaveCB((CPreflight.PTB_ESequenceReason)9, new TStringID(), IntPtr.Zero),
			S.sequenceSaveCB(CPreflight.PTB_ESequenceReason.kPTB_SequenceSaveReportFile, Sample.Str("r.xml"), IntPtr.Zero),
			S.sequenceSaveCB(CPreflight.PTB_ESequenceReason.kPTB_SequenceSaveActionFile, Sample.Str("a.xml"), IntPtr.Zero),
		});
		handle.Free();
		// Reason 9 acts like a PDF save, while the report and action reasons only print and return
		// null.
		Assert.Equal(new[] { "handle.pdf", "dest.pdf", "handle.pdf", "dest.pdf", "proposed.pdf", "proposed.pdf", null, null, null, null }, results);
		Assert.Equal("Saving PDF file: handle.pdf\nSaving PDF file: dest.pdf\nSaving PDF file: handle.pdf\nSaving PDF file: proposed.pdf\nSaving PDF file: proposed.pdf\n"
			+ "Saving report file: r.xml\nCreated action file: a.xml\n", output.Replace("\r", ""));
	}

	[Fact]
	public void ProgressPrintsOnlyAboveTheHighestValueSoFar()
	{
		Sample.Run("--listlanguages");
		string output = Sample.Output(() =>
		{
			// 4,2 prints 50%. Then 4,1 (25%) and 4,2 again do not exceed 50 and print nothing.
			// Finally 200,111 gives 55.5, printed as 55%.
			S.progressCB(4, 2, IntPtr.Zero);
			S.progressCB(4, 1, default, null, IntPtr.Zero);
			S.progressCB(4, 2, IntPtr.Zero);
			S.progressCB(200, 37 * 3, IntPtr.Zero);
		});
		Assert.Equal("50%\n55%\n", output.Replace("\r", ""));
	}
}
