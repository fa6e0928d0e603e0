namespace Torrinia
{
    public partial class RelatorioQuantidadeUsuarioEmpresa
    {
        protected global::System.Web.UI.WebControls.MultiView multiview;
        protected global::System.Web.UI.WebControls.View view;
        protected global::System.Web.UI.WebControls.Panel pnlAviso;
        protected global::System.Web.UI.WebControls.Label lblAviso;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmpresa;
        protected global::System.Web.UI.WebControls.TextBox txtDataInicial;
        protected global::System.Web.UI.WebControls.TextBox txtDataFinal;
        protected global::System.Web.UI.WebControls.Button btnGerar;
    }
}
