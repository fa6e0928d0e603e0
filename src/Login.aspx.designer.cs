namespace Torrinia
{
    public partial class Login
    {
        protected global::System.Web.UI.WebControls.Panel pnlAviso;

        protected global::System.Web.UI.WebControls.Label lblAviso;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lblEmail;

        protected global::System.Web.UI.WebControls.TextBox txtEmail;

        protected global::System.Web.UI.WebControls.Label lblSenha;

        protected global::System.Web.UI.WebControls.TextBox txtSenha;

        protected global::System.Web.UI.WebControls.Button btnEntrar;
    }
}
