using System.Windows.Forms;

namespace Wrapper
{
	/// <summary>
	/// Modal dialog
	/// </summary>
	public partial class DbXmlDialog : DbModalForm
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public DbXmlDialog()
		{
			// The OK button is both DialogResult.OK and AcceptButton, so Enter closes the dialog
			// with OK.
			InitializeComponent();
		}
	}

}
