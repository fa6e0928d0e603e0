namespace Torrinia
{

    public partial class TipoCliente_Action
    {

        protected global::System.Web.UI.WebControls.MultiView multiview;

        protected global::System.Web.UI.WebControls.View view;

        protected global::System.Web.UI.WebControls.Panel pnlAviso;

        protected global::System.Web.UI.WebControls.Label lblAviso;

        protected global::System.Web.UI.WebControls.TextBox txtTipoCliente;

        protected global::System.Web.UI.WebControls.DropDownList ddlTpoClienteAtivo;

        protected global::System.Web.UI.WebControls.TextBox txtDataCadastro;

        protected global::System.Web.UI.WebControls.Button btnSalvar;
    }
}
