// Stand-in for the pdfEngine SDK (not the real library): version, licence check, release, languages.
// The licence check refuses every keycode; nothing here or elsewhere passes it.
namespace ValdeVo.PDFEngine
{
	using System;
	using static CError;

	public static class CLib
	{
		public static void PTB_LibAPIGetVersion(TVersion version)
		{
			version.pdfEngineVersion = 1;
			version.apiVersion = 0;
			version.buildNumber = 0;
			version.x64 = Environment.Is64BitProcess;
			version.threadSafe = false;
		}

		/// <summary>Always refuses: the stand-in accepts no keycode. The language names the one of the error messages.</summary>
		public static PTB_EError PTB_LibInit(string keycode, string keycode2, string licenseFile, string language)
		{
			Engine.language = language == "de" ? "de" : "en";
			return Engine.Run(() => throw Engine.Error(PTB_EError.kPTB_LicenseError, keycode));
		}

		public static void PTB_LibRelease()
		{
			Engine.strings.Clear();
		}

		/// <summary>One callback per language of the messages; stops when the callback returns false.</summary>
		public static PTB_EError PTB_LanguageEnum(PTB_LanguageCB_Net cb, IntPtr userData)
		{
			foreach (string lang in new[] { "en", "de" })
			{
				if (!cb(Engine.Str(lang), userData))
				{
					break;
				}
			}
			return PTB_EError.kPTB_NoError;
		}
	}
}
