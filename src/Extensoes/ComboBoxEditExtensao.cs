/*
 * Reads an integer from a ComboBoxEdit: the text before the first '|' in EditValue if it parses,
 * so "7|Nome" gives 7; otherwise, or when EditValue is null, SelectedIndex.
 */
using DevExpress.XtraEditors;
using System;

namespace Melvovio.Utilitarios.Componentes.Extensoes
{
    public static class ComboBoxEditExtensao
    {
        public static int GetValor(this ComboBoxEdit combo)
        {
            int index = 0;

            var nums = (combo.EditValue?.ToString() ?? string.Empty).Split('|');

            if (nums.Length > 0)
            {
                if (int.TryParse(nums[0], out index))
                    return index;
            }
            return combo.SelectedIndex;
        }
    }
}
