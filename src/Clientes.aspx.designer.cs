namespace Torrinia
{
    public partial class Clientes
    {
        protected global::System.Web.UI.WebControls.MultiView multiview;

        protected global::System.Web.UI.WebControls.Panel pnlAviso;

        protected global::System.Web.UI.WebControls.Label lblAviso;

        protected global::System.Web.UI.WebControls.TextBox txtPesquisar;

        protected global::System.Web.UI.WebControls.GridView grdClientes;
    }
}
