/*
 * Binds the LDAP server settings form to the current server's row in LDAP_SERVERS: user name,
 * password, addresses, domain, ports, the diacritics flag and the authentication method. Each
 * control is tied to one column through an assign object. Changes to the authentication combo
 * switch the Kerberos group on or off through auth_ValueChanged.
 */
using Wrapper;
using System.ComponentModel;
using System.Windows.Forms;
namespace AdminAPI.Net
{
    /// <summary>
    /// Nastavení ldap servru.
    /// </summary>
    [Description("Nastavení serveru adresářové služby (LDAP).")]
    public partial class NetLdapSvr : DbBasicView
    {
        /// <summary>
        /// Konstruktor.
        /// </summary>
        public NetLdapSvr()
            : base()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Initializuje nutné parametry zobrazení a ovládací prvky.
        /// </summary>
        public override void Init()
        {
            int svrdb = AddNeededPar("LDAP_SERVERS", "Par(ServerId)", "");
            Assign(tbUser, lbUser, svrdb, "UserName");
            AddAssign(new DbAssignPasswordControl(this, tbPassword, lbPassword, svrdb, "Password"));
            Assign(tbAddress, lbAddress, svrdb, "LdapAddr");
            Assign(tbDomain, lbDomain, svrdb, "DomainName");
            Assign(tbAddressKerb, lbAddressKerb, svrdb, "KrbAddr");
            Assign(cbRemoveDiacritics, labelRemoveDiacritics, svrdb, "Flags_NORMALIZED_USERNAME");

            AddAssign(new DbAssignNumericUpDown(this, numPort, lbPort, svrdb, "LdapPort", 1));
            AddAssign(new DbAssignNumericUpDown(this, numPortKerb, lbPortKerb, svrdb, "KrbPort", 1));

            DbAssignComboBox comboAuth = new DbAssignComboBox(this, this.comboAuth, lbAuth, svrdb, "AuthMethod");
            comboAuth.AddEnumFiller("LDAP_AUTH_METHOD", "LDAP_AUTH_METHOD_");
            comboAuth.ValueChanged += new WrapperObjectDel(auth_ValueChanged);
            AddAssign(comboAuth);
        }

        private void auth_ValueChanged(object val)
        {
            // Choosing KERBEROSv5 enables the Kerberos group and, if the Kerberos address is
            // empty, copies the LDAP address into it. Any other method clears that address and
            // disables the group.
            if (object.Equals(val, "KERBEROSv5"))
            {
                grpbKerberos.Enabled = true;
                if (string.IsNullOrEmpty(tbAddressKerb.Text))
                    tbAddressKerb.Text = tbAddress.Text;
            }
            else
            {
                if (!string.IsNullOrEmpty(tbAddressKerb.Text))
                    tbAddressKerb.Text = null;
                grpbKerberos.Enabled = false;
            }
        }
    }
}
