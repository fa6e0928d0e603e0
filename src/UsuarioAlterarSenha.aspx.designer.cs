namespace Torrinia
{
    public partial class UsuarioAlterarSenha
    {
        protected global::System.Web.UI.WebControls.MultiView multiview;

        protected global::System.Web.UI.WebControls.View view;

        protected global::System.Web.UI.WebControls.HiddenField hfCodUsu;

        protected global::System.Web.UI.WebControls.Panel pnlAviso;

        protected global::System.Web.UI.WebControls.Label lblAviso;

        protected global::System.Web.UI.WebControls.Button btnSalvar;

        protected global::System.Web.UI.WebControls.Label txtNomeFuncionario;

        protected global::System.Web.UI.WebControls.TextBox txtNovaSenha;
    }
}
