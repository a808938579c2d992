/*
 * Subclass of DataGridTextBoxColumn that adds no behaviour; its constructor only calls the base.
 */
using System.Windows.Forms;

namespace Wykonawca
{
	public class CDataGridTextBoxColumn : DataGridTextBoxColumn
	{
		public CDataGridTextBoxColumn() : base()
		{
			
		}
	}
}
