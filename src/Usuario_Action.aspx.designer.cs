namespace Torrinia
{
    public partial class Usuario_Action
    {
        protected global::System.Web.UI.WebControls.MultiView multiview;
        protected global::System.Web.UI.WebControls.View view;
        protected global::System.Web.UI.WebControls.HiddenField hfCodUsu;
        protected global::System.Web.UI.WebControls.Panel pnlAviso;
        protected global::System.Web.UI.WebControls.Label lblAviso;
        protected global::System.Web.UI.WebControls.TextBox txtNomeFuncionario;
        protected global::System.Web.UI.WebControls.TextBox txtCpfCnpj;
        protected global::System.Web.UI.WebControls.TextBox txtCelular;
        protected global::System.Web.UI.WebControls.DropDownList ddlCargo;
        protected global::System.Web.UI.WebControls.DropDownList ddlAtivo;
        protected global::System.Web.UI.WebControls.Panel pnlDataCadastro;
        protected global::System.Web.UI.WebControls.TextBox txtDataCadastro;
        protected global::System.Web.UI.WebControls.Panel pnlCodEmpr;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmpresa;
        protected global::System.Web.UI.WebControls.TextBox txtEmail;
        protected global::System.Web.UI.WebControls.TextBox txtSenha;
        protected global::System.Web.UI.WebControls.DropDownList ddlPergil;
        protected global::System.Web.UI.WebControls.Panel pnlSupervisor;
        protected global::System.Web.UI.WebControls.Label lblSuperior;
        protected global::System.Web.UI.WebControls.DropDownList ddlSupervisor;
        protected global::System.Web.UI.WebControls.TextBox txtLogradouroInicial;
        protected global::System.Web.UI.WebControls.TextBox txtLatitudeIni;
        protected global::System.Web.UI.WebControls.TextBox txtLongitudeIni;
        protected global::System.Web.UI.WebControls.TextBox txtLogradouroFim;
        protected global::System.Web.UI.WebControls.TextBox txtLatitudeFim;
        protected global::System.Web.UI.WebControls.TextBox txtLongitudeFim;
        protected global::System.Web.UI.WebControls.Button btnSalvar;
    }
}
