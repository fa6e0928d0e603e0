namespace Torrinia
{
    public partial class TarefaMotivo_Action
    {
        protected global::System.Web.UI.WebControls.MultiView multiview;

        protected global::System.Web.UI.WebControls.View view;

        protected global::System.Web.UI.WebControls.Button Button1;

        protected global::System.Web.UI.WebControls.Panel pnlAviso;

        protected global::System.Web.UI.WebControls.Label lblAviso;

        protected global::System.Web.UI.WebControls.TextBox txtDescricao;

        protected global::System.Web.UI.WebControls.Label LabelAtivo;

        protected global::System.Web.UI.WebControls.DropDownList ddTarefaMotivoAtivo;
    }
}
