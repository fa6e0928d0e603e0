namespace Torrinia
{
    public partial class Empresa_Action
    {
        protected global::System.Web.UI.WebControls.MultiView multiview;

        protected global::System.Web.UI.WebControls.View view;

        protected global::System.Web.UI.WebControls.HiddenField hfCodEmpr;

        protected global::System.Web.UI.WebControls.Panel pnlAviso;

        protected global::System.Web.UI.WebControls.Label lblAviso;

        protected global::System.Web.UI.WebControls.TextBox txtCpfCnpj;

        protected global::System.Web.UI.WebControls.TextBox txtRazaoSocial;

        protected global::System.Web.UI.WebControls.TextBox txtNomeFantasia;

        protected global::System.Web.UI.WebControls.TextBox txtInscricaoEstadual;

        protected global::System.Web.UI.WebControls.TextBox txtTelefone;

        protected global::System.Web.UI.WebControls.TextBox txtQtdUsuarios;

        protected global::System.Web.UI.WebControls.TextBox txtEmail;

        protected global::System.Web.UI.WebControls.TextBox txtprecoPadraoKm;

        protected global::System.Web.UI.WebControls.DropDownList ddlEmpresaAtivo;

        protected global::System.Web.UI.WebControls.CheckBox ckbMatriz;

        protected global::System.Web.UI.WebControls.Panel pnlEmpresaMatriz;

        protected global::System.Web.UI.WebControls.DropDownList ddlEmpresaMatriz;

        protected global::System.Web.UI.WebControls.CheckBox ckbEmpresaAtual;

        protected global::System.Web.UI.WebControls.TextBox txtDataCadastro;

        protected global::System.Web.UI.WebControls.TextBox txtLogradouro;

        protected global::System.Web.UI.WebControls.TextBox txtCep;

        protected global::System.Web.UI.WebControls.TextBox txtNumero;

        protected global::System.Web.UI.WebControls.TextBox txtComplemento;

        protected global::System.Web.UI.WebControls.TextBox txtBairro;

        protected global::System.Web.UI.WebControls.TextBox txtCidade;

        protected global::System.Web.UI.WebControls.TextBox txtUf;

        protected global::System.Web.UI.WebControls.Panel pnlEmail;

        protected global::System.Web.UI.WebControls.TextBox txtServidorSmtp;

        protected global::System.Web.UI.WebControls.TextBox txtPorta;

        protected global::System.Web.UI.WebControls.CheckBox chkHabilitaSsl;

        protected global::System.Web.UI.WebControls.TextBox txtUsuarioAutenticacao;

        protected global::System.Web.UI.WebControls.TextBox txtSenhaAutenticacao;

        protected global::System.Web.UI.WebControls.Button btnTesteEmail;

        protected global::System.Web.UI.WebControls.Button btnSalvar;
    }
}
