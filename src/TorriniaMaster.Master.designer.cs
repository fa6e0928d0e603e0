namespace Torrinia
{
    public partial class TorriniaMaster
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.ScriptManager spmMaster;
        protected global::System.Web.UI.WebControls.HiddenField hfCodEmpr;
        protected global::System.Web.UI.WebControls.HiddenField hfCodPerfil;
        protected global::System.Web.UI.WebControls.HiddenField hfCodFunc;
        protected global::System.Web.UI.WebControls.DropDownList ddlEmpresa;
        protected global::System.Web.UI.WebControls.Label lblFuncionarioUsuario;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder cphConteudoPrincipal;
    }
}
