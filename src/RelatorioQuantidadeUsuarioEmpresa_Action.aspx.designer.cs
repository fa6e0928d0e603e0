namespace Torrinia
{
    public partial class RelatorioQuantidadeUsuarioEmpresa_Action
    {
        protected global::System.Web.UI.WebControls.MultiView multiview;
        protected global::System.Web.UI.WebControls.View view;
        protected global::System.Web.UI.WebControls.Panel pnlAviso;
        protected global::System.Web.UI.WebControls.Label lblAviso;
        protected global::System.Web.UI.WebControls.HiddenField hfDataInicial;
        protected global::System.Web.UI.WebControls.HiddenField hfDataFinal;
        protected global::System.Web.UI.WebControls.HiddenField hfCodEmpr;
        protected global::System.Web.UI.WebControls.Panel pnlRelatorio;
        protected global::System.Web.UI.WebControls.Literal ltlHtml;
        protected global::System.Web.UI.WebControls.Button btnExportarExcel;
    }
}
