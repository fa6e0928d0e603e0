/*
 * Fills a DropDownList from any sequence, reading two named properties of each item through
 * reflection. The list always starts with a "Selecione" entry whose value is "0". The given value
 * is selected only if some item carries it.
 */
using System.Collections;
using System.Reflection;
using System.Web.UI.WebControls;

namespace Torrinia.Utilitarios
{
    public static class DropDownLists
    {
        public static void PopularDropDownList(DropDownList ddl, IEnumerable dados, string valorSelecionado, string dataValueField, string dataTextField)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
            ddl.Items.Clear();
            ddl.Items.Add(new ListItem("Selecione", "0"));
            foreach (object item in dados)
            {
                // Property names match case-insensitively. A name the item's type lacks makes
                // GetProperty return null, and this line then fails.
                object valor = item.GetType().GetProperty(dataValueField, flags).GetValue(item, null);
                object texto = item.GetType().GetProperty(dataTextField, flags).GetValue(item, null);
                ddl.Items.Add(new ListItem(System.Convert.ToString(texto), System.Convert.ToString(valor)));
            }
            // A null or unknown value is never assigned to SelectedValue, so the first entry,
            // "Selecione", stays selected.
            if (ddl.Items.FindByValue(valorSelecionado ?? "") != null)
                ddl.SelectedValue = valorSelecionado;
        }
    }
}
