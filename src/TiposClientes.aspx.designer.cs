namespace Torrinia
{

    public partial class TiposClientes
    {

        protected global::System.Web.UI.WebControls.MultiView multiview;

        protected global::System.Web.UI.WebControls.View view;

        protected global::System.Web.UI.WebControls.Panel pnlAviso;

        protected global::System.Web.UI.WebControls.Label lblAviso;

        protected global::System.Web.UI.WebControls.GridView grdTiposClientes;

        protected global::System.Web.UI.WebControls.Button btnIncluir;
    }
}
