/*
 * Builds a view that registers one protocol-stack view type under each key, such as ASL, SIP or
 * SMPP, all sharing the base class's m_Parameter object. It requests a CCT_PORTS parameter built
 * from PortId and binds it to StackId through the base view. Init must run after construction,
 * which only sets up layout.
 */
namespace AdminAPI.CC.Ports
{
    using System.ComponentModel;

    public class PortsStack : Wrapper.DbVariableView
    {
        private IContainer components;

        public PortsStack()
        {
            this.InitializeComponent();
        }

        public override void Init()
        {
            // The returned id is kept so that this same needed parameter can be bound to StackId
            // at the end of Init.
            int id = base.AddNeededPar("CCT_PORTS", "Par(PortId)", "");
            base.AddView("ASL", typeof(PS.ASL.AslMain), base.m_Parameter);
            base.AddView("AVL", typeof(PS.AVL.AvlMain), base.m_Parameter);
            base.AddView("CORNET", typeof(PS.Cornet.CornetMain), base.m_Parameter);
            base.AddView("DSS1", typeof(PS.DSS1.DSS1Main), base.m_Parameter);
            base.AddView("GSM", typeof(PS.GSM.GsmMain), base.m_Parameter);
            base.AddView("SIP", typeof(PS.SIP.SipTab), base.m_Parameter);
            base.AddView("SMTP", typeof(PS.SMTP.SmtpMain), base.m_Parameter);
            base.AddView("SMTPD", typeof(PS.SMTPD.Smtpd), base.m_Parameter);
            base.AddView("SOFT", typeof(PS.Soft.SoftMain), base.m_Parameter);
            base.AddView("SMPP", typeof(PS.SMPP.SmppMain), base.m_Parameter);
            base.AddView("RAWDL", typeof(PS.RawDl.RawDlMain), base.m_Parameter);
            // Null is passed as the default view only after every stack view has been added.
            base.SetDefaultView(null);
            this.AddProvidedParFromParent(new string[] { "PortId" });
            // This uses the id from AddNeededPar, so the call must stay after that registration.
            base.SetVariablePar(id, "StackId");
        }

        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on explicit disposal and only if it exists; base
            // disposal always follows.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            base.SuspendLayout();
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.Name = "PortsStack";
            base.ResumeLayout(false);
        }
    }
}
