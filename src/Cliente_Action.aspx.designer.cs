namespace Torrinia
{
    public partial class Cliente_Action
    {
        protected global::System.Web.UI.WebControls.MultiView multiview;

        protected global::System.Web.UI.WebControls.Panel pnlAviso;

        protected global::System.Web.UI.WebControls.Label lblAviso;

        protected global::System.Web.UI.WebControls.Button btnSalvar;

        protected global::System.Web.UI.WebControls.DropDownList ddlClienteAtivo;

        protected global::System.Web.UI.WebControls.DropDownList ddlFuncionario;

        protected global::System.Web.UI.WebControls.TextBox txtCpfCnpj;

        protected global::System.Web.UI.WebControls.TextBox txtRazaoSocial;

        protected global::System.Web.UI.WebControls.TextBox txtNomeFantasia;

        protected global::System.Web.UI.WebControls.TextBox txtInscricaoEstadual;

        protected global::System.Web.UI.WebControls.TextBox txtLogradouro;

        protected global::System.Web.UI.WebControls.TextBox txtTelefone;

        protected global::System.Web.UI.WebControls.TextBox txtCep;

        protected global::System.Web.UI.WebControls.TextBox txtNumero;

        protected global::System.Web.UI.WebControls.TextBox txtComplemento;

        protected global::System.Web.UI.WebControls.TextBox txtCidade;

        protected global::System.Web.UI.WebControls.TextBox txtBairro;

        protected global::System.Web.UI.WebControls.TextBox txtUf;

        protected global::System.Web.UI.WebControls.TextBox txtLatitude;

        protected global::System.Web.UI.WebControls.TextBox txtLongitude;

        protected global::System.Web.UI.WebControls.TextBox txtEmail;

        protected global::System.Web.UI.WebControls.TextBox txtDataCadastro;
    }
}
