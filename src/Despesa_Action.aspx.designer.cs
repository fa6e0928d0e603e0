namespace Torrinia
{
    public partial class Despesa_Action
    {
        protected global::System.Web.UI.WebControls.MultiView multiview;

        protected global::System.Web.UI.WebControls.Panel pnlAviso;

        protected global::System.Web.UI.WebControls.Label lblAviso;

        protected global::System.Web.UI.WebControls.TextBox txtNomeDespesa;

        protected global::System.Web.UI.WebControls.TextBox txtDataCadastro;

        protected global::System.Web.UI.WebControls.DropDownList ddlDespesaAtivo;
    }
}
