namespace Torrinia
{
    public partial class Tarefas
    {
        protected global::System.Web.UI.WebControls.MultiView multiview;
        protected global::System.Web.UI.WebControls.View view;
        protected global::System.Web.UI.WebControls.Button btnIncluir;
        protected global::System.Web.UI.WebControls.Panel pnlBuscaPerfil;
        protected global::System.Web.UI.WebControls.DropDownList ddlPerfil;
        protected global::System.Web.UI.WebControls.Literal ltlCalendario;
    }
}
