using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Torrinia.Utilitarios
{
    /// <summary>
    /// Every asp:GridView of the site (Web.config, pages/tagMapping). Mono's GridView takes a "Delete" button's
    /// CommandArgument as the row index, while the pages put the record's id there and read it back in RowDeleting;
    /// this raises RowDeleting with the index of the clicked button's row, as .NET does.
    /// </summary>
    public class GridViewMono : GridView
    {
        protected override bool OnBubbleEvent(object source, EventArgs e)
        {
            GridViewCommandEventArgs comando = e as GridViewCommandEventArgs;
            Control botao = comando == null ? null : comando.CommandSource as Control;
            GridViewRow linha = botao == null ? null : botao.NamingContainer as GridViewRow;
            if (linha == null || comando.CommandName != "Delete")
                return base.OnBubbleEvent(source, e);

            OnRowCommand(comando);
            OnRowDeleting(new GridViewDeleteEventArgs(linha.RowIndex));
            return true;
        }
    }
}
