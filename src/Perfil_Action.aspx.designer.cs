namespace Torrinia
{
    public partial class Perfil_Action
    {
        protected global::System.Web.UI.WebControls.MultiView multiview;
        protected global::System.Web.UI.WebControls.View view;
        protected global::System.Web.UI.WebControls.Panel pnlAviso;
        protected global::System.Web.UI.WebControls.Label lblAviso;
        protected global::System.Web.UI.WebControls.TextBox txtNomePerfil;
        protected global::System.Web.UI.WebControls.DropDownList ddlPerfilAtivo;
        protected global::System.Web.UI.WebControls.TextBox txtDataCadastro;
        protected global::System.Web.UI.WebControls.Button btnSalvar;
    }
}
