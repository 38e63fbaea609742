/*
 * Runs the built program as a process, or calls the sample in-process through Sample.Run, and
 * checks exit codes and console output for licence rejection, credential handling, language
 * listing and usage text.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void CommandStopsAtTheLicenceCheck()
	{
		(int code, string output) = Sample.Start("0123456789", "--listlanguages");
		// A rejected keycode still prints engine details before the licence error and exit code
		// 100.
		Assert.Equal(100, code);
		Assert.Contains("qualenor pdfEngine SDK", output);
		Assert.Contains("ThreadSafe: no", output);
		Assert.Contains("Exception catched: kPTB_LicenseError: 0x00000001 (The keycode is not accepted -> 0123456789)", output);
	}

	[Theory]
	[InlineData(true, "K")]
	[InlineData(true, "K", "abcdefghijklmnopqrstuvwx")]
	[InlineData(false, "K", "abc")]
	public void SecondArgumentOfLength24IsTheSecondCredential(bool usage, params string[] args)
	{
		(int code, string output) = Sample.Start(args);
		// "K" alone, or with a 24-character second argument, reaches usage with exit 0, while
		// "abc" fails the licence check with 100.
		Assert.Equal(usage, output.Contains("USAGE:"));
		Assert.Equal(usage ? 0 : 100, code);
		Assert.Equal(!usage, output.Contains("kPTB_LicenseError"));
	}

	[Fact]
	public void ListLanguages()
	{
		(int code, string output) = Sample.Run("--listlanguages");
		Assert.Equal(0, code);
		Assert.Contains("Lang: en\nLang: de\nDONE", output.Replace("\r", ""));
	}

	[Fact]
	public void UnknownCommandShowsUsageWithCollectionFlagsAsNumbers()
	{
		(int code, string output) = Sample.Run("--nosuchcommand");
		// Unknown commands exit with 100.
		Assert.Equal(100, code);
		Assert.Contains("USAGE:", output);
		Assert.Contains("        1: Deactivates PDF/A conversion", output);
		Assert.Contains("        4: Embed non PDF as source document", output);
	}
}
