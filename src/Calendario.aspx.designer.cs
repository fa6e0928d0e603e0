namespace Torrinia
{
    public partial class Calendario
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form;

        protected global::System.Web.UI.WebControls.Literal literal;
    }
}
