/*
 * Holds a pair of integer indexes, orgindex and newindex, in public fields.
 */
using System.Windows.Forms;


namespace DQ3SFCPlugin
{
    public class Snes4bppsConverter
    {
        public int orgindex;
        public int newindex;
    }
}
