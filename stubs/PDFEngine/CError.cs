// Stand-in for the pdfEngine SDK (not the real library): error values and their messages
// in English and German, with the detail (path or value) of the last error.
namespace ValdeVo.PDFEngine
{
	using System.Collections.Generic;

	public static class CError
	{
		public enum PTB_EError
		{
			kPTB_NoError,
			kPTB_LicenseError,
			kPTB_FileNotFound,
			kPTB_InvalidFile,
			kPTB_InvalidParameter,
			kPTB_Cancelled,
		}

		static readonly Dictionary<PTB_EError, (string en, string de)> messages = new()
		{
			[PTB_EError.kPTB_LicenseError] = ("The keycode is not accepted", "Der Keycode wird nicht akzeptiert"),
			[PTB_EError.kPTB_FileNotFound] = ("File not found", "Datei nicht gefunden"),
			[PTB_EError.kPTB_InvalidFile] = ("The file cannot be read by this call", "Die Datei kann von diesem Aufruf nicht gelesen werden"),
			[PTB_EError.kPTB_InvalidParameter] = ("Invalid parameter value", "Ungültiger Parameterwert"),
			[PTB_EError.kPTB_Cancelled] = ("Cancelled by a callback", "Von einem Callback abgebrochen"),
		};

		/// <summary>The message in the language named at PTB_LibInit into id, the detail into ext.</summary>
		public static PTB_EError PTB_GetErrorMessage(PTB_EError err, TStringID id, TStringID ext)
		{
			if (messages.TryGetValue(err, out var m))
			{
				Engine.Set(id, Engine.language == "de" ? m.de : m.en);
				Engine.Set(ext, Engine.detail);
			}
			return PTB_EError.kPTB_NoError;
		}
	}
}
