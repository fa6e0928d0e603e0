namespace Torrinia
{
    public partial class Reembolso_Action
    {
        protected global::System.Web.UI.WebControls.MultiView multiview;
        protected global::System.Web.UI.WebControls.View view;
        protected global::System.Web.UI.WebControls.HiddenField hfCodFunc;
        protected global::System.Web.UI.WebControls.Panel pnlAviso;
        protected global::System.Web.UI.WebControls.Label lblAviso;
        protected global::System.Web.UI.WebControls.HiddenField hfCodReembolso;
        protected global::System.Web.UI.WebControls.DropDownList ddlTarefa;
        protected global::System.Web.UI.WebControls.DropDownList ddlCliente;
        protected global::System.Web.UI.WebControls.DropDownList ddlDespesa;
        protected global::System.Web.UI.WebControls.Panel pnlKilometragem;
        protected global::System.Web.UI.WebControls.TextBox txtPrecoKilometragem;
        protected global::System.Web.UI.WebControls.TextBox txtKilometragem;
        protected global::System.Web.UI.WebControls.Label lblQtdKm;
        protected global::System.Web.UI.WebControls.TextBox txtValorDespesa;
        protected global::System.Web.UI.WebControls.DropDownList cmbPago;
        protected global::System.Web.UI.WebControls.Label lblDataPago;
        protected global::System.Web.UI.WebControls.DropDownList ddlDespesaAtivo;
        protected global::System.Web.UI.WebControls.TextBox txtDataCadastro;
        protected global::System.Web.UI.WebControls.TextBox txtObservacaoDespesa;
        protected global::System.Web.UI.WebControls.TextBox txtLogs;
        protected global::System.Web.UI.WebControls.Panel pnlUpload;
        protected global::System.Web.UI.WebControls.FileUpload fuArquivo;
        protected global::System.Web.UI.WebControls.Panel pnlImagem;
        protected global::System.Web.UI.WebControls.Literal literal;
        protected global::System.Web.UI.WebControls.Panel panelFotos;
        protected global::System.Web.UI.WebControls.Button btnInserirAnexo;
        protected global::System.Web.UI.WebControls.Button btnIncluir;
        protected global::System.Web.UI.WebControls.Button btnSalvar;
    }
}
