namespace VELLENO.WIN._002
{
    using System.Windows.Forms;

    /// <summary>
    /// The About box. ProcessIcon writes the version into label3.
    /// </summary>
    public partial class AboutBox : Form
    {
        public AboutBox()
        {
            InitializeComponent();
        }
    }
}
