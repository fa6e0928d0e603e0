using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Torrinia
{
    public class Help
    {

        public static void MostrarMensagem(ref Panel panel, ref Label label, string mensagem, bool erro)
        {
            label.Text = mensagem;

            if (erro)
                panel.CssClass = "alert alert-danger";
            panel.Visible = true;
        }

        #region Funcoes DropDownList

        public static void PopularHorario(DropDownList ddl, int maxNumber)
        {
            for (int i = 0; i <= maxNumber; i++)
            {
                ddl.Items.Add(new ListItem
                {
                    Text = i.ToString().PadLeft(2, '0'),
                    Value = i.ToString().PadLeft(2, '0')
                });
            }
        }

        public static string FormartarTelefone (string valor)
        {
            if (valor.Length == 11)
            {
                return "(" + valor.Substring(0,2) + ") " + valor.Substring(2, 5) + "-" + valor.Substring(7, 4);
            }
            else
            {
                return valor;
            }
        }

        #endregion
    }
}
