/*
 * Callback signature that updates a ListView from a name and two strings.
 */
using System.Windows.Forms;

namespace MileNor
{
    public delegate void updateListViewCallback(ListView view, string pName, string tt, string st);
}
