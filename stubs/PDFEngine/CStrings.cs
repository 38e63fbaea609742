// Stand-in for the pdfEngine SDK (not the real library): the string table behind TStringID.
namespace ValdeVo.PDFEngine
{
	using System.Text;
	using static CError;

	public static class CStrings
	{
		/// <summary>False for a fresh, empty or freed ID.</summary>
		public static bool PTB_IsValidStringID(TStringID id) => id != null && Engine.strings.ContainsKey(id.id);

		public static PTB_EError PTB_StringLength(TStringID id, TSizeType size)
		{
			return Engine.Run(() => size.size = (ulong)Get(id).Length);
		}

		/// <summary>Copies the whole string (the buffer grows as needed) and frees the ID.</summary>
		public static PTB_EError PTB_StringGetAndRelease(TStringID id, StringBuilder buffer, TSizeType size)
		{
			return Engine.Run(() =>
			{
				string s = Get(id);
				buffer.Clear().Append(s);
				size.size = (ulong)s.Length;
				Engine.strings.Remove(id.id);
				id.id = 0;
			});
		}

		static string Get(TStringID id)
		{
			if (!PTB_IsValidStringID(id))
			{
				throw Engine.Error(PTB_EError.kPTB_InvalidParameter, id?.id);
			}
			return Engine.strings[id.id];
		}
	}
}
