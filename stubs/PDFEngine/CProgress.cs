// Stand-in for the pdfEngine SDK (not the real library): the part of a preflight that a progress call reports.
namespace ValdeVo.PDFEngine
{
	public static class CProgress
	{
		public enum PTB_EPreflightPart
		{
		}
	}
}
