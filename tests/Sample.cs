using System.Diagnostics;
using System.Reflection;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;

// The sample keeps static state and writes to Console: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Sample
{
	static readonly Type type = typeof(ValdeVo.Sample.pdfToolboxDotNetSample);

	/// <summary>Calls the sample's samples(...) with the parms Main builds for key K; its exit value and console output.</summary>
	public static (int code, string output) Run(params string[] args)
	{
		type.GetField("lastval", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0u);
		return Capture(() => (int)type.GetMethod("samples", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new[] { "K", "K" }.Concat(args).ToArray() }));
	}

	/// <summary>Run, which must exit with 0; its output without carriage returns.</summary>
	public static string Succeed(params string[] args)
	{
		(int code, string output) = Run(args);
		Assert.True(code == 0, output);
		return output.Replace("\r", "");
	}

	public static (T result, string output) Capture<T>(Func<T> call)
	{
		TextWriter old = Console.Out;
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		try
		{
			return (call(), w.ToString());
		}
		finally
		{
			Console.SetOut(old);
		}
	}

	public static string Output(Action call) => Capture(() => { call(); return 0; }).output;

	/// <summary>The built program run as a process; its exit code and output.</summary>
	public static (int code, string output) Start(params string[] args)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true };
		info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "pdfToolboxDotNetSample.dll"));
		args.ToList().ForEach(info.ArgumentList.Add);
		using Process p = Process.Start(info);
		string output = p.StandardOutput.ReadToEnd();
		p.WaitForExit();
		return (p.ExitCode, output);
	}

	/// <summary>A string ID holding s, as the engine hands it to a callback.</summary>
	public static ValdeVo.PDFEngine.TStringID Str(string s) =>
		(ValdeVo.PDFEngine.TStringID)typeof(ValdeVo.PDFEngine.TStringID).Assembly.GetType("ValdeVo.PDFEngine.Engine").GetMethod("Str", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { s });

	public static string Dir()
	{
		string dir = Path.Combine(Path.GetTempPath(), "ptb-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	/// <summary>A PDF whose pages show "Page n" in Helvetica.</summary>
	public static string Pdf(string path, int pages = 3, double width = 200, double height = 300)
	{
		PdfDocumentBuilder builder = new PdfDocumentBuilder();
		var font = builder.AddStandard14Font(Standard14Font.Helvetica);
		for (int i = 1; i <= pages; i++)
		{
			builder.AddPage(width, height).AddText("Page " + i, 12, new PdfPoint(20, 20), font);
		}
		File.WriteAllBytes(path, builder.Build());
		return path;
	}

	/// <summary>Page count and the sizes of the first page.</summary>
	public static (int pages, double width, double height) Info(string path)
	{
		using var doc = UglyToad.PdfPig.PdfDocument.Open(path);
		var first = doc.GetPage(1);
		return (doc.NumberOfPages, Math.Round(first.Width, 1), Math.Round(first.Height, 1));
	}
}
