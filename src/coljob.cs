namespace Wykonawca
{
	/// <summary>
	/// Typy pól kolumny wyliczanej (AddColumnDlg) i liczba użytych pól formuły.
	/// </summary>
	public class coljob
	{
		public const int INTTYPE = 0;
		public const int DATETYPE = 1;
		public const int STRINGTYPE = 2;
		public const int FLOATTYPE = 3;

		public static int UsedFieldsCount = 0;
	}
}
